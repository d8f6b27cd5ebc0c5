// Stand-in for NGUI's UISlicedSprite (a nine-sliced sprite) and UIFilledSprite (a sprite filled to a part).
using UnityEngine;

public class UISlicedSprite : UISprite
{
}

public class UIFilledSprite : UISprite
{
	[SerializeField] float mFillAmount = 1f;

	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}

	public override string ToString()
	{
		return base.ToString() + " " + Mathf.RoundToInt(mFillAmount * 100f) + "%";
	}
}
