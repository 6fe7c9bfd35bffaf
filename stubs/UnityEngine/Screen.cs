// Stand-in for the Unity engine's Screen and SleepTimeout: a 1280x720 landscape screen.
namespace UnityEngine
{
	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		static int s_SleepTimeout = SleepTimeout.SystemSetting;

		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static int sleepTimeout { get { return s_SleepTimeout; } set { s_SleepTimeout = value; } }
	}
}
