// Stand-in for ClockStone Audio Toolkit's AudioController: the sound categories and items of the primary
// controller and of additional ones (loaded later and removed again), the playing sounds, the current
// music and the volumes. No sound device: it keeps the state that the game's audio code reads and sets.
// Categories and items, set in the inspector in Unity, come from NewCategory/AddToCategory here.
using System.Collections.Generic;
using UnityEngine;

public class AudioController : SingletonMonoBehaviour<AudioController>
{
	public AudioCategory[] AudioCategories = new AudioCategory[0];
	public float Volume = 1f;
	bool additional;
	static AudioController primary;
	static readonly List<AudioController> additionalControllers = new List<AudioController>();
	static Dictionary<string, AudioItem> items;
	readonly List<AudioObject> playing = new List<AudioObject>();
	AudioObject currentMusic;

	public bool isAdditionalAudioController
	{
		get { return additional; }
		set { additional = value; Register(); }
	}

	void Awake()
	{
		Register();
	}

	void OnDestroy()
	{
		additionalControllers.Remove(this);
		if (primary == this)
		{
			primary = null;
		}
		items = null;
	}

	// The primary controller (not an additional one), made on first use on an object kept across scenes.
	public static AudioController Primary
	{
		get
		{
			if (primary == null)
			{
				var go = new GameObject("AudioController");
				DontDestroyOnLoad(go);
				go.AddComponent<AudioController>();
			}
			return primary;
		}
	}

	void Register()
	{
		if (additional)
		{
			if (primary == this)
			{
				primary = null;
			}
			if (!additionalControllers.Contains(this))
			{
				additionalControllers.Add(this);
			}
		}
		else
		{
			additionalControllers.Remove(this);
			if (primary == null)
			{
				primary = this;
			}
		}
		items = null;
	}

	void Update()
	{
		if (this == primary)
		{
			foreach (AudioObject o in playing.ToArray())
			{
				o.Advance(Time.deltaTime);
			}
		}
	}

	// Drops the lookup of audio IDs, to be rebuilt from all controllers' categories on next use.
	public void InvalidateCategories()
	{
		items = null;
	}

	static IEnumerable<AudioCategory> Categories()
	{
		foreach (AudioCategory c in Primary.AudioCategories)
		{
			yield return c;
		}
		foreach (AudioController ac in additionalControllers)
		{
			foreach (AudioCategory c in ac.AudioCategories)
			{
				yield return c;
			}
		}
	}

	static AudioItem GetItem(string audioID)
	{
		if (items == null)
		{
			var all = new Dictionary<string, AudioItem>();
			foreach (AudioCategory c in Categories())
			{
				foreach (AudioItem item in c.AudioItems)
				{
					item.category = c;
					all[item.Name] = item;
				}
			}
			items = all;
		}
		return audioID != null && items.TryGetValue(audioID, out AudioItem found) ? found : null;
	}

	public static bool IsValidAudioID(string audioID)
	{
		return GetItem(audioID) != null;
	}

	public static AudioCategory GetCategory(string name)
	{
		foreach (AudioCategory c in Categories())
		{
			if (c.Name == name)
			{
				return c;
			}
		}
		return null;
	}

	public static AudioCategory NewCategory(string name)
	{
		AudioController ac = Primary;
		var c = new AudioCategory(ac, name);
		var list = new List<AudioCategory>(ac.AudioCategories) { c };
		ac.AudioCategories = list.ToArray();
		return c;
	}

	public static AudioItem AddToCategory(AudioCategory category, AudioClip clip, string audioID)
	{
		var item = new AudioItem { Name = audioID, clip = clip, category = category };
		var list = new List<AudioItem>(category.AudioItems) { item };
		category.AudioItems = list.ToArray();
		items = null;
		return item;
	}

	public static AudioObject Play(string audioID, float volume = 1f)
	{
		AudioItem item = GetItem(audioID);
		if (item == null)
		{
			Debug.LogWarning("Audio item with name '" + audioID + "' does not exist");
			return null;
		}
		var o = new AudioObject(item, volume);
		Primary.playing.Add(o);
		return o;
	}

	public static AudioObject PlayMusic(string audioID, float volume = 1f)
	{
		StopMusic();
		return Primary.currentMusic = Play(audioID, volume);
	}

	public static AudioObject GetCurrentMusic()
	{
		return Primary.currentMusic;
	}

	public static bool StopMusic(float fadeOut = 0f)
	{
		AudioObject music = Primary.currentMusic;
		Primary.currentMusic = null;
		music?.Stop(fadeOut);
		return music != null;
	}

	public static bool PauseMusic()
	{
		Primary.currentMusic?.Pause();
		return Primary.currentMusic != null;
	}

	public static bool UnpauseMusic()
	{
		Primary.currentMusic?.Unpause();
		return Primary.currentMusic != null;
	}

	public static bool Stop(string audioID, float fadeOut = 0f)
	{
		bool found = false;
		foreach (AudioObject o in Primary.playing.ToArray())
		{
			if (o.audioID == audioID)
			{
				o.Stop(fadeOut);
				found = true;
			}
		}
		return found;
	}

	public static void StopAll(float fadeOut = 0f)
	{
		foreach (AudioObject o in Primary.playing.ToArray())
		{
			o.Stop(fadeOut);
		}
		Primary.currentMusic = null;
	}

	public static bool IsPlaying(string audioID)
	{
		return Primary.playing.Exists(o => o.audioID == audioID && o.IsPlaying());
	}

	// Sets the volume of every category of that name; with none yet, the primary controller gets one.
	public static void SetCategoryVolume(string name, float volume)
	{
		bool found = false;
		foreach (AudioCategory c in Categories())
		{
			if (c.Name == name)
			{
				c.Volume = volume;
				found = true;
			}
		}
		if (!found)
		{
			NewCategory(name).Volume = volume;
		}
	}

	public static float GetCategoryVolume(string name)
	{
		AudioCategory c = GetCategory(name);
		if (c == null)
		{
			Debug.LogWarning("No audio category with name " + name);
			return 0f;
		}
		return c.Volume;
	}

	internal static void Finished(AudioObject o)
	{
		Primary.playing.Remove(o);
		if (Primary.currentMusic == o)
		{
			Primary.currentMusic = null;
		}
	}
}
