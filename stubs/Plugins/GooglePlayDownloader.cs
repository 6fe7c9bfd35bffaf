// Stand-in for the Android expansion-file plugin (GooglePlayDownloader): the expansion folder is under persistentDataPath and the main
// expansion file counts as installed with the game.
using System.IO;
using UnityEngine;

public static class GooglePlayDownloader
{
	public static string GetExpansionFilePath()
	{
		return Path.Combine(Application.persistentDataPath, "obb");
	}

	public static string GetMainOBBPath(string expansionFilePath)
	{
		return Path.Combine(expansionFilePath, "main." + Application.version + ".obb");
	}

	public static void FetchOBB()
	{
		Debug.Log("Expansion file download requested");
	}
}
