// Stand-in for NGUI's UIGrid: lays its children out in cells of cellWidth x cellHeight, maxPerLine to a line
// (0: one line), horizontally or vertically; at Start, on Reposition, and on the frame after repositionNow.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool repositionNow;
	public bool sorted;
	public bool hideInactive = true;
	bool mStarted;

	public bool started { get { return mStarted; } }

	void Start()
	{
		mStarted = true;
		Reposition();
	}

	void Update()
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
		for (int i = 0; i < list.Count; i++)
		{
			int x = maxPerLine > 0 ? i % maxPerLine : i;
			int y = maxPerLine > 0 ? i / maxPerLine : 0;
			float z = list[i].localPosition.z;
			list[i].localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, z)
				: new Vector3(cellWidth * y, -cellHeight * x, z);
		}
		UpdateDraggablePanel();
	}
}
