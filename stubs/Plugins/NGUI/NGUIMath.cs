// Stand-in for NGUI's NGUIMath: the bounds of the widgets under a transform, seen from another transform,
// and the spring step of the springs.
using UnityEngine;

public static class NGUIMath
{
	public static Bounds CalculateRelativeWidgetBounds(Transform trans)
	{
		return CalculateRelativeWidgetBounds(trans, trans, false);
	}

	public static Bounds CalculateRelativeWidgetBounds(Transform root, Transform child)
	{
		return CalculateRelativeWidgetBounds(root, child, false);
	}

	// Each widget spans relativeSize (in its own units) placed by its pivot; its corners are taken to the world
	// and then into root's local space.
	public static Bounds CalculateRelativeWidgetBounds(Transform root, Transform child, bool considerInactive)
	{
		UIWidget[] widgets = child.GetComponentsInChildren<UIWidget>(considerInactive);
		if (widgets.Length == 0)
		{
			return new Bounds(Vector3.zero, Vector3.zero);
		}
		Bounds b = new Bounds();
		bool first = true;
		foreach (UIWidget w in widgets)
		{
			Vector2 size = w.relativeSize;
			Vector2 offset = w.pivotOffset;
			float x0 = offset.x * size.x, y1 = offset.y * size.y;
			float[] xs = { x0, x0 + size.x };
			float[] ys = { y1 - size.y, y1 };
			foreach (float x in xs)
			{
				foreach (float y in ys)
				{
					Vector3 p = root.InverseTransformPoint(w.transform.TransformPoint(new Vector3(x, y, 0f)));
					if (first)
					{
						b = new Bounds(p, Vector3.zero);
						first = false;
					}
					else
					{
						b.Encapsulate(p);
					}
				}
			}
		}
		return b;
	}

	// One frame of a spring towards `to`: the remaining distance shrinks by exp(-strength * deltaTime).
	public static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
	{
		return Vector3.Lerp(from, to, 1f - (float)System.Math.Exp(-strength * deltaTime));
	}
}
