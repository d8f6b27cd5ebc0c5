// Stand-in for NGUI's SpringPosition: springs its object to a local position, then reports onFinished.
using UnityEngine;

public class SpringPosition : MonoBehaviour
{
	public delegate void OnFinished(SpringPosition spring);

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	void Update()
	{
		Vector3 p = NGUIMath.SpringLerp(transform.localPosition, target, strength, Time.deltaTime);
		// Done within a fixed 0.01 units here; NGUI's threshold scales with the starting distance.
		bool done = (p - target).magnitude < 0.01f;
		transform.localPosition = done ? target : p;
		if (done)
		{
			enabled = false;
			if (onFinished != null)
			{
				onFinished(this);
			}
		}
	}

	public static SpringPosition Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPosition sp = go.GetComponent<SpringPosition>();
		if (sp == null)
		{
			sp = go.AddComponent<SpringPosition>();
		}
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}
}
