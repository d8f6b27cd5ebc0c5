// Stand-in for ClockStone Audio Toolkit's AudioObject: one playing sound. There is no sound device, so it
// keeps its ID, item, volume, loop flag, pause state and fades; a sound that does not loop ends after a frame.
public class AudioObject
{
	public readonly string audioID;
	public readonly AudioItem audioItem;
	public float volume;
	public bool loop;
	float fade = 1f;
	float fadeSpeed;
	bool stopped;

	public AudioObject(AudioItem item, float volume)
	{
		audioItem = item;
		audioID = item.Name;
		this.volume = volume;
		loop = item.Loop;
	}

	public AudioCategory category { get { return audioItem.category; } }
	public bool isPaused { get; private set; }
	public float audioTime { get; private set; }

	public float volumeTotal
	{
		get { return stopped ? 0f : volume * fade * audioItem.Volume * category.Volume * AudioController.Primary.Volume; }
	}

	public bool IsPlaying()
	{
		return !stopped && !isPaused;
	}

	public void Stop(float fadeOut = 0f)
	{
		if (fadeOut > 0f && !stopped)
		{
			fadeSpeed = -fade / fadeOut;
			return;
		}
		stopped = true;
		AudioController.Finished(this);
	}

	public void FadeIn(float seconds)
	{
		fade = 0f;
		fadeSpeed = 1f / seconds;
	}

	public void Pause()
	{
		isPaused = true;
	}

	public void Unpause()
	{
		isPaused = false;
	}

	internal void Advance(float seconds)
	{
		if (isPaused || stopped)
		{
			return;
		}
		audioTime += seconds;
		fade += fadeSpeed * seconds;
		if (fade >= 1f)
		{
			fade = 1f;
			fadeSpeed = 0f;
		}
		if (fade <= 0f || (!loop && fadeSpeed >= 0f))
		{
			Stop();
		}
	}
}
