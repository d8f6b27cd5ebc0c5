// Stand-in for NGUI's UIPanel: the widgets it draws, its alpha and its clipping window
// (clipRange: centre x, y and width, height in the panel's local space).
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : UIRect
{
	/// <summary>
	/// Only stored here; NGUI's panel clips its widgets to clipRange.
	/// </summary>
	public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
	public Vector4 clipRange = Vector4.zero;
	[SerializeField] float mAlpha = 1f;
	readonly List<UIWidget> mWidgets = new List<UIWidget>();

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public static UIPanel Find(Transform trans, bool createIfMissing)
	{
		for (Transform t = trans; t != null; t = t.parent)
		{
			UIPanel[] p = t.GetComponents<UIPanel>();
			if (p.Length > 0)
			{
				return p[0];
			}
		}
		return createIfMissing && trans != null ? trans.gameObject.AddComponent<UIPanel>() : null;
	}

	public void AddWidget(UIWidget w)
	{
		if (!mWidgets.Contains(w))
		{
			mWidgets.Add(w);
		}
	}

	public void RemoveWidget(UIWidget w)
	{
		mWidgets.Remove(w);
	}

	// Collects again the widgets below that this panel draws (those without a nearer panel).
	public void Refresh()
	{
		mWidgets.Clear();
		foreach (UIWidget w in GetComponentsInChildren<UIWidget>(true))
		{
			if (Find(w.transform, false) == this)
			{
				mWidgets.Add(w);
			}
		}
	}
}
