// Stand-in for NGUI's TweenAlpha: tweens the alpha of the widget or panel on its object.
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	public float alpha
	{
		get
		{
			UIRect r = GetComponent<UIRect>();
			return r != null ? r.alpha : 1f;
		}
		set
		{
			UIRect r = GetComponent<UIRect>();
			if (r != null)
			{
				r.alpha = value;
			}
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		alpha = Mathf.Lerp(from, to, factor);
	}
}
