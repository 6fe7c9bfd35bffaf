// Stand-in for the games service's platform (GooglePlayGames.PlayGamesPlatform): once activated it is Social's platform; signs in a local
// player, keeps achievements in a file (Local), increments and scores in memory.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : Local
	{
		private static PlayGamesPlatform instance;

		private readonly Dictionary<string, int> incrementedSteps = new Dictionary<string, int>();

		public static PlayGamesPlatform Instance
		{
			get
			{
				if (instance == null)
					instance = new PlayGamesPlatform();
				return instance;
			}
		}

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public void ShowLeaderboardUI(string leaderboardId)
		{
			Debug.Log("Social: leaderboard screen");
			PrintLeaderboard(leaderboardId);
		}

		public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
		{
			int total;
			incrementedSteps.TryGetValue(achievementID, out total);
			incrementedSteps[achievementID] = total + steps;
			Debug.Log("Social: achievement " + achievementID + " incremented to " + (total + steps) + " steps");
			callback(true);
		}
	}
}
