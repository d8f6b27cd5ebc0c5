// Stand-in for NGUI's UISpriteAnimation: steps the sprite on its object through the atlas sprites whose names
// start with namePrefix (in name order), framerate a second; without loop it stops at the last one.
using System.Collections.Generic;
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
	public int framerate = 30;
	public string namePrefix = "";
	public bool loop = true;
	readonly List<string> mNames = new List<string>();
	UISprite mSprite;
	int mIndex;
	float mDelta;
	bool mActive = true;

	public bool isPlaying { get { return mActive; } }

	void Start()
	{
		Rebuild();
	}

	void Update()
	{
		if (!mActive || framerate <= 0)
		{
			return;
		}
		if (mNames.Count < 2)
		{
			mActive = loop;
			return;
		}
		mDelta += Time.deltaTime;
		while (mActive && mDelta >= 1f / framerate)
		{
			mDelta -= 1f / framerate;
			if (++mIndex >= mNames.Count)
			{
				mIndex = loop ? 0 : mNames.Count - 1;
				mActive = loop;
			}
		}
		mSprite.spriteName = mNames[mIndex];
	}

	void Rebuild()
	{
		mSprite = GetComponent<UISprite>();
		mNames.Clear();
		if (mSprite != null && mSprite.atlas != null)
		{
			foreach (UIAtlas.Sprite s in mSprite.atlas.spriteList)
			{
				if (s.name.StartsWith(namePrefix ?? "", System.StringComparison.Ordinal))
				{
					mNames.Add(s.name);
				}
			}
			mNames.Sort(string.CompareOrdinal);
		}
	}

	// Starts again from the first frame (of the atlas the sprite has now).
	public void Reset()
	{
		mActive = true;
		mIndex = 0;
		mDelta = 0f;
		Rebuild();
		if (mNames.Count > 0)
		{
			mSprite.spriteName = mNames[0];
		}
	}
}
