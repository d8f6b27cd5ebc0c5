// Stand-in for NGUI's UIButtonColor: tints the target widget while the button is pressed.
using UnityEngine;

public class UIButtonColor : UIWidgetContainer
{
	public GameObject tweenTarget;
	public Color pressed = new Color(0.7f, 0.7f, 0.7f, 1f);
	protected Color mDefaultColor;
	protected bool mStarted;

	public Color defaultColor
	{
		get
		{
			Init();
			return mDefaultColor;
		}
		set
		{
			Init();
			mDefaultColor = value;
		}
	}

	protected UIWidget targetWidget
	{
		get { return (tweenTarget != null ? tweenTarget : gameObject).GetComponentInChildren<UIWidget>(); }
	}

	protected void Init()
	{
		if (!mStarted)
		{
			mStarted = true;
			UIWidget w = targetWidget;
			mDefaultColor = w != null ? w.color : Color.white;
		}
	}

	protected void SetColor(Color c)
	{
		UIWidget w = targetWidget;
		if (w != null)
		{
			w.color = c;
		}
	}

	/// <summary>
	/// Sets the colour at once; NGUI tweens it over a duration and also tints on hover.
	/// </summary>
	protected virtual void OnPress(bool isPressed)
	{
		if (enabled)
		{
			Init();
			SetColor(isPressed ? pressed : mDefaultColor);
		}
	}
}
