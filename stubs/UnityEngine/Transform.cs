// Stand-in for Unity's Transform: the hierarchy (parent, children, Find by path) and the local position, rotation and
// scale; world values are composed from the parents (position = parent position + parent rotation * (parent scale * local)).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();

		internal Transform()
		{
		}

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Vector3 position
		{
			get { return parentT == null ? localPosition : parentT.TransformPoint(localPosition); }
			set { localPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
			set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}

		public Vector3 lossyScale
		{
			get { return parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale); }
		}

		public Matrix4x4 localToWorldMatrix
		{
			get { return Matrix4x4.TRS(position, rotation, lossyScale); }
		}

		public Matrix4x4 worldToLocalMatrix
		{
			get { return localToWorldMatrix.inverse; }
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			return position + rotation * Vector3.Scale(lossyScale, p);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			return Divide(Quaternion.Inverse(rotation) * (p - position), lossyScale);
		}

		static Vector3 Divide(Vector3 v, Vector3 s)
		{
			return new Vector3(s.x != 0f ? v.x / s.x : v.x, s.y != 0f ? v.y / s.y : v.y, s.z != 0f ? v.z / s.z : v.z);
		}

		public Transform parent
		{
			get { return parentT; }
			set { SetParent(value, true); }
		}

		// Moves this under another parent; the world position, rotation and scale stay when asked (as `parent =` does),
		// otherwise the local values do. Objects that become active or inactive in the hierarchy are woken or put to sleep.
		public void SetParent(Transform p, bool worldPositionStays = true)
		{
			if (p == parentT || p != null && p.IsChildOf(this))
			{
				return;
			}
			bool before = gameObject.activeInHierarchy;
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			parentT?.children.Remove(this);
			parentT = p;
			p?.children.Add(this);
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				localScale = p == null ? ws : Divide(ws, p.lossyScale);
			}
			if (before != gameObject.activeInHierarchy)
			{
				if (before)
				{
					World.Deactivate(gameObject);
				}
				else
				{
					World.Activate(gameObject);
				}
			}
		}

		public Transform root
		{
			get { return parentT == null ? this : parentT.root; }
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public bool IsChildOf(Transform p)
		{
			for (Transform t = this; t != null; t = t.parentT)
			{
				if (t == p)
				{
					return true;
				}
			}
			return false;
		}

		// A child by name, or by a path of names separated by '/'; inactive children count; null when missing.
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				if (part.Length > 0)
				{
					Transform parent = t;
					t = t.children.Find(c => c.name == part && !c.destroyed);
					if (t == null && parent.gameObject.asset)
					{
						t = Placeholder.Child(parent, part).transform;
					}
					if (t == null)
					{
						return null;
					}
				}
			}
			return t;
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}
	}
}
