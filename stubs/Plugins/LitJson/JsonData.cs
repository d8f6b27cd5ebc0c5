// Stand-in for LitJson's JsonData: one JSON value (object, array, string, int, long, double, bool).
// An object keeps its keys in insertion order; JSON null is held as a null reference, as in LitJson.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;

namespace LitJson
{
	public enum JsonType
	{
		None,
		Object,
		Array,
		String,
		Int,
		Long,
		Double,
		Boolean
	}

	public class JsonData : IDictionary, IList
	{
		JsonType type;
		object value;
		Dictionary<string, JsonData> map;
		List<string> order;
		List<JsonData> list;

		public JsonData()
		{
		}

		JsonData(JsonType t, object v)
		{
			type = t;
			value = v;
		}

		public JsonData(bool v) : this(JsonType.Boolean, v) { }
		public JsonData(int v) : this(JsonType.Int, v) { }
		public JsonData(long v) : this(JsonType.Long, v) { }
		public JsonData(double v) : this(JsonType.Double, v) { }
		public JsonData(string v) : this(JsonType.String, v) { }

		public JsonData(object v)
		{
			switch (v)
			{
				case bool or int or long or double or string:
					value = v;
					type = v is bool ? JsonType.Boolean : v is int ? JsonType.Int : v is long ? JsonType.Long : v is double ? JsonType.Double : JsonType.String;
					break;
				case float f:
					type = JsonType.Double;
					value = (double)f;
					break;
				default:
					throw new ArgumentException("Unable to wrap " + v + " with JsonData");
			}
		}

		public bool IsObject => type == JsonType.Object;
		public bool IsArray => type == JsonType.Array;
		public bool IsString => type == JsonType.String;
		public bool IsInt => type == JsonType.Int;
		public bool IsLong => type == JsonType.Long;
		public bool IsDouble => type == JsonType.Double;
		public bool IsBoolean => type == JsonType.Boolean;

		public JsonType GetJsonType()
		{
			return type;
		}

		public int Count => type == JsonType.Object ? map.Count : AsList().Count;
		public ICollection<string> Keys => AsObject().AsReadOnly();

		public JsonData this[string key]
		{
			get
			{
				AsObject();
				return map[key];
			}
			set
			{
				AsObject();
				if (!map.ContainsKey(key))
				{
					order.Add(key);
				}
				map[key] = value;
			}
		}

		public JsonData this[int index]
		{
			get { return type == JsonType.Object ? map[order[index]] : AsList()[index]; }
			set
			{
				if (type == JsonType.Object)
				{
					map[order[index]] = value;
				}
				else
				{
					AsList()[index] = value;
				}
			}
		}

		public int Add(object v)
		{
			AsList().Add(Wrap(v));
			return list.Count - 1;
		}

		public bool Contains(string key)
		{
			return type == JsonType.Object && map.ContainsKey(key);
		}

		public bool ContainsKey(string key)
		{
			return Contains(key);
		}

		public void Clear()
		{
			if (type == JsonType.Object)
			{
				map.Clear();
				order.Clear();
			}
			else
			{
				AsList().Clear();
			}
		}

		public string ToJson()
		{
			return JsonMapper.ToJson(this);
		}

		public override string ToString()
		{
			switch (type)
			{
				// An uninitialized JsonData gives an empty string in this stub; LitJson's JsonData
				// gives "Uninitialized JsonData".
				case JsonType.None: return string.Empty;
				case JsonType.Object:
				// Objects and arrays give their JSON text in this stub; LitJson's ToString gives
				// "JsonData object" or "JsonData array" instead.
				case JsonType.Array: return ToJson();
				case JsonType.Boolean: return (bool)value ? "True" : "False";
				// Numbers are formatted in the invariant culture here; LitJson's ToString uses the
				// current culture.
				default: return Convert.ToString(value, CultureInfo.InvariantCulture);
			}
		}

		// The entries of an object in key order, for the mapper and the enumerators.
		internal IEnumerable<KeyValuePair<string, JsonData>> Entries()
		{
			AsObject();
			foreach (string key in order)
			{
				yield return new KeyValuePair<string, JsonData>(key, map[key]);
			}
		}

		internal object Value => value;

		internal List<string> AsObject()
		{
			if (type == JsonType.None)
			{
				type = JsonType.Object;
				map = new Dictionary<string, JsonData>();
				order = new List<string>();
			}
			if (type != JsonType.Object)
			{
				throw new InvalidOperationException("Instance of JsonData is not a dictionary");
			}
			return order;
		}

		internal List<JsonData> AsList()
		{
			if (type == JsonType.None)
			{
				type = JsonType.Array;
				list = new List<JsonData>();
			}
			if (type != JsonType.Array)
			{
				throw new InvalidOperationException("Instance of JsonData is not a list");
			}
			return list;
		}

		static JsonData Wrap(object v)
		{
			return v == null || v is JsonData ? (JsonData)v : new JsonData(v);
		}

		object Scalar(JsonType t, string name)
		{
			if (type != t && !(IsNumber(type) && IsNumber(t)))
			{
				throw new InvalidCastException("Instance of JsonData doesn't hold " + name);
			}
			return value;
		}

		static bool IsNumber(JsonType t)
		{
			return t == JsonType.Int || t == JsonType.Long || t == JsonType.Double;
		}

		public static implicit operator JsonData(bool v) => new JsonData(v);
		public static implicit operator JsonData(int v) => new JsonData(v);
		public static implicit operator JsonData(long v) => new JsonData(v);
		public static implicit operator JsonData(double v) => new JsonData(v);
		public static implicit operator JsonData(string v) => new JsonData(v);

		public static explicit operator bool(JsonData d) => (bool)d.Scalar(JsonType.Boolean, "a boolean");
		public static explicit operator int(JsonData d) => Convert.ToInt32(d.Scalar(JsonType.Int, "an int"));
		public static explicit operator long(JsonData d) => Convert.ToInt64(d.Scalar(JsonType.Long, "a long"));
		public static explicit operator double(JsonData d) => Convert.ToDouble(d.Scalar(JsonType.Double, "a double"));
		public static explicit operator string(JsonData d) => d == null ? null : (string)d.Scalar(JsonType.String, "a string");

		IEnumerator IEnumerable.GetEnumerator()
		{
			return type == JsonType.Object ? Entries().GetEnumerator() : AsList().GetEnumerator();
		}

		IDictionaryEnumerator IDictionary.GetEnumerator()
		{
			return new OrderedDictionaryEnumerator(Entries().GetEnumerator());
		}

		ICollection IDictionary.Keys => AsObject().AsReadOnly();
		ICollection IDictionary.Values => new ReadOnlyCollection<JsonData>(order.ConvertAll(k => map[k]));
		object IDictionary.this[object key]
		{
			get { return this[(string)key]; }
			set { this[(string)key] = Wrap(value); }
		}

		object IList.this[int index]
		{
			get { return this[index]; }
			set { this[index] = Wrap(value); }
		}

		bool IDictionary.IsFixedSize => false;
		bool IList.IsFixedSize => false;
		bool IDictionary.IsReadOnly => false;
		bool IList.IsReadOnly => false;
		bool ICollection.IsSynchronized => false;
		object ICollection.SyncRoot => this;

		void IDictionary.Add(object key, object v) => this[(string)key] = Wrap(v);
		bool IDictionary.Contains(object key) => Contains((string)key);
		/// <summary>
		/// A plain value is wrapped in a new instance, and this stub does not override Equals, so
		/// Contains, IndexOf and Remove match only the very same JsonData object. LitJson's
		/// JsonData compares by value, so an equal plain value can match there.
		/// </summary>
		bool IList.Contains(object v) => AsList().Contains(Wrap(v));
		int IList.IndexOf(object v) => AsList().IndexOf(Wrap(v));
		void IList.Insert(int index, object v) => AsList().Insert(index, Wrap(v));
		void IList.Remove(object v) => AsList().Remove(Wrap(v));
		void IList.RemoveAt(int index) => AsList().RemoveAt(index);

		void IDictionary.Remove(object key)
		{
			if (map != null && map.Remove((string)key))
			{
				order.Remove((string)key);
			}
		}

		void ICollection.CopyTo(Array array, int index)
		{
			foreach (object o in (IEnumerable)this)
			{
				array.SetValue(o, index++);
			}
		}
	}
}
