// Stand-ins for ClockStone Audio Toolkit's AudioCategory and AudioItem: the named sounds of a controller
// (an audio ID and whether it loops), grouped in categories that each have a volume.
using UnityEngine;

public class AudioCategory
{
	public string Name;
	public float Volume = 1f;
	public AudioItem[] AudioItems = new AudioItem[0];
	public AudioController audioController;

	public AudioCategory(AudioController controller, string name)
	{
		audioController = controller;
		Name = name;
	}
}

public class AudioItem
{
	public string Name;
	public bool Loop;
	public float Volume = 1f;
	public AudioClip clip;
	public AudioCategory category;
}
