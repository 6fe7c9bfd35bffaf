// Stand-in for the Unity engine's MeshCollider: the box of its mesh's bounds (sharedMesh, else the MeshFilter's mesh).
namespace UnityEngine
{
	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;

		internal override Bounds WorldShape(out bool sphere, out float radius)
		{
			sphere = false;
			radius = 0f;
			Mesh mesh = sharedMesh;
			if (mesh == null)
			{
				MeshFilter filter = GetComponent<MeshFilter>();
				if (filter != null) mesh = filter.sharedMesh;
			}
			if (mesh == null) return base.WorldShape(out sphere, out radius);
			return WorldBox(mesh.bounds.center, mesh.bounds.size);
		}
	}
}
