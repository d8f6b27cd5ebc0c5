// Stand-in for Unity's coroutine types: Coroutine (an IEnumerator stepped once a frame by the World, nested
// enumerators run inside it), YieldInstruction, WaitForSeconds, AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool done;

		public bool isDone
		{
			get { return done; }
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal readonly string methodName;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal float until;
		internal int frame;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.routine = routine;
			this.methodName = methodName;
			stack.Push(routine);
		}

		// Whether what it waits on is over: a frame has passed, the seconds of game time, a nested coroutine,
		// a scene load or a download.
		internal bool Ready
		{
			get
			{
				switch (wait)
				{
					case WaitForSeconds w:
						return Time.time >= until;
					case Coroutine c:
						return c.done;
					case AsyncOperation a:
						return a.isDone;
					case WWW w:
						return w.isDone;
					default:
						return frame < Time.frameCount;
				}
			}
		}

		internal void Resume()
		{
			while (stack.Count > 0 && !done)
			{
				IEnumerator e = stack.Peek();
				bool more;
				try
				{
					more = e.MoveNext();
				}
				catch (Exception ex)
				{
					World.LogException(ex);
					break;
				}
				if (!more)
				{
					stack.Pop();
					continue;
				}
				if (e.Current is IEnumerator nested)
				{
					stack.Push(nested);
					continue;
				}
				wait = e.Current;
				frame = Time.frameCount;
				if (wait is WaitForSeconds w)
				{
					until = Time.time + w.seconds;
				}
				return;
			}
			done = true;
		}
	}
}
