// Stand-in for NGUI's NGUITools: the helpers that the game calls (colliders sized to widgets, parent search,
// activity, destruction, sounds, URLs) and the removal of NGUI's colour codes ([rrggbb], [-]).
using System.Text.RegularExpressions;
using UnityEngine;

public static class NGUITools
{
	static readonly Regex symbols = new Regex(@"\[(?:[0-9A-Fa-f]{6}|-)\]");

	public static string StripSymbols(string text)
	{
		return text == null ? null : symbols.Replace(text, "");
	}

	// A box collider (added if missing) that covers the widgets under the object.
	public static BoxCollider AddWidgetCollider(GameObject go)
	{
		if (go == null)
		{
			return null;
		}
		BoxCollider box = go.GetComponent<BoxCollider>();
		if (box == null)
		{
			box = go.AddComponent<BoxCollider>();
		}
		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(go.transform, go.transform);
		box.center = b.center;
		box.size = new Vector3(b.size.x, b.size.y, 0f);
		return box;
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null)
		{
			return null;
		}
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T[] c = t.GetComponents<T>();
			if (c.Length > 0)
			{
				return c[0];
			}
		}
		return null;
	}

	public static bool GetActive(GameObject go)
	{
		return go && go.activeInHierarchy;
	}

	// A GameObject leaves its parent at once, so that it is no longer found there, and is destroyed.
	public static void Destroy(Object obj)
	{
		if (obj == null)
		{
			return;
		}
		GameObject go = obj as GameObject;
		if (go != null)
		{
			go.transform.parent = null;
		}
		Object.Destroy(obj);
	}

	public static WWW OpenURL(string url)
	{
		return new WWW(url);
	}

	// Played once on the listener's audio source (added if missing); nothing plays without a listener.
	public static AudioSource PlaySound(AudioClip clip, float volume, float pitch)
	{
		AudioListener listener = Object.FindObjectOfType(typeof(AudioListener)) as AudioListener;
		// This stub plays at any volume, whereas NGUI's skips a clip whose volume, after its
		// global sound volume is applied, is 0.01 or less.
		if (clip == null || listener == null)
		{
			return null;
		}
		AudioSource source = listener.GetComponent<AudioSource>();
		if (source == null)
		{
			source = listener.gameObject.AddComponent<AudioSource>();
		}
		source.pitch = pitch;
		source.PlayOneShot(clip, volume);
		return source;
	}
}
