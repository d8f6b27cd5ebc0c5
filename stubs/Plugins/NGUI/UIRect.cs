// Stand-in for NGUI's UIRect: the common base of widgets and panels (cached transform, alpha).
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public Transform cachedTransform { get { return transform; } }
	public GameObject cachedGameObject { get { return gameObject; } }
	public abstract float alpha { get; set; }
}
