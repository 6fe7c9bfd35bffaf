// Stand-in for the Unity engine's immediate-mode GUI: nothing is drawn.
namespace UnityEngine
{
	public static class GUI
	{
		public static void Label(Rect position, string text) { }
	}
}
