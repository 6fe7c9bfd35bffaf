// Stand-in for the Unity engine's BoxCollider: a box of size around center, in the object's space.
namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override Bounds WorldShape(out bool sphere, out float radius)
		{
			sphere = false;
			radius = 0f;
			return WorldBox(center, size);
		}
	}
}
