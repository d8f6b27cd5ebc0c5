// Stand-in for Unity's Ray and RaycastHit: a half line, and what a physics cast hit.
namespace UnityEngine
{
	public struct Ray
	{
		Vector3 m_Direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			m_Direction = direction.normalized;
		}

		public Vector3 origin { get; set; }
		public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }
	}

	public struct RaycastHit
	{
		public Collider collider { get; set; }
	}
}
