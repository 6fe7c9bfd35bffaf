// Stand-in for the engine's achievement interface (UnityEngine.SocialPlatforms.IAchievement).
namespace UnityEngine.SocialPlatforms
{
	public interface IAchievement
	{
		string id { get; set; }
		double percentCompleted { get; set; }
	}
}
