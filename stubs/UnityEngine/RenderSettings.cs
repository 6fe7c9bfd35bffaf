// Stand-in for the Unity engine's RenderSettings: the scene's fog values (kept, nothing drawn).
namespace UnityEngine
{
	public static class RenderSettings
	{
		public static Color fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
		public static float fogStartDistance = 0f;
		public static float fogEndDistance = 300f;
	}
}
