// Stand-in for the engine's Game Center platform (UnityEngine.SocialPlatforms.GameCenter.GameCenterPlatform): only the completion banner switch.
namespace UnityEngine.SocialPlatforms.GameCenter
{
	public class GameCenterPlatform
	{
		public static void ShowDefaultAchievementCompletionBanner(bool value)
		{
			Debug.Log("Game Center: achievement completion banner " + (value ? "on" : "off"));
		}
	}
}
