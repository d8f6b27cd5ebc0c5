// Stand-in for NGUI's UIScrollBar: scrollValue (0 to 1) and barSize (the visible part, 0 to 1).
using UnityEngine;

public class UIScrollBar : UIProgressBar
{
	public delegate void OnScrollBarChange(UIScrollBar sb);

	public OnScrollBarChange onChange;
	[SerializeField] float mSize = 1f;

	public float scrollValue
	{
		get { return value; }
		set { this.value = value; }
	}

	public float barSize
	{
		get { return mSize; }
		set { mSize = Mathf.Clamp01(value); }
	}

	protected override void OnChange()
	{
		if (onChange != null)
		{
			onChange(this);
		}
	}
}
