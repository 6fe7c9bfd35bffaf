// Stand-in for the Unity engine's Application: paths set by the host, an Android device in English,
// OpenURL printed to standard output.
using System;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11
	}

	public enum SystemLanguage
	{
		Chinese = 6,
		English = 10,
		French = 14,
		German = 15,
		Japanese = 22,
		Russian = 30,
		Spanish = 34,
		ChineseSimplified = 40,
		ChineseTraditional = 41
	}

	public enum NetworkReachability
	{
		NotReachable = 0
	}

	public enum UserAuthorization
	{
		WebCam = 1
	}

	public static class Application
	{
		internal static string s_PersistentDataPath = "";
		internal static string s_StreamingAssetsPath = "";
		static int s_TargetFrameRate = -1;

		public static string persistentDataPath { get { return s_PersistentDataPath; } }
		public static string streamingAssetsPath { get { return s_StreamingAssetsPath; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static string version { get { return "1.0"; } }
		public static int targetFrameRate { get { return s_TargetFrameRate; } set { s_TargetFrameRate = value; } }

		public static void OpenURL(string url)
		{
			Console.Out.WriteLine("OpenURL: " + url);
		}

		/// <summary>
		/// Completes at once with no prompt and, with HasUserAuthorization always true, counts as
		/// granted, unlike Unity, which asks the user first.
		/// </summary>
		public static AsyncOperation RequestUserAuthorization(UserAuthorization mode)
		{
			AsyncOperation op = new AsyncOperation();
			op.m_IsDone = true;
			op.m_Progress = 1f;
			return op;
		}

		public static bool HasUserAuthorization(UserAuthorization mode) { return true; }
	}
}
