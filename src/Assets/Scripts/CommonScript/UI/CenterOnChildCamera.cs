using UnityEngine;

// UIDraggableCamera を、closeTargetParent の子の一つが画面の中央 (+centerObjectOffset) に来るまでばねで動かす
public class CenterOnChildCamera : MonoBehaviour
{
	public SpringPosition.OnFinished onFinished;
	public Vector2 centerObjectOffset;
	public GameObject closeTargetParent;
	public float springStrength = 8f;

	public GameObject centeredObject { get; private set; }

	// 今のカメラ位置に一番近い子
	public GameObject closestObject
	{
		get
		{
			GameObject closest = null;
			float min = float.MaxValue;
			Vector3 cam = transform.localPosition;
			// Inactive children are skipped, so this is null when none is active. Distance is
			// measured in the camera parent's space, ignoring z.
			foreach (Transform child in closeTargetParent.transform)
			{
				if (!child.gameObject.activeInHierarchy)
				{
					continue;
				}
				Vector3 cp = transform.parent != null ? transform.parent.InverseTransformPoint(child.position) : child.position;
				// Adding the offset makes this distance match the target MoveCamera would move to.
				Vector3 d = cp - cam + (Vector3)centerObjectOffset;
				d.z = 0f;
				if (d.sqrMagnitude < min)
				{
					min = d.sqrMagnitude;
					closest = child.gameObject;
				}
			}
			return closest;
		}
	}

	public void Recenter()
	{
		GameObject obj = closestObject;
		if (obj != null)
		{
			MoveCamera(obj);
		}
	}

	public void MoveCamera(GameObject obj)
	{
		centeredObject = obj;
		Vector3 p = transform.parent != null ? transform.parent.InverseTransformPoint(obj.transform.position) : obj.transform.position;
		// Keeps the current z so the spring moves only x and y.
		Vector3 target = new Vector3(p.x + centerObjectOffset.x, p.y + centerObjectOffset.y, transform.localPosition.z);
		SpringPosition.Begin(gameObject, target, springStrength).onFinished = onFinished;
	}
}
