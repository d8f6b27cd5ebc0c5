// Stand-in for Unity's Object: name and instance id, Instantiate (a GameObject hierarchy is cloned with its components'
// serialized fields), Destroy / DestroyImmediate, DontDestroyOnLoad, FindObject(s)OfType, and Unity's null check (a
// destroyed object equals null and converts to false).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int lastId;
		int id = ++lastId;
		string objName;
		internal bool destroyed;

		/// <summary>
		/// A destroyed object's name still reads and writes here; Unity throws for it.
		/// </summary>
		public virtual string name
		{
			get { return objName; }
			set { objName = value; }
		}

		public int GetInstanceID()
		{
			return id;
		}

		// A cloned asset copies what it must not share with its original.
		internal virtual void Cloned()
		{
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object other)
		{
			return other is Object o ? this == o : other == null && destroyed;
		}

		public override int GetHashCode()
		{
			return id;
		}

		public static implicit operator bool(Object o)
		{
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			if (ReferenceEquals(a, b))
			{
				return true;
			}
			if (ReferenceEquals(a, null))
			{
				return b.destroyed;
			}
			if (ReferenceEquals(b, null))
			{
				return a.destroyed;
			}
			return false;
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static Object Instantiate(Object original)
		{
			return Clone(original, null, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Clone(original, position, rotation);
		}

		public static void Destroy(Object obj, float t = 0f)
		{
			if (obj)
			{
				World.destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
			}
		}

		public static void DestroyObject(Object obj, float t = 0f)
		{
			Destroy(obj, t);
		}

		/// <summary>
		/// allowDestroyingAssets is ignored here; Unity refuses to destroy an asset unless it is
		/// true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false)
		{
			World.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go)
			{
				go.transform.root.gameObject.keep = true;
			}
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] found = FindObjectsOfType(type);
			return found.Length > 0 ? found[0] : null;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in World.objects.ToArray())
			{
				if (!go || !go.activeInHierarchy)
				{
					continue;
				}
				if (type.IsInstanceOfType(go))
				{
					found.Add(go);
				}
				foreach (Component c in go.components)
				{
					if (type.IsInstanceOfType(c))
					{
						found.Add(c);
					}
				}
			}
			Object[] result = (Object[])Array.CreateInstance(type, found.Count);
			found.CopyTo(result);
			return result;
		}

		static Object Clone(Object original, Vector3? position, Quaternion rotation)
		{
			if (!original)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				Object copy = (Object)original.MemberwiseClone();
				copy.id = ++lastId;
				copy.name = original.name + "(Clone)";
				copy.Cloned();
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			World.loading++;
			GameObject root;
			try
			{
				root = CloneTree(source, null, map);
				root.name = source.name + "(Clone)";
				if (position.HasValue)
				{
					root.transform.position = position.Value;
					root.transform.rotation = rotation;
				}
				foreach (KeyValuePair<Object, Object> pair in map)
				{
					if (pair.Key is Component c && !(c is Transform))
					{
						CopyFields(c, pair.Value, c.GetType(), map, 0);
					}
				}
			}
			finally
			{
				World.loading--;
			}
			World.Activate(root);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name);
			go.tag = source.tag;
			go.layer = source.layer;
			go.activeFlag = source.activeFlag;
			go.asset = source.asset;
			go.lacks.AddRange(source.lacks);
			map[source] = go;
			Transform t = go.transform, st = source.transform;
			map[st] = t;
			t.SetParent(parent, false);
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			foreach (Component c in source.components)
			{
				if (!(c is Transform))
				{
					Component copy = go.Attach((Component)Activator.CreateInstance(c.GetType(), true));
					map[c] = copy;
					if (c is Behaviour b)
					{
						((Behaviour)copy).enabledFlag = b.enabledFlag;
					}
				}
			}
			foreach (Transform child in st.children)
			{
				CloneTree(child.gameObject, t, map);
			}
			return go;
		}

		// Copies what Unity serializes: public and [SerializeField] fields of serializable types; an engine component's own
		// state whole. References to objects inside the cloned hierarchy point at their clones; plain serializable objects
		// are copied (to Unity's depth limit of 7).
		static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map, int depth)
		{
			for (; type != null && type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component) && type != typeof(object); type = type.BaseType)
			{
				bool engine = type.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (engine || (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && Serializable(f.FieldType))
					{
						f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
					}
				}
			}
		}

		static bool Serializable(Type t)
		{
			if (t.IsArray)
			{
				return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				return Serializable(t.GetGenericArguments()[0]);
			}
			// Any value type passes here, DateTime and Nullable too; Unity serializes only its own
			// structs and those marked [Serializable].
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsValueType
				|| t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !t.IsAbstract
				&& t.Assembly != typeof(object).Assembly;
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v is Object o)
			{
				return map.TryGetValue(o, out Object clone) ? clone : o;
			}
			if (v is Array a)
			{
				Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					copy.SetValue(CopyValue(a.GetValue(i), map, depth), i);
				}
				return copy;
			}
			if (v is IList list && v.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(v.GetType());
				foreach (object item in list)
				{
					copy.Add(CopyValue(item, map, depth));
				}
				return copy;
			}
			// A null serializable object stays null in the copy here; Unity's serializer gives the
			// clone a new default instance instead.
			if (v != null && !(v is string) && v.GetType().IsClass && depth < 7)
			{
				object copy = Activator.CreateInstance(v.GetType(), true);
				CopyFields(v, copy, v.GetType(), map, depth + 1);
				return copy;
			}
			return v;
		}
	}
}
