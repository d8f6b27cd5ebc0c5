// Stand-in for Unity's legacy Animation: named states (time, speed, length, wrap mode) advanced each frame by game
// time; a clip's events are sent to the object's scripts as the state passes their time. Clips come from the prefab
// or scene table (AddClip); a state (and its clip) named but never added is made on demand with length 0: playing it
// ends on the next frame.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Loop = 2
	}

	public sealed class AnimationClip : Object
	{
		public float length;
		public WrapMode wrapMode;
		readonly List<AnimationEvent> eventList = new List<AnimationEvent>();

		public AnimationEvent[] events
		{
			get { return eventList.ToArray(); }
		}

		public void AddEvent(AnimationEvent evt)
		{
			eventList.Add(evt);
		}
	}

	public sealed class AnimationEvent
	{
		public string functionName;
		public float time;
		public string stringParameter;
		public int intParameter;
	}

	public sealed class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public bool enabled;
		public float time;
		public float speed = 1f;
		public float length;
		public WrapMode wrapMode;
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> states = new List<AnimationState>();
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;

		public AnimationState this[string name]
		{
			get
			{
				AnimationState s = states.Find(x => x.name == name);
				if (s == null)
				{
					AnimationClip c = clip != null && clip.name == name ? clip : new AnimationClip { name = name };
					states.Add(s = new AnimationState { name = name, clip = c, length = c.length, wrapMode = c.wrapMode });
				}
				return s;
			}
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			states.RemoveAll(x => x.name == newName);
			states.Add(new AnimationState { name = newName, clip = clip, length = clip.length, wrapMode = clip.wrapMode });
		}

		public bool isPlaying
		{
			get { return states.Exists(s => s.enabled); }
		}

		public bool IsPlaying(string name)
		{
			return states.Exists(s => s.name == name && s.enabled);
		}

		public bool Play()
		{
			return clip != null && Play(clip.name);
		}

		// Plays the state from where it is and stops the others, as Unity's default PlayMode.StopSameLayer does.
		public bool Play(string animation)
		{
			AnimationState target = this[animation];
			foreach (AnimationState s in states)
			{
				if (s != target)
				{
					Stop(s);
				}
			}
			target.enabled = true;
			return true;
		}

		public void Stop()
		{
			states.ForEach(Stop);
		}

		public void Stop(string name)
		{
			Stop(this[name]);
		}

		static void Stop(AnimationState s)
		{
			s.enabled = false;
			s.time = 0f;
		}

		// Nothing is drawn, so there is no pose to sample.
		public void Sample()
		{
		}

		public AnimationClip GetClip(string name)
		{
			return this[name].clip;
		}

		public IEnumerator GetEnumerator()
		{
			return states.ToArray().GetEnumerator();
		}

		// For the screen: the clip that plays, if one does.
		public override string ToString()
		{
			AnimationState playing = states.Find(s => s.enabled);
			return playing == null ? "" : "Animation \"" + playing.name + "\"";
		}

		// The default clip plays when the animation is enabled, unless the code has started one already; disabled, it stops.
		internal override void Message(string name)
		{
			if (name == "OnEnable" && playAutomatically && !isPlaying)
			{
				Play();
			}
			if (name == "OnDisable")
			{
				Stop();
			}
		}

		// A playing state moves by the scaled frame time, sending the events it passes (those at its end too); a Once
		// (Default) state stops and rewinds at its end, a Loop goes on.
		internal override void FrameUpdate()
		{
			foreach (AnimationState s in states.ToArray())
			{
				if (!s.enabled)
				{
					continue;
				}
				float before = s.time;
				s.time += Time.deltaTime * s.speed;
				WrapMode mode = s.wrapMode == WrapMode.Default ? wrapMode : s.wrapMode;
				bool end = mode != WrapMode.Loop && (s.speed >= 0f ? s.time >= s.length : s.time <= 0f);
				foreach (AnimationEvent e in s.clip.events)
				{
					if (e.time >= before && (e.time < s.time || end))
					{
						gameObject.SendMessage(e.functionName, e.stringParameter ?? (object)e.intParameter, SendMessageOptions.DontRequireReceiver);
					}
				}
				if (end)
				{
					Stop(s);
				}
			}
		}
	}
}
