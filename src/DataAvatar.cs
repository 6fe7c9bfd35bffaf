/*
 * The player's avatar picture as base64 PNG; Upload sends it to the game server under the
 * player's client id.
 */
using System;
using UnityEngine;

[Serializable]
public class DataAvatar
{
	public string AvatarBase64 = string.Empty;

	public void Upload(MonoBehaviour caller, Action<string> callback)
	{
		DataRemote.Instance().UploadAvatar(ProfilesManager.Profile.DataUser.cid, AvatarBase64, callback);
	}
}
