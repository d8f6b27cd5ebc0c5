// Stand-in for NGUI's UISprite: a widget that shows one sprite of an atlas.
using UnityEngine;

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName;

	public UIAtlas.Sprite sprite { get { return atlas != null ? atlas.GetSprite(spriteName) : null; } }

	// A sprite of known size gets it as its scale; one of unknown size keeps its scale.
	public override void MakePixelPerfect()
	{
		UIAtlas.Sprite s = sprite;
		if (s != null && s.outer.width > 0f && s.outer.height > 0f)
		{
			transform.localScale = new Vector3(s.outer.width, s.outer.height, 1f);
		}
		base.MakePixelPerfect();
	}

	public override string ToString()
	{
		return GetType().Name + " " + spriteName;
	}
}
