// Stand-in for the common part of NGUI's scroll bar and slider: a value from 0 to 1 whose change is
// reported, and the alpha of its two widgets.
using UnityEngine;

public abstract class UIProgressBar : MonoBehaviour
{
	public UIWidget foreground;
	public UIWidget background;
	[SerializeField] float mValue;
	[SerializeField] float mAlpha = 1f;

	protected float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (mValue != v)
			{
				mValue = v;
				OnChange();
			}
		}
	}

	public float alpha
	{
		get { return mAlpha; }
		set
		{
			mAlpha = Mathf.Clamp01(value);
			if (foreground != null)
			{
				foreground.alpha = mAlpha;
			}
			if (background != null)
			{
				background.alpha = mAlpha;
			}
		}
	}

	protected abstract void OnChange();
}
