// Stand-in for Unity's Rect: a position and size with min/max edges, as Unity's value type.
using System;

namespace UnityEngine
{
	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public float xMin
		{
			get { return x; }
			set { width += x - value; x = value; }
		}

		public float yMin
		{
			get { return y; }
			set { height += y - value; y = value; }
		}

		public float xMax
		{
			get { return x + width; }
			set { width = value - x; }
		}

		public float yMax
		{
			get { return y + height; }
			set { height = value - y; }
		}

		public static bool operator ==(Rect a, Rect b) { return a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height; }
		public static bool operator !=(Rect a, Rect b) { return !(a == b); }

		public override bool Equals(object other)
		{
			// Because this goes through ==, a NaN field makes a rect unequal to itself; Unity's
			// Equals uses float.Equals, where NaN equals NaN.
			return other is Rect r && this == r;
		}

		public override int GetHashCode()
		{
			return HashCode.Combine(x, y, width, height);
		}

		public override string ToString()
		{
			return string.Format("(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
		}
	}
}
