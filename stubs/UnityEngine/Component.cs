// Stand-in for Unity's Component: a part attached to a GameObject; forwards name, tag, component lookups, messages
// and the Unity 4 shortcut properties to its GameObject.

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject
		{
			get { return go; }
		}

		public Transform transform
		{
			get { return go?.transform; }
		}

		public override string name
		{
			get { return go != null ? go.name : base.name; }
			set
			{
				if (go != null)
				{
					go.name = value;
				}
				else
				{
					base.name = value;
				}
			}
		}

		public string tag
		{
			get { return go.tag; }
			set { go.tag = value; }
		}

		// Called when its GameObject becomes active in the hierarchy (a particle system plays on awake).
		internal virtual void Activated()
		{
		}

		/// <summary>
		/// Like the shortcut properties below, this goes through GameObject.GetComponent, which
		/// here can make a blank component on a scene or prefab object that lacks one, where Unity
		/// returns null.
		/// </summary>
		public T GetComponent<T>()
		{
			return go.GetComponent<T>();
		}

		public Component GetComponent(string type)
		{
			return go.GetComponent(type);
		}

		public T[] GetComponents<T>()
		{
			return go.GetComponents<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return go.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return go.GetComponentsInChildren<T>(includeInactive);
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			go.SendMessage(methodName, value, options);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			go.SendMessage(methodName, null, options);
		}

		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			go.BroadcastMessage(methodName, parameter, options);
		}

		public Animation animation
		{
			get { return go.GetComponent<Animation>(); }
		}

		public Renderer renderer
		{
			get { return go.GetComponent<Renderer>(); }
		}

		public Collider collider
		{
			get { return go.GetComponent<Collider>(); }
		}

		public Camera camera
		{
			get { return go.GetComponent<Camera>(); }
		}

		public AudioSource audio
		{
			get { return go.GetComponent<AudioSource>(); }
		}

		public ParticleSystem particleSystem
		{
			get { return go.GetComponent<ParticleSystem>(); }
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}
}
