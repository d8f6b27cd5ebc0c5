// Stand-in for Unity's legacy Animation: named states (time, speed, length, wrap mode) advanced each frame by game
// time. Clips are not there (no scene or prefab files), so a state (and its clip) named but never added is made on
// demand with length 0: playing it ends on the next frame.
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

		internal override void Message(string name)
		{
			if (name == "Start" && playAutomatically)
			{
				Play();
			}
		}

		// A playing state moves by the scaled frame time; a Once (Default) state stops and rewinds at its end, a Loop
		// goes on.
		internal override void FrameUpdate()
		{
			foreach (AnimationState s in states)
			{
				if (!s.enabled)
				{
					continue;
				}
				s.time += Time.deltaTime * s.speed;
				WrapMode mode = s.wrapMode == WrapMode.Default ? wrapMode : s.wrapMode;
				if (mode != WrapMode.Loop && (s.speed >= 0f ? s.time >= s.length : s.time <= 0f))
				{
					Stop(s);
				}
			}
		}
	}
}
