// Stand-in for NGUI's UIWidget (2.x layout: its size is the transform's scale times relativeSize): colour,
// alpha, depth, pivot and its panel; nodeColor is the tint that this game's NGUI adds to a node.
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	public Color color = Color.white;
	public Color nodeColor = Color.white;
	public int depth;
	public Pivot pivot = Pivot.Center;

	public override float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}

	// The nearest panel above (or on) the widget, which then draws it.
	public UIPanel panel
	{
		get
		{
			UIPanel p = UIPanel.Find(transform, false);
			if (p != null)
			{
				p.AddWidget(this);
			}
			return p;
		}
	}

	// Where the widget's top-left corner sits, in units of its size, from its pivot.
	public Vector2 pivotOffset
	{
		get
		{
			int p = (int)pivot;
			return new Vector2(p % 3 == 0 ? 0f : (p % 3 == 1 ? -0.5f : -1f), p / 3 == 0 ? 0f : (p / 3 == 1 ? 0.5f : 1f));
		}
	}

	public virtual Vector2 relativeSize { get { return Vector2.one; } }

	// A change is drawn by the widget's panel, which takes the widget in if it had not.
	public virtual void MarkAsChanged()
	{
		_ = panel;
	}

	public virtual void MakePixelPerfect()
	{
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), p.z);
		Vector3 s = transform.localScale;
		transform.localScale = new Vector3(Mathf.Round(s.x), Mathf.Round(s.y), s.z);
	}

	protected virtual void OnDestroy()
	{
		UIPanel p = UIPanel.Find(transform, false);
		if (p != null)
		{
			p.RemoveWidget(this);
		}
	}
}
