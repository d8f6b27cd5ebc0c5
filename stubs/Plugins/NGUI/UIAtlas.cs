// Stand-in for NGUI's UIAtlas: its material and its list of sprites (name, outer and inner rects in pixels).
// Atlas prefabs are not here, so a sprite that the list lacks is added blank (zero-sized) when asked for.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	public class Sprite
	{
		public string name;
		public Rect outer;
		public Rect inner;
	}

	public Material spriteMaterial;
	public List<Sprite> spriteList = new List<Sprite>();

	public Texture texture { get { return spriteMaterial != null ? spriteMaterial.mainTexture : null; } }

	public Sprite GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			return null;
		}
		Sprite s = spriteList.Find(x => x.name == name);
		if (s == null)
		{
			s = new Sprite { name = name };
			spriteList.Add(s);
		}
		return s;
	}
}
