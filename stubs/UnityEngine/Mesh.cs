// Stand-in for the Unity engine's Mesh: only its local bounds (set by whoever builds the object).
namespace UnityEngine
{
	public class Mesh : Object
	{
		public Bounds bounds;
	}
}
