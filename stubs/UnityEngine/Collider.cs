// Stand-in for Unity's colliders: Collider (enabled, isTrigger) and BoxCollider (center, size). Nothing collides;
// the state is kept for the code that reads it back.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}
}
