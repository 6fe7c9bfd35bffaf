/*
 * Builds random alphanumeric strings and a client ID derived from the device identifier.
 */
using UnityEngine;

public class StringHelper
{
	public static string GetRandomString(int length = 8)
	{
		const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

		char[] stringChars = new char[length];

		for (int i = 0; i < stringChars.Length; i++)
		{
			stringChars[i] = chars[Random.Range(0, chars.Length)];
		}

		return new string(stringChars);
	}

	public static string GetCID()
	{
		string cid = SystemInfo.deviceUniqueIdentifier; 

		int maxLength = 50;

		// IDs of 50 or more characters are cut to 50; ones shorter than 3 get a dash and ten
		// random uppercase characters appended.
		if (cid.Length >= maxLength)
		{
			cid = cid.Substring(0, maxLength);
		}
		else if(cid.Length < 3)
		{
			cid = cid + "-" + GetRandomString(10).ToUpper();
		}

		return cid;
	}
}
