// Stand-in for the Unity engine's SphereCollider: a sphere of radius around center, scaled by the largest axis.
namespace UnityEngine
{
	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		internal override Bounds WorldShape(out bool sphere, out float radius)
		{
			Vector3 s = transform.lossyScale;
			sphere = true;
			radius = this.radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
			return new Bounds(transform.TransformPoint(center), Vector3.one * radius * 2f);
		}
	}
}
