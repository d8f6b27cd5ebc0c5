// Stand-in for Unity's GameObject: name, tag, layer, active flag, its components and Transform; Find by name or path,
// component lookups, SendMessage / BroadcastMessage by method name, Unity 4 shortcut properties.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeFlag = true;
		internal bool keep;
		// Part of a scene or a prefab (not made by the game's code): what the code finds missing there is a blank placeholder.
		internal bool asset = World.building > 0;
		// The root of a prefab asset: it and what is under it are not live (not found, not woken) until instantiated.
		internal bool prefab;
		readonly Transform tr;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			tr = (Transform)Attach(new Transform());
			World.objects.Add(this);
		}

		public Transform transform
		{
			get { return tr; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return activeFlag; }
		}

		public bool activeInHierarchy
		{
			get { return activeFlag && !prefab && (tr.parentT == null || tr.parentT.gameObject.activeInHierarchy); }
		}

		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if (activeFlag == value)
			{
				return;
			}
			bool before = activeInHierarchy;
			activeFlag = value;
			if (before != activeInHierarchy)
			{
				if (value)
				{
					World.Activate(this);
				}
				else
				{
					World.Deactivate(this);
				}
			}
		}

		internal Component Attach(Component c)
		{
			c.go = this;
			components.Add(c);
			if (c is Behaviour b)
			{
				World.behaviours.Add(b);
			}
			return c;
		}

		public Component AddComponent(Type type)
		{
			return AddComponent(type, World.building > 0 ? 0 : -1);
		}

		// A placeholder's inspector fields are filled (to a depth) before its Awake, as a prefab's would be.
		internal Component AddComponent(Type type, int fill)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponent(r.m_Type0) == null)
				{
					AddComponent(r.m_Type0);
				}
			}
			Component c = Attach((Component)Activator.CreateInstance(type, true));
			if (fill >= 0)
			{
				Placeholder.Fill(c, fill);
			}
			if (fill < 0 || !World.Later(c))
			{
				World.Activate(c);
			}
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(string className)
		{
			Type type = World.FindType(className);
			return type == null ? null : AddComponent(type);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c) && !c.destroyed)
				{
					return c;
				}
			}
			if (!asset || !Placeholder.Makes(type))
			{
				return null;
			}
			return AddComponent(type, 0);
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in components)
			{
				if ((c.GetType().Name == type || c.GetType().FullName == type) && !c.destroyed)
				{
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			return (T[])Collect(typeof(T), false, false);
		}

		// A blank object of a scene or prefab without one in its hierarchy gets a blank one itself, as GetComponent gives.
		public T GetComponentInChildren<T>()
		{
			T[] found = (T[])Collect(typeof(T), true, false);
			return found.Length > 0 ? found[0] : asset && activeInHierarchy ? (T)(object)GetComponent(typeof(T)) : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return (T[])Collect(typeof(T), true, includeInactive);
		}

		// Components of a type on this object or, when asked, on it and its descendants (depth first); an array of the
		// asked type, as Unity makes it.
		Array Collect(Type type, bool children, bool includeInactive)
		{
			List<object> found = new List<object>();
			if (!children)
			{
				Gather(this, type, found);
			}
			else
			{
				foreach (Transform t in Descendants(tr, includeInactive))
				{
					Gather(t.gameObject, type, found);
				}
			}
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++)
			{
				result.SetValue(found[i], i);
			}
			return result;
		}

		static void Gather(GameObject go, Type type, List<object> found)
		{
			foreach (Component c in go.components)
			{
				if (type.IsInstanceOfType(c) && !c.destroyed)
				{
					found.Add(c);
				}
			}
		}

		static IEnumerable<Transform> Descendants(Transform t, bool includeInactive)
		{
			if (!includeInactive && !t.gameObject.activeInHierarchy)
			{
				yield break;
			}
			yield return t;
			foreach (Transform child in t.children.ToArray())
			{
				foreach (Transform d in Descendants(child, includeInactive))
				{
					yield return d;
				}
			}
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!World.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
			{
				Console.Error.WriteLine("SendMessage " + methodName + " has no receiver! (" + name + ")");
			}
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			foreach (Transform t in Descendants(tr, false))
			{
				received |= World.Send(t.gameObject, methodName, parameter);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Console.Error.WriteLine("BroadcastMessage " + methodName + " has no receiver! (" + name + ")");
			}
		}

		public static GameObject Find(string name)
		{
			string[] path = name.Split('/');
			bool fromRoot = name.StartsWith("/");
			foreach (GameObject go in World.objects.ToArray())
			{
				if (go.destroyed || go.name != path[path.Length - 1] || !go.activeInHierarchy)
				{
					continue;
				}
				Transform t = go.tr;
				int i = path.Length - 2;
				for (; i >= (fromRoot ? 1 : 0) && t.parentT != null && t.parentT.name == path[i]; i--)
				{
					t = t.parentT;
				}
				if (i < (fromRoot ? 1 : 0) && (!fromRoot || t.parentT == null))
				{
					return go;
				}
			}
			return null;
		}

		public Animation animation
		{
			get { return GetComponent<Animation>(); }
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		public Collider collider
		{
			get { return GetComponent<Collider>(); }
		}

		public Camera camera
		{
			get { return GetComponent<Camera>(); }
		}

		public AudioSource audio
		{
			get { return GetComponent<AudioSource>(); }
		}

		public ParticleSystem particleSystem
		{
			get { return GetComponent<ParticleSystem>(); }
		}
	}
}
