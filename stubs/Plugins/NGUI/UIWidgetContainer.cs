// Stand-in for NGUI's UIWidgetContainer: the base of components that hold widgets (grids, tables, buttons).
using System.Collections.Generic;
using UnityEngine;

public abstract class UIWidgetContainer : MonoBehaviour
{
	// The children to lay out: the active ones only when hideInactive; by name when sorted.
	protected List<Transform> GetChildList(bool hideInactive, bool sorted)
	{
		List<Transform> list = new List<Transform>();
		foreach (Transform t in transform)
		{
			if (!hideInactive || t.gameObject.activeSelf)
			{
				list.Add(t);
			}
		}
		if (sorted)
		{
			list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		}
		return list;
	}

	// After a layout the scroll view around it takes the new content size.
	protected void UpdateDraggablePanel()
	{
		UIDraggablePanel drag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
		if (drag != null)
		{
			drag.UpdateScrollbars(true);
		}
	}
}
