// Stand-in for the game server's client (DataRemote): keeps the uploaded players (cid, name, score, avatar) in game_server.json under
// persistentDataPath and answers position, ranking and avatars from it, without a network. Callbacks are answered at once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

public class DataRemote
{
	private class UserRecord
	{
		public string cid;
		public string name;
		public long score;
		public string avatarBase64;
	}

	private static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { IncludeFields = true };

	private static DataRemote instance;

	public static DataRemote Instance()
	{
		if (instance == null)
			instance = new DataRemote();
		return instance;
	}

	private static string FilePath
	{
		get { return Path.Combine(Application.persistentDataPath, "game_server.json"); }
	}

	private static List<UserRecord> LoadUsers()
	{
		if (!File.Exists(FilePath))
			return new List<UserRecord>();
		return JsonSerializer.Deserialize<List<UserRecord>>(File.ReadAllText(FilePath), jsonOptions);
	}

	private static void SaveUsers(List<UserRecord> users)
	{
		File.WriteAllText(FilePath, JsonSerializer.Serialize(users, jsonOptions));
	}

	private static List<UserRecord> Ranking(List<UserRecord> users)
	{
		return users.OrderByDescending(user => user.score).ToList();
	}

	// answers the player's cid; an empty cid registers a new player
	public void UploadUser(string cid, string name, long score, Action<string> callback)
	{
		List<UserRecord> users = LoadUsers();
		UserRecord user = users.Find(u => u.cid == cid);
		if (user == null)
		{
			user = new UserRecord { cid = string.IsNullOrEmpty(cid) ? Guid.NewGuid().ToString("N") : cid };
			users.Add(user);
		}
		user.name = name;
		user.score = score;
		SaveUsers(users);
		Debug.Log("Game server: player " + user.cid + " \"" + name + "\" score " + score);
		if (callback != null)
			callback(user.cid);
	}

	// answers "1", or null for a player the server does not know
	public void UploadAvatar(string cid, string avatarBase64, Action<string> callback)
	{
		List<UserRecord> users = LoadUsers();
		UserRecord user = users.Find(u => u.cid == cid);
		if (user == null)
		{
			if (callback != null)
				callback(null);
			return;
		}
		user.avatarBase64 = avatarBase64;
		SaveUsers(users);
		Debug.Log("Game server: avatar of " + cid + " (" + avatarBase64.Length + " chars)");
		if (callback != null)
			callback("1");
	}

	// answers the player's place in the ranking (1 = best score), or null for a player the server does not know
	public void DownloadUserPosition(string cid, Action<string> callback)
	{
		int index = Ranking(LoadUsers()).FindIndex(u => u.cid == cid);
		callback(index < 0 ? null : (index + 1).ToString());
	}

	// answers a JSON array [{"cid":..,"name":..,"score":".."}] of the places from..from+limit-1
	public void DownloadLeaderboard(int from, int limit, Action<string> callback)
	{
		var rows = Ranking(LoadUsers()).Skip(from - 1).Take(limit)
			.Select(u => new { cid = u.cid, name = u.name, score = u.score.ToString() });
		callback(JsonSerializer.Serialize(rows));
	}

	// answers "1" with the avatar, or "0" and no texture when the player has none
	public void DownloadAvatar(string cid, Action<string, Texture2D> callback)
	{
		UserRecord user = LoadUsers().Find(u => u.cid == cid);
		if (user == null || string.IsNullOrEmpty(user.avatarBase64))
		{
			callback("0", null);
			return;
		}
		Texture2D texture = new Texture2D(2, 2);
		texture.LoadImage(Convert.FromBase64String(user.avatarBase64));
		callback("1", texture);
	}
}
