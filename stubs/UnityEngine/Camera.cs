// Stand-in for Unity's Camera: viewport rect, clip planes and projection (orthographic or perspective) with the
// conversions between screen, viewport and world points that the code calls. Nothing is rendered.
using System;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;

		public Rect pixelRect
		{
			get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
		}

		public float aspect
		{
			get { return pixelRect.width / pixelRect.height; }
		}

		// Half the height of the view at a distance in front of the camera.
		float HalfHeight(float distance)
		{
			return orthographic ? orthographicSize : distance * (float)Math.Tan(fieldOfView * Math.PI / 360.0);
		}

		public Vector3 ViewportToWorldPoint(Vector3 p)
		{
			float h = HalfHeight(p.z);
			return transform.position + transform.rotation * new Vector3((2f * p.x - 1f) * h * aspect, (2f * p.y - 1f) * h, p.z);
		}

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float h = HalfHeight(local.z);
			return h == 0f ? new Vector3(0.5f, 0.5f, local.z) : new Vector3(local.x / (h * aspect) * 0.5f + 0.5f, local.y / h * 0.5f + 0.5f, local.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Rect r = pixelRect;
			return ViewportToWorldPoint(new Vector3((p.x - r.x) / r.width, (p.y - r.y) / r.height, p.z));
		}

		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector3 origin = ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane));
			return new Ray(origin, orthographic ? transform.rotation * Vector3.forward : origin - transform.position);
		}
	}
}
