// Stand-in for the Unity engine's TrailRenderer: keeps its colour gradient; draws nothing.
namespace UnityEngine
{
	public class TrailRenderer : Renderer
	{
		public Gradient colorGradient = new Gradient();
	}
}
