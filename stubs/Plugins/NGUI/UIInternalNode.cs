// Stand-in for UIInternalNode of this game's NGUI: a node without a widget of its own whose nodeColor tints
// every widget under it (each widget keeps the tint as its own nodeColor).
using UnityEngine;

public class UIInternalNode : MonoBehaviour
{
	Color mNodeColor = Color.white;

	public Color nodeColor
	{
		get { return mNodeColor; }
		set
		{
			mNodeColor = value;
			foreach (UIWidget w in GetComponentsInChildren<UIWidget>(true))
			{
				w.nodeColor = value;
			}
		}
	}
}
