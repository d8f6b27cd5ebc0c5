// Stand-in for Unity's Matrix4x4: a 4x4 transform matrix (row r, column c), built by TRS, inverted, applied to points and vectors.
namespace UnityEngine
{
	public struct Matrix4x4
	{
		Cells m;

		[System.Runtime.CompilerServices.InlineArray(16)]
		struct Cells
		{
			float e;
		}

		public float this[int row, int column]
		{
			get { return m[row * 4 + column]; }
			set { m[row * 4 + column] = value; }
		}

		public static Matrix4x4 identity
		{
			get
			{
				Matrix4x4 r = new Matrix4x4();
				for (int i = 0; i < 4; i++)
				{
					r[i, i] = 1f;
				}
				return r;
			}
		}

		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			Matrix4x4 r = identity;
			Vector3[] axes = { q * new Vector3(s.x, 0f, 0f), q * new Vector3(0f, s.y, 0f), q * new Vector3(0f, 0f, s.z), pos };
			for (int c = 0; c < 4; c++)
			{
				r[0, c] = axes[c].x;
				r[1, c] = axes[c].y;
				r[2, c] = axes[c].z;
			}
			return r;
		}

		public Matrix4x4 inverse
		{
			get
			{
				double[,] a = new double[4, 8];
				for (int i = 0; i < 4; i++)
				{
					for (int j = 0; j < 4; j++)
					{
						a[i, j] = this[i, j];
					}
					a[i, i + 4] = 1.0;
				}
				for (int c = 0; c < 4; c++)
				{
					int p = c;
					for (int i = c + 1; i < 4; i++)
					{
						if (System.Math.Abs(a[i, c]) > System.Math.Abs(a[p, c]))
						{
							p = i;
						}
					}
					if (a[p, c] == 0.0)
					{
						return new Matrix4x4();
					}
					for (int j = 0; j < 8; j++)
					{
						(a[c, j], a[p, j]) = (a[p, j], a[c, j]);
					}
					double d = a[c, c];
					for (int j = 0; j < 8; j++)
					{
						a[c, j] /= d;
					}
					for (int i = 0; i < 4; i++)
					{
						double f = a[i, c];
						if (i != c && f != 0.0)
						{
							for (int j = 0; j < 8; j++)
							{
								a[i, j] -= f * a[c, j];
							}
						}
					}
				}
				Matrix4x4 r = new Matrix4x4();
				for (int i = 0; i < 4; i++)
				{
					for (int j = 0; j < 4; j++)
					{
						r[i, j] = (float)a[i, j + 4];
					}
				}
				return r;
			}
		}

		public Vector3 MultiplyPoint3x4(Vector3 p)
		{
			return MultiplyVector(p) + new Vector3(this[0, 3], this[1, 3], this[2, 3]);
		}

		public Vector3 MultiplyVector(Vector3 v)
		{
			return new Vector3(
				this[0, 0] * v.x + this[0, 1] * v.y + this[0, 2] * v.z,
				this[1, 0] * v.x + this[1, 1] * v.y + this[1, 2] * v.z,
				this[2, 0] * v.x + this[2, 1] * v.y + this[2, 2] * v.z);
		}
	}
}
