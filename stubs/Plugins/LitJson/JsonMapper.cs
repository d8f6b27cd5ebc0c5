// Stand-in for LitJson's JsonMapper: a small JSON parser and writer of its own, and the mapping between
// JSON and the public fields and properties of plain classes (nested classes, arrays, List<T>,
// Dictionary<K,V>, enums, numbers, DateTime). A class derived from JsonData also keeps every key as its data.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace LitJson
{
	public static class JsonMapper
	{
		static readonly Dictionary<Type, Dictionary<string, MemberInfo>> members = new Dictionary<Type, Dictionary<string, MemberInfo>>();
		static readonly CultureInfo inv = CultureInfo.InvariantCulture;

		public static JsonData ToObject(string json)
		{
			return new Parser(json).ParseAll();
		}

		public static T ToObject<T>(string json)
		{
			return (T)ToObject(json, typeof(T));
		}

		public static object ToObject(string json, Type type)
		{
			return Map(ToObject(json), type);
		}

		public static string ToJson(object obj)
		{
			var sb = new StringBuilder();
			Write(sb, obj, 0);
			return sb.ToString();
		}

		static object Map(JsonData d, Type t)
		{
			// JSON null for a non-nullable value type gives that type's default in this stub;
			// LitJson's mapper throws a JsonException instead.
			if (d == null)
			{
				return t.IsValueType && Nullable.GetUnderlyingType(t) == null ? Activator.CreateInstance(t) : null;
			}
			t = Nullable.GetUnderlyingType(t) ?? t;
			if (t.IsInterface && t.IsGenericType)
			{
				Type[] ga = t.GetGenericArguments();
				t = (ga.Length == 2 ? typeof(Dictionary<,>) : typeof(List<>)).MakeGenericType(ga);
			}
			if (t == typeof(JsonData) || (t == typeof(object) && (d.IsObject || d.IsArray)))
			{
				return d;
			}
			if (!d.IsObject && !d.IsArray)
			{
				object v = d.Value;
				if (t == typeof(object) || t.IsInstanceOfType(v))
				{
					return v;
				}
				if (t.IsEnum)
				{
					// A string is parsed as an enum name in this stub; LitJson hands the JSON
					// value to Enum.ToObject, which does not accept a string.
					return v is string s ? Enum.Parse(t, s) : Enum.ToObject(t, Convert.ToInt64(v, inv));
				}
				if (t == typeof(DateTime))
				{
					return DateTime.Parse((string)v, inv);
				}
				return Convert.ChangeType(v, t, inv);
			}
			if (t.IsArray)
			{
				Type et = t.GetElementType();
				Array arr = Array.CreateInstance(et, d.Count);
				for (int i = 0; i < arr.Length; i++)
				{
					arr.SetValue(Map(d[i], et), i);
				}
				return arr;
			}
			object inst = Activator.CreateInstance(t, true);
			if (inst is IList il && !(inst is JsonData))
			{
				Type et = t.IsGenericType ? t.GetGenericArguments()[0] : typeof(object);
				foreach (JsonData e in d.AsList())
				{
					il.Add(Map(e, et));
				}
				return inst;
			}
			if (inst is IDictionary id && !(inst is JsonData))
			{
				Type[] ga = t.IsGenericType ? t.GetGenericArguments() : new[] { typeof(string), typeof(object) };
				foreach (var kv in d.Entries())
				{
					id[Map(new JsonData(kv.Key), ga[0])] = Map(kv.Value, ga[1]);
				}
				return inst;
			}
			var own = inst as JsonData;
			var ms = Members(t);
			foreach (var kv in d.Entries())
			{
				if (own != null)
				{
					own[kv.Key] = kv.Value;
				}
				if (!ms.TryGetValue(kv.Key, out MemberInfo m))
				{
					continue;
				}
				if (m is FieldInfo f)
				{
					f.SetValue(inst, Map(kv.Value, f.FieldType));
				}
				else if (m is PropertyInfo p && p.CanWrite)
				{
					p.SetValue(inst, Map(kv.Value, p.PropertyType));
				}
			}
			return inst;
		}

		// The public instance fields and plain (non-indexer) properties of a type, by name.
		static Dictionary<string, MemberInfo> Members(Type t)
		{
			if (!members.TryGetValue(t, out var ms))
			{
				ms = new Dictionary<string, MemberInfo>();
				foreach (PropertyInfo p in t.GetProperties(BindingFlags.Public | BindingFlags.Instance))
				{
					if (p.GetIndexParameters().Length == 0 && p.DeclaringType != typeof(JsonData))
					{
						ms[p.Name] = p;
					}
				}
				foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Instance))
				{
					ms[f.Name] = f;
				}
				members[t] = ms;
			}
			return ms;
		}

		static void Write(StringBuilder sb, object o, int depth)
		{
			if (depth > 100)
			{
				throw new InvalidOperationException("Max allowed object depth reached while trying to export from type " + o.GetType());
			}
			switch (o)
			{
				case null: sb.Append("null"); return;
				case string s: WriteString(sb, s); return;
				case char c: WriteString(sb, c.ToString()); return;
				case bool b: sb.Append(b ? "true" : "false"); return;
				case Enum e: sb.Append(Convert.ToInt64(e, inv)); return;
				case double or float or decimal:
					string n = o is float fl ? fl.ToString("R", inv) : Convert.ToDouble(o, inv).ToString("R", inv);
					sb.Append(n).Append(n.IndexOf('.') < 0 && n.IndexOf('E') < 0 ? ".0" : "");
					return;
				// Dates are written as yyyy-MM-dd HH:mm:ss in this stub; LitJson writes the
				// invariant culture's general format, with the month first.
				case DateTime dt: WriteString(sb, dt.ToString("yyyy-MM-dd HH:mm:ss", inv)); return;
				case IConvertible ic when o.GetType().IsPrimitive: sb.Append(ic.ToString(inv)); return;
			}
			var jd = o as JsonData;
			if (jd != null && jd.GetJsonType() == JsonType.None && o.GetType() != typeof(JsonData))
			{
				jd = null;
			}
			else if (jd != null && !jd.IsObject && !jd.IsArray)
			{
				Write(sb, jd.Value, depth);
				return;
			}
			bool first = true;
			if ((jd != null && jd.IsArray) || (jd == null && o is IEnumerable && !(o is IDictionary)))
			{
				sb.Append('[');
				foreach (object e in (IEnumerable)o)
				{
					sb.Append(first ? "" : ",");
					first = false;
					Write(sb, e, depth + 1);
				}
				sb.Append(']');
				return;
			}
			sb.Append('{');
			if (jd != null)
			{
				foreach (var kv in jd.Entries())
				{
					WriteMember(sb, ref first, kv.Key, kv.Value, depth);
				}
			}
			else if (o is IDictionary dict && !(o is JsonData))
			{
				foreach (DictionaryEntry kv in dict)
				{
					WriteMember(sb, ref first, Convert.ToString(kv.Key, inv), kv.Value, depth);
				}
			}
			else
			{
				foreach (MemberInfo m in Members(o.GetType()).Values)
				{
					var p = m as PropertyInfo;
					if (p == null || p.CanRead)
					{
						WriteMember(sb, ref first, m.Name, p != null ? p.GetValue(o) : ((FieldInfo)m).GetValue(o), depth);
					}
				}
			}
			sb.Append('}');
		}

		static void WriteMember(StringBuilder sb, ref bool first, string name, object v, int depth)
		{
			sb.Append(first ? "" : ",");
			first = false;
			WriteString(sb, name);
			sb.Append(':');
			Write(sb, v, depth + 1);
		}

		static void WriteString(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					default:
						if (c < ' ' || c > '~')
						{
							sb.Append("\\u").Append(((int)c).ToString("X4"));
						}
						else
						{
							sb.Append(c);
						}
						break;
				}
			}
			sb.Append('"');
		}

		class Parser
		{
			readonly string s;
			int pos;

			public Parser(string text)
			{
				s = text ?? throw new ArgumentNullException("json");
			}

			public JsonData ParseAll()
			{
				JsonData d = Value();
				Skip();
				if (pos < s.Length)
				{
					throw Fail("extra text");
				}
				return d;
			}

			Exception Fail(string what)
			{
				return new FormatException("Invalid JSON at " + pos + ": " + what);
			}

			void Skip()
			{
				while (pos < s.Length && char.IsWhiteSpace(s[pos]))
				{
					pos++;
				}
			}

			char Next()
			{
				Skip();
				if (pos >= s.Length)
				{
					throw Fail("unexpected end");
				}
				return s[pos];
			}

			void Expect(char c)
			{
				if (Next() != c)
				{
					throw Fail("expected '" + c + "'");
				}
				pos++;
			}

			bool Word(string w)
			{
				if (string.CompareOrdinal(s, pos, w, 0, w.Length) != 0)
				{
					return false;
				}
				pos += w.Length;
				return true;
			}

			/// <summary>
			/// This parser reads neither comments nor single-quoted strings; LitJson's reader
			/// accepts both by default.
			/// </summary>
			JsonData Value()
			{
				char c = Next();
				if (c == '{')
				{
					pos++;
					var d = new JsonData();
					d.AsObject();
					if (Next() == '}')
					{
						pos++;
						return d;
					}
					do
					{
						if (Next() != '"')
						{
							throw Fail("expected a key");
						}
						string key = Str();
						Expect(':');
						d[key] = Value();
					}
					while (Comma('}'));
					return d;
				}
				if (c == '[')
				{
					pos++;
					var d = new JsonData();
					d.AsList();
					if (Next() == ']')
					{
						pos++;
						return d;
					}
					do
					{
						d.Add(Value());
					}
					while (Comma(']'));
					return d;
				}
				if (c == '"')
				{
					return new JsonData(Str());
				}
				if (Word("true"))
				{
					return new JsonData(true);
				}
				if (Word("false"))
				{
					return new JsonData(false);
				}
				if (Word("null"))
				{
					return null;
				}
				return Number();
			}

			bool Comma(char close)
			{
				char c = Next();
				pos++;
				if (c == ',')
				{
					return true;
				}
				if (c != close)
				{
					pos--;
					throw Fail("expected ',' or '" + close + "'");
				}
				return false;
			}

			string Str()
			{
				pos++;
				var sb = new StringBuilder();
				while (true)
				{
					if (pos >= s.Length)
					{
						throw Fail("unterminated string");
					}
					char c = s[pos++];
					if (c == '"')
					{
						return sb.ToString();
					}
					if (c != '\\')
					{
						sb.Append(c);
						continue;
					}
					if (pos >= s.Length)
					{
						throw Fail("unterminated string");
					}
					c = s[pos++];
					switch (c)
					{
						case 'n': sb.Append('\n'); break;
						case 'r': sb.Append('\r'); break;
						case 't': sb.Append('\t'); break;
						case 'b': sb.Append('\b'); break;
						case 'f': sb.Append('\f'); break;
						case 'u':
							if (pos + 4 > s.Length || !int.TryParse(s.AsSpan(pos, 4), NumberStyles.HexNumber, inv, out int u))
							{
								throw Fail("bad unicode escape");
							}
							sb.Append((char)u);
							pos += 4;
							break;
						default: sb.Append(c); break;
					}
				}
			}

			JsonData Number()
			{
				int start = pos;
				bool real = false;
				while (pos < s.Length && "+-0123456789.eE".IndexOf(s[pos]) >= 0)
				{
					real |= s[pos] == '.' || s[pos] == 'e' || s[pos] == 'E';
					pos++;
				}
				string n = s.Substring(start, pos - start);
				if (!real && int.TryParse(n, NumberStyles.AllowLeadingSign, inv, out int i))
				{
					return new JsonData(i);
				}
				if (!real && long.TryParse(n, NumberStyles.AllowLeadingSign, inv, out long l))
				{
					return new JsonData(l);
				}
				if (!double.TryParse(n, NumberStyles.Float, inv, out double d))
				{
					pos = start;
					throw Fail("unexpected character");
				}
				return new JsonData(d);
			}
		}
	}
}
