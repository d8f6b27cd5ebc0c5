// Stand-in for NGUI's SpringPanel: springs a clipped panel to a local position, moving its clipping window
// back by as much so that the view slides over the content.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
	public Vector3 target = Vector3.zero;
	public float strength = 10f;

	void Update()
	{
		Vector3 before = transform.localPosition;
		Vector3 after = NGUIMath.SpringLerp(before, target, strength, Time.deltaTime);
		if ((after - target).magnitude < 0.01f)
		{
			after = target;
			enabled = false;
		}
		transform.localPosition = after;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
		{
			Vector4 cr = panel.clipRange;
			cr.x -= after.x - before.x;
			cr.y -= after.y - before.y;
			panel.clipRange = cr;
		}
		UIDraggablePanel drag = GetComponent<UIDraggablePanel>();
		if (drag != null)
		{
			drag.UpdateScrollbars(false);
		}
	}

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null)
		{
			sp = go.AddComponent<SpringPanel>();
		}
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}
}
