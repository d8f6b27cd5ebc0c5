// Stand-in for Unity's MonoBehaviour: the base of the game's scripts; its Awake/OnEnable/Start/Update/LateUpdate/
// OnDisable/OnDestroy are found by name and called by the World; coroutines and Invoke.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal override void Message(string name)
		{
			object result = World.Call(this, name);
			if (result is IEnumerator routine && name == "Start")
			{
				StartCoroutine(routine);
			}
		}

		internal override void FrameUpdate()
		{
			World.Call(this, "Update");
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return StartCoroutine(routine, null);
		}

		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			return StartCoroutine(World.Call(this, methodName, value, true) as IEnumerator, methodName);
		}

		Coroutine StartCoroutine(IEnumerator routine, string methodName)
		{
			if (routine == null)
			{
				return null;
			}
			if (!gameObject.activeInHierarchy)
			{
				// Unity logs this through its Debug log as an error; this stub writes it to the
				// process's standard error instead.
				System.Console.Error.WriteLine("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine, methodName);
			World.coroutines.Add(c);
			c.Resume();
			return c;
		}

		public void StopCoroutine(string methodName)
		{
			World.coroutines.ForEach(c => c.done |= c.owner == this && c.methodName == methodName);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			World.coroutines.ForEach(c => c.done |= c.owner == this && c.routine == routine);
		}

		public void StopAllCoroutines()
		{
			World.coroutines.ForEach(c => c.done |= c.owner == this);
		}

		public void Invoke(string methodName, float time)
		{
			World.invocations.Add(new World.Invocation { target = this, method = methodName, time = Time.time + time });
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			World.invocations.Add(new World.Invocation { target = this, method = methodName, time = Time.time + time, rate = repeatRate });
		}

		public void CancelInvoke()
		{
			World.invocations.RemoveAll(i => i.target == this);
		}

		public void CancelInvoke(string methodName)
		{
			World.invocations.RemoveAll(i => i.target == this && i.method == methodName);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}
}
