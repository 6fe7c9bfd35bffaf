// Stand-in for the engine's default on-device social platform (UnityEngine.SocialPlatforms.Local): signs in a local player at once and keeps
// reported achievement progress and leaderboard scores in memory; the "UI" calls print what is kept.
using System;
using System.Collections.Generic;

namespace UnityEngine.SocialPlatforms
{
	public class Local : ISocialPlatform
	{
		private class LocalUser : ILocalUser
		{
			public string userName { get; private set; }

			public void Authenticate(Action<bool> callback)
			{
				userName = "Player";
				callback(true);
			}
		}

		private class Achievement : IAchievement
		{
			public string id { get; set; }
			public double percentCompleted { get; set; }
		}

		private readonly LocalUser user = new LocalUser();
		private readonly Dictionary<string, Achievement> achievements = new Dictionary<string, Achievement>();
		private readonly Dictionary<string, List<long>> scores = new Dictionary<string, List<long>>();

		public ILocalUser localUser
		{
			get { return user; }
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Achievement achievement;
			if (!achievements.TryGetValue(achievementID, out achievement))
			{
				achievement = new Achievement { id = achievementID };
				achievements.Add(achievementID, achievement);
			}
			achievement.percentCompleted = Math.Max(achievement.percentCompleted, progress);
			Debug.Log("Social: achievement " + achievementID + " at " + achievement.percentCompleted + "%");
			callback(true);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (!scores.ContainsKey(board))
				scores.Add(board, new List<long>());
			scores[board].Add(score);
			Debug.Log("Social: score " + score + " on " + board);
			callback(true);
		}

		public void LoadAchievements(Action<IAchievement[]> callback)
		{
			callback(new List<Achievement>(achievements.Values).ToArray());
		}

		public void ShowAchievementsUI()
		{
			Debug.Log("Social: achievements screen (" + achievements.Count + " reported)");
			foreach (Achievement achievement in achievements.Values)
				Debug.Log("Social:   " + achievement.id + " " + achievement.percentCompleted + "%");
		}

		public void ShowLeaderboardUI()
		{
			Debug.Log("Social: leaderboards screen (" + scores.Count + " boards)");
			foreach (string board in scores.Keys)
				PrintLeaderboard(board);
		}

		protected void PrintLeaderboard(string board)
		{
			List<long> boardScores;
			scores.TryGetValue(board, out boardScores);
			Debug.Log("Social:   leaderboard " + board + ": " + (boardScores == null ? "no scores" : string.Join(", ", boardScores)));
		}
	}
}
