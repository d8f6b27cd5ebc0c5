// Stand-in for the Unity player loop: the live objects, one frame's step (Start, Update, coroutines, Invoke, LateUpdate,
// OnGUI once, scene loads, destroys), the scene and prefab tables and resource roots that the host registers, and the life-cycle calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class World
	{
		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		// The prefab table: a prefab's name or Resources path → what builds its content under the given root.
		public static readonly Dictionary<string, Action<GameObject>> Prefabs = new Dictionary<string, Action<GameObject>>();
		public static readonly List<string> ResourceRoots = new List<string>();
		public static string OpenedURL;
		public static bool QuitRequested;

		internal sealed class Invocation
		{
			public MonoBehaviour target;
			public string method;
			public float time;
			public float rate;
		}

		internal sealed class SceneLoad
		{
			public string name;
			public bool additive;
			public int frame;
			public AsyncOperation operation;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invocations = new List<Invocation>();
		internal static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		internal static readonly List<SceneLoad> loads = new List<SceneLoad>();
		static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> methods = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();
		internal static int loading;
		// While a level load destroys the old scene (Application.isLoadingLevel).
		internal static bool replacing;
		internal static int building;
		static readonly List<GameObject> waking = new List<GameObject>();
		static readonly List<Component> later = new List<Component>();

		public static IEnumerable<GameObject> Roots
		{
			get { return objects.FindAll(go => !go.destroyed && go.transform.parent == null); }
		}

		public static bool Busy
		{
			get { return loads.Count > 0 || coroutines.Exists(c => !c.done && !c.Ready && (c.wait is WWW || c.wait is AsyncOperation)); }
		}

		public static void Step()
		{
			Time.Advance();
			foreach (Behaviour b in behaviours.ToArray())
			{
				if (b.live && !b.started && !b.destroyed)
				{
					b.started = true;
					b.Message("Start");
				}
			}
			EachStarted(b => b.FrameUpdate());
			StepCoroutines();
			foreach (Invocation i in invocations.ToArray())
			{
				if (i.time > Time.time || !invocations.Contains(i))
				{
					continue;
				}
				if (!i.target)
				{
					invocations.Remove(i);
					continue;
				}
				if (i.rate > 0f)
				{
					i.time += i.rate;
				}
				else
				{
					invocations.Remove(i);
				}
				Call(i.target, i.method);
			}
			EachStarted(b => b.Message("LateUpdate"));
			EachStarted(b => b.Message("OnGUI"));
			foreach (SceneLoad load in loads.ToArray())
			{
				if (load.frame < Time.frameCount || load.operation == null)
				{
					loads.Remove(load);
					LoadScene(load.name, load.additive);
					if (load.operation != null)
					{
						load.operation.done = true;
					}
				}
			}
			foreach (KeyValuePair<Object, float> d in destroyQueue.ToArray())
			{
				if (d.Value <= Time.time)
				{
					destroyQueue.Remove(d);
					DestroyNow(d.Key);
				}
			}
			objects.RemoveAll(go => go.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
		}

		static void EachStarted(Action<Behaviour> action)
		{
			foreach (Behaviour b in behaviours.ToArray())
			{
				if (b.live && b.started && !b.destroyed)
				{
					action(b);
				}
			}
		}

		// A new start in the same process: the old world goes as in a level load (not as at the application's end).
		public static void Reset()
		{
			replacing = true;
			foreach (GameObject go in Roots)
			{
				DestroyNow(go);
			}
			replacing = false;
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			invocations.Clear();
			destroyQueue.Clear();
			loads.Clear();
			loading = 0;
			building = 0;
			OpenedURL = null;
			QuitRequested = false;
			Application.loadedLevelName = "";
			Time.Reset();
		}

		static void StepCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (!c.owner)
				{
					c.done = true;
				}
				if (!c.done && c.Ready)
				{
					c.Resume();
				}
			}
			coroutines.RemoveAll(c => c.done);
		}

		internal static void LoadScene(string name, bool additive)
		{
			if (!Scenes.TryGetValue(name, out Action build))
			{
				Console.Error.WriteLine("Level '" + name + "' couldn't be loaded: it is not in the scene table.");
				return;
			}
			if (!additive)
			{
				replacing = true;
				foreach (GameObject go in Roots)
				{
					if (!go.keep)
					{
						DestroyNow(go);
					}
				}
				replacing = false;
				Application.loadedLevelName = name;
			}
			Build(build);
			foreach (GameObject go in Roots)
			{
				Activate(go);
			}
		}

		// Builds a scene's or prefab's content: what it makes is part of it, and wakes only when it is complete.
		internal static void Build(Action build)
		{
			loading++;
			building++;
			try
			{
				build();
			}
			catch (Exception e)
			{
				LogException(e);
			}
			finally
			{
				loading--;
				building--;
			}
		}

		// Life cycle: what has become active in the hierarchy is woken (Awake once, then OnEnable if enabled); while a
		// scene or a clone is being built, waking waits until it is complete.
		internal static void Activate(GameObject go)
		{
			if (loading > 0 || go.destroyed || !go.activeInHierarchy)
			{
				return;
			}
			waking.Add(go);
			foreach (Component c in go.components.ToArray())
			{
				Activate(c);
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				Activate(child.gameObject);
			}
			waking.RemoveAt(waking.Count - 1);
			if (waking.Count == 0 && later.Count > 0)
			{
				Component[] left = later.ToArray();
				later.Clear();
				Array.ForEach(left, Activate);
			}
		}

		// A blank component that a scene or prefab would hold, made below the object that is being woken, wakes when the
		// waking reaches its object, as in Unity (a parent's OnEnable runs before its children's Awake, and a child that
		// it deactivates is not woken); what the waking misses wakes at its end.
		internal static bool Later(Component c)
		{
			if (waking.Count == 0 || c.go == waking[waking.Count - 1] || !c.go.transform.IsChildOf(waking[waking.Count - 1].transform))
			{
				return false;
			}
			later.Add(c);
			return true;
		}

		internal static void Activate(Component c)
		{
			if (loading > 0 || c.destroyed || c.go == null || !c.go.activeInHierarchy)
			{
				return;
			}
			if (!(c is Behaviour b))
			{
				c.Activated();
				return;
			}
			if (!b.awoken)
			{
				b.awoken = true;
				b.Message("Awake");
			}
			if (b.enabledFlag && !b.live && !b.destroyed && b.go.activeInHierarchy)
			{
				b.live = true;
				b.Message("OnEnable");
			}
		}

		internal static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (c is Behaviour b)
				{
					Sleep(b);
				}
				if (c is MonoBehaviour m)
				{
					m.StopAllCoroutines();
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				if (child.gameObject.activeFlag)
				{
					Deactivate(child.gameObject);
				}
			}
		}

		internal static void Sleep(Behaviour b)
		{
			if (b.live)
			{
				b.live = false;
				b.Message("OnDisable");
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (!obj)
			{
				return;
			}
			if (obj is GameObject go)
			{
				if (go.activeInHierarchy)
				{
					Deactivate(go);
				}
				DestroyTree(go);
				go.transform.SetParent(null, false);
			}
			else if (obj is Transform)
			{
				Console.Error.WriteLine("Destroying the transform component is not allowed (" + obj.name + ").");
			}
			else if (obj is Component c)
			{
				if (c is Behaviour b)
				{
					Sleep(b);
				}
				c.go.components.Remove(c);
				Finish(c);
			}
			else
			{
				obj.destroyed = true;
			}
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				Finish(c);
			}
			go.destroyed = true;
			foreach (Transform child in go.transform.children.ToArray())
			{
				DestroyTree(child.gameObject);
			}
		}

		static void Finish(Component c)
		{
			if (c is MonoBehaviour m)
			{
				m.StopAllCoroutines();
				m.CancelInvoke();
			}
			if (c is Behaviour b && b.awoken)
			{
				b.Message("OnDestroy");
			}
			c.destroyed = true;
		}

		// Calls the script's method of that name (private ones too, the most derived first) without argument; with
		// `withArgument`, a method taking the one argument given is preferred (SendMessage, StartCoroutine by name).
		// Exceptions are logged. Returns what the method returned.
		internal static object Call(MonoBehaviour target, string name, object arg = null, bool withArgument = false)
		{
			MethodInfo m = Pick(target.GetType(), name, arg, withArgument);
			if (m == null)
			{
				return null;
			}
			try
			{
				return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
			}
			catch (Exception e)
			{
				LogException(e);
				return null;
			}
		}

		// SendMessage: every script on an active object that has the method gets the call. Returns whether one had it.
		internal static bool Send(GameObject go, string name, object arg)
		{
			if (go.destroyed || !go.activeInHierarchy)
			{
				return false;
			}
			bool received = false;
			foreach (Component c in go.components.ToArray())
			{
				if (c is MonoBehaviour m && Pick(m.GetType(), name, arg, true) != null)
				{
					received = true;
					Call(m, name, arg, true);
				}
			}
			return received;
		}

		static MethodInfo Pick(Type type, string name, object arg, bool withArgument)
		{
			MethodInfo[] found = Methods(type, name);
			MethodInfo none = Array.Find(found, m => m.GetParameters().Length == 0);
			if (!withArgument)
			{
				return none;
			}
			MethodInfo one = Array.Find(found, m => m.GetParameters().Length == 1
				&& (arg == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)));
			return arg == null ? none ?? one : one ?? none;
		}

		static MethodInfo[] Methods(Type type, string name)
		{
			if (!methods.TryGetValue(type, out Dictionary<string, MethodInfo[]> byName))
			{
				methods[type] = byName = new Dictionary<string, MethodInfo[]>();
			}
			if (!byName.TryGetValue(name, out MethodInfo[] found))
			{
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition
							&& !list.Exists(o => o.GetBaseDefinition() == m.GetBaseDefinition() || SameParameters(o, m)))
						{
							list.Add(m);
						}
					}
				}
				byName[name] = found = list.ToArray();
			}
			return found;
		}

		static bool SameParameters(MethodInfo a, MethodInfo b)
		{
			ParameterInfo[] x = a.GetParameters(), y = b.GetParameters();
			return x.Length == y.Length && (x.Length == 0 || x[0].ParameterType == y[0].ParameterType);
		}

		internal static Type FindType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name);
				if (t != null)
				{
					return t;
				}
			}
			return null;
		}

		internal static void LogException(Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null)
			{
				e = e.InnerException;
			}
			Console.Error.WriteLine(e);
		}
	}
}
