// Stand-in for NGUI's UIDraggableCamera (as this game extends it): a camera that scrolls; whenever its
// position has changed, onUpdatedCameraPosition is called after the frame's updates.
using UnityEngine;

public class UIDraggableCamera : MonoBehaviour
{
	/// <summary>
	/// Only stored here; NGUI's camera keeps the view within bounds.
	/// </summary>
	public bool restrictWithinBounds = true;
	public System.Action onUpdatedCameraPosition;
	Vector3 mLast;

	void LateUpdate()
	{
		Vector3 p = transform.localPosition;
		if (p != mLast)
		{
			mLast = p;
			if (onUpdatedCameraPosition != null)
			{
				onUpdatedCameraPosition();
			}
		}
	}
}
