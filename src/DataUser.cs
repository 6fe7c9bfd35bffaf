/*
 * The player as the game server knows them: client id, name and score. Upload sends them and
 * keeps the id the server answers.
 */
using System;
using UnityEngine;

[Serializable]
public class DataUser
{
	public string cid = string.Empty;
	public string Name = string.Empty;
	public long Score;

	public void Upload(MonoBehaviour caller, Action<string> callback)
	{
		DataRemote.Instance().UploadUser(cid, Name, Score, (string result) => {
			if (result != null)
			{
				cid = result;
			}
			if (callback != null)
			{
				callback(result);
			}
		});
	}
}
