/*
 * Gives access to the profile stored in the save. Initialize gives the player a client id derived
 * from the device the first time it runs.
 */
public static class ProfilesManager
{
	public static DataProfile Profile
	{
		get { return SaveGameController.instance.GetDataProfile(); }
	}

	public static void Initialize()
	{
		if (Profile.DataUser.cid.Length == 0)
		{
			Profile.DataUser.cid = StringHelper.GetCID();
		}
	}
}
