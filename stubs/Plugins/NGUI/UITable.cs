// Stand-in for NGUI's UITable: lays its children out in rows of `columns` (0: one row), each column as wide
// and each row as tall as its largest child (by the child's widget bounds), with padding around each child;
// rows go down (or up). At Start, on Reposition, and on the frame after repositionNow.
using System.Collections.Generic;
using UnityEngine;

public class UITable : UIWidgetContainer
{
	public enum Direction
	{
		Down,
		Up,
	}

	public int columns;
	public Direction direction = Direction.Down;
	public Vector2 padding = Vector2.zero;
	public bool sorted;
	public bool hideInactive = true;
	public bool repositionNow;
	bool mStarted;

	void Start()
	{
		mStarted = true;
		Reposition();
	}

	void LateUpdate()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	public void Reposition()
	{
		if (!mStarted)
		{
			repositionNow = true;
			return;
		}
		List<Transform> list = GetChildList(hideInactive, sorted);
		int n = list.Count;
		int cols = columns > 0 ? columns : Mathf.Max(n, 1);
		Bounds[] b = new Bounds[n];
		float[] colW = new float[cols];
		float[] rowH = new float[(n + cols - 1) / cols];
		for (int i = 0; i < n; i++)
		{
			b[i] = NGUIMath.CalculateRelativeWidgetBounds(list[i], list[i]);
			Vector3 s = list[i].localScale;
			b[i].SetMinMax(Vector3.Scale(b[i].min, s), Vector3.Scale(b[i].max, s));
			colW[i % cols] = Mathf.Max(colW[i % cols], b[i].size.x);
			rowH[i / cols] = Mathf.Max(rowH[i / cols], b[i].size.y);
		}
		float x = 0f, y = 0f;
		for (int i = 0; i < n; i++)
		{
			if (i > 0 && i % cols == 0)
			{
				x = 0f;
				y += rowH[i / cols - 1] + padding.y * 2f;
			}
			Vector3 pos = list[i].localPosition;
			pos.x = x + padding.x - b[i].min.x;
			pos.y = direction == Direction.Down ? -(y + padding.y) - b[i].max.y : y + padding.y - b[i].min.y;
			list[i].localPosition = pos;
			x += colW[i % cols] + padding.x * 2f;
		}
		UpdateDraggablePanel();
	}
}
