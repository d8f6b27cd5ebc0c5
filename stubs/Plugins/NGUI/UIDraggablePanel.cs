// Stand-in for NGUI's UIDraggablePanel: a scroll view. Its panel's clipping window looks at the content (the
// widgets below, in the panel's space); scrolling moves the panel's transform one way and the window the
// other, so the window stays in place while the content slides. Drag amounts run from 0 (left, top) to 1.
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour
{
	public Vector3 scale = Vector3.one;
	public bool repositionClipping;
	public UIScrollBar horizontalScrollBar;
	public UIScrollBar verticalScrollBar;
	bool mIgnoreCallbacks;

	UIPanel panel
	{
		get
		{
			UIPanel p = GetComponent<UIPanel>();
			return p != null ? p : gameObject.AddComponent<UIPanel>();
		}
	}

	Bounds bounds { get { return NGUIMath.CalculateRelativeWidgetBounds(transform, transform); } }

	void Start()
	{
		foreach (UIScrollBar sb in new[] { horizontalScrollBar, verticalScrollBar })
		{
			if (sb != null)
			{
				sb.onChange += OnScrollBar;
			}
		}
		UpdateScrollbars(true);
	}

	void LateUpdate()
	{
		if (repositionClipping)
		{
			repositionClipping = false;
			ResetPosition();
		}
	}

	void OnScrollBar(UIScrollBar sb)
	{
		if (!mIgnoreCallbacks)
		{
			SetDragAmount(horizontalScrollBar != null ? horizontalScrollBar.scrollValue : 0f,
				verticalScrollBar != null ? verticalScrollBar.scrollValue : 0f, false);
		}
	}

	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		Bounds b = bounds;
		Vector4 cr = panel.clipRange;
		float cx = Mathf.Lerp(b.min.x + cr.z * 0.5f, b.max.x - cr.z * 0.5f, x);
		float cy = Mathf.Lerp(b.max.y - cr.w * 0.5f, b.min.y + cr.w * 0.5f, y);
		Move(cr.x - cx, cr.y - cy);
		if (updateScrollbars)
		{
			UpdateScrollbars(false);
		}
	}

	public void ResetPosition()
	{
		SetDragAmount(0f, 0f, true);
	}

	public void MoveRelative(Vector3 relative)
	{
		Move(relative.x, relative.y);
		UpdateScrollbars(false);
	}

	void Move(float dx, float dy)
	{
		dx = scale.x != 0f ? dx : 0f;
		dy = scale.y != 0f ? dy : 0f;
		transform.localPosition += new Vector3(dx, dy, 0f);
		UIPanel p = panel;
		Vector4 cr = p.clipRange;
		cr.x -= dx;
		cr.y -= dy;
		p.clipRange = cr;
	}

	// The scroll bars show where the window is over the content and how much of it the window covers.
	public void UpdateScrollbars(bool recalculateBounds)
	{
		// recalculateBounds is ignored: the bounds are always measured again, while NGUI's reuses
		// cached ones when it is false.
		Bounds b = bounds;
		Vector4 cr = panel.clipRange;
		mIgnoreCallbacks = true;
		Show(horizontalScrollBar, b.size.x, cr.z, cr.x - cr.z * 0.5f - b.min.x);
		Show(verticalScrollBar, b.size.y, cr.w, b.max.y - (cr.y + cr.w * 0.5f));
		mIgnoreCallbacks = false;
	}

	static void Show(UIScrollBar sb, float content, float view, float offset)
	{
		if (sb != null)
		{
			sb.barSize = content > 0f ? view / content : 1f;
			sb.scrollValue = content > view ? offset / (content - view) : 0f;
		}
	}

	// A touch on the content: on release the window is brought back within the content.
	public void Press(bool pressed)
	{
		if (!pressed && enabled)
		{
			Bounds b = bounds;
			Vector4 cr = panel.clipRange;
			float cx = b.size.x > cr.z ? Mathf.Clamp(cr.x, b.min.x + cr.z * 0.5f, b.max.x - cr.z * 0.5f) : b.min.x + cr.z * 0.5f;
			float cy = b.size.y > cr.w ? Mathf.Clamp(cr.y, b.min.y + cr.w * 0.5f, b.max.y - cr.w * 0.5f) : b.max.y - cr.w * 0.5f;
			// The stub moves the content back at once; NGUI's springs it back.
			MoveRelative(new Vector3(cr.x - cx, cr.y - cy, 0f));
		}
	}

	public void Drag(Vector2 delta)
	{
		if (enabled)
		{
			MoveRelative(Vector3.Scale(delta, scale));
		}
	}
}
