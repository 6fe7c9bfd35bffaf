// Stand-in for the Unity engine's SystemInfo: a fixed device identifier.
namespace UnityEngine
{
	public static class SystemInfo
	{
		public const string unsupportedIdentifier = "n/a";

		public static string deviceUniqueIdentifier { get { return "5d41402abc4b2a76b9719d911017c592"; } }
	}
}
