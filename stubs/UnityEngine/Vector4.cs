// Stand-in for Unity's Vector4: a four-component value (NGUI keeps clip ranges in it).
using System;

namespace UnityEngine
{
	public struct Vector4
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Vector4(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Vector4 zero { get { return new Vector4(0f, 0f, 0f, 0f); } }

		public static bool operator ==(Vector4 a, Vector4 b)
		{
			float x = a.x - b.x, y = a.y - b.y, z = a.z - b.z, w = a.w - b.w;
			return x * x + y * y + z * z + w * w < 9.99999944E-11f;
		}
		public static bool operator !=(Vector4 a, Vector4 b) { return !(a == b); }

		public override bool Equals(object other)
		{
			return other is Vector4 v && x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z) && w.Equals(v.w);
		}

		/// <summary>
		/// HashCode.Combine is seeded per process, so unlike Unity's this hash changes between
		/// runs.
		/// </summary>
		public override int GetHashCode()
		{
			return HashCode.Combine(x, y, z, w);
		}

		public override string ToString()
		{
			return string.Format("({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
		}
	}
}
