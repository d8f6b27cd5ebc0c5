// Stand-in for Unity's ParticleSystem: no particles, only the play state in game time; it plays on awake (when its
// object becomes active) and, unless it loops, stops playing after its duration.
namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		public bool playOnAwake = true;
		public bool loop;
		public float duration = 5f;
		public float emissionRate = 10f;
		bool playing;
		float startedAt;
		float pausedAt = float.NaN;

		public bool isPlaying
		{
			get { return playing && float.IsNaN(pausedAt) && (loop || Time.time < startedAt + duration); }
		}

		internal override void Activated()
		{
			if (playOnAwake)
			{
				Play(false);
			}
		}

		public void Play(bool withChildren = true)
		{
			startedAt = float.IsNaN(pausedAt) || !playing ? Time.time : startedAt + Time.time - pausedAt;
			playing = true;
			pausedAt = float.NaN;
			ForChildren(withChildren, p => p.Play(false));
		}

		public void Stop(bool withChildren = true)
		{
			playing = false;
			pausedAt = float.NaN;
			ForChildren(withChildren, p => p.Stop(false));
		}

		public void Pause(bool withChildren = true)
		{
			if (isPlaying)
			{
				pausedAt = Time.time;
			}
			ForChildren(withChildren, p => p.Pause(false));
		}

		// There are no particles to clear.
		public void Clear(bool withChildren = true)
		{
		}

		void ForChildren(bool withChildren, System.Action<ParticleSystem> action)
		{
			if (withChildren)
			{
				foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true))
				{
					if (p != this)
					{
						action(p);
					}
				}
			}
		}
	}
}
