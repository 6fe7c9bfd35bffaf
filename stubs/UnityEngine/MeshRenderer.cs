// Stand-in for the Unity engine's MeshRenderer: a Renderer of the object's MeshFilter mesh.
namespace UnityEngine
{
	public class MeshRenderer : Renderer
	{
	}
}
