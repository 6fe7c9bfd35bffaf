// Stand-in for the Unity engine's Canvas: the root of a UI tree, with the camera it is shown by.
namespace UnityEngine
{
	public class Canvas : Behaviour
	{
		public Camera worldCamera;
	}
}
