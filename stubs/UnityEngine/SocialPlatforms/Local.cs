// Stand-in for the engine's default on-device social platform (UnityEngine.SocialPlatforms.Local): signs in a local player at once, keeps
// reported achievement progress in achievements.txt under persistentDataPath (the service's account outlives a launch) and leaderboard
// scores in memory; the "UI" calls print what is kept.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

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
		private readonly Dictionary<string, List<long>> scores = new Dictionary<string, List<long>>();

		public ILocalUser localUser
		{
			get { return user; }
		}

		private static string AchievementsPath
		{
			get { return Path.Combine(Application.persistentDataPath, "achievements.txt"); }
		}

		// one line an achievement: id and percent completed
		private static Dictionary<string, Achievement> LoadAchievementsFile()
		{
			Dictionary<string, Achievement> achievements = new Dictionary<string, Achievement>();
			if (File.Exists(AchievementsPath))
				foreach (string[] line in File.ReadAllLines(AchievementsPath).Select(l => l.Split(' ')))
					achievements[line[0]] = new Achievement { id = line[0], percentCompleted = double.Parse(line[1], CultureInfo.InvariantCulture) };
			return achievements;
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Dictionary<string, Achievement> achievements = LoadAchievementsFile();
			Achievement achievement;
			// Any id gets a new entry and the call still reports true, whereas Unity's Local
			// platform rejects an id with no achievement description, answering false. This stub
			// also skips Unity's check that the player has signed in first.
			if (!achievements.TryGetValue(achievementID, out achievement))
			{
				achievement = new Achievement { id = achievementID };
				achievements.Add(achievementID, achievement);
			}
			achievement.percentCompleted = Math.Max(achievement.percentCompleted, progress);
			File.WriteAllLines(AchievementsPath, achievements.Values.Select(a => a.id + " " + a.percentCompleted.ToString(CultureInfo.InvariantCulture)));
			Debug.Log("Social: achievement " + achievementID + " at " + achievement.percentCompleted + "%");
			callback(true);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			// A board is created on its first score. Unity's Local platform instead logs an
			// unknown leaderboard as an error and answers false.
			if (!scores.ContainsKey(board))
				scores.Add(board, new List<long>());
			scores[board].Add(score);
			Debug.Log("Social: score " + score + " on " + board);
			callback(true);
		}

		public void LoadAchievements(Action<IAchievement[]> callback)
		{
			callback(LoadAchievementsFile().Values.ToArray());
		}

		public void ShowAchievementsUI()
		{
			Dictionary<string, Achievement> achievements = LoadAchievementsFile();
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
