// Stand-in for Unity's audio parts: AudioSource, AudioClip, AudioListener. Nothing is heard; the state is kept.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
	}

	public sealed class AudioSource : Behaviour
	{
		public float pitch = 1f;

		// Nothing is heard.
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
		{
		}
	}

	public sealed class AudioListener : Behaviour
	{
	}
}
