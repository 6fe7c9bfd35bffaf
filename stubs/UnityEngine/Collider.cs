// Stand-in for the Unity engine's Collider: a world box (or sphere) the physics step and raycasts test against.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

		public Bounds bounds
		{
			get
			{
				bool sphere;
				float radius;
				return WorldShape(out sphere, out radius);
			}
		}

		// World axis-aligned box; a sphere collider also answers its world radius (the box centre is its centre).
		internal virtual Bounds WorldShape(out bool sphere, out float radius)
		{
			sphere = false;
			radius = 0f;
			return new Bounds(transform.position, Vector3.zero);
		}

		internal Bounds WorldBox(Vector3 localCenter, Vector3 localSize)
		{
			Transform t = transform;
			Quaternion r = t.rotation;
			Vector3 half = Vector3.Scale(localSize, t.lossyScale) * 0.5f;
			Vector3 ax = Abs(r * new Vector3(half.x, 0f, 0f));
			Vector3 ay = Abs(r * new Vector3(0f, half.y, 0f));
			Vector3 az = Abs(r * new Vector3(0f, 0f, half.z));
			return new Bounds(t.TransformPoint(localCenter), (ax + ay + az) * 2f);
		}

		static Vector3 Abs(Vector3 v) { return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z)); }
	}
}
