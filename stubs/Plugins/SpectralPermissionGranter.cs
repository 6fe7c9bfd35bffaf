// Stand-in for the Android permission plugin (SpectralPermissionGranter): every permission asked for is granted at once.
using System;
using UnityEngine;

public static class SpectralPermissionGranter
{
	public enum EAndroidPermission
	{
		WRITE_EXTERNAL_STORAGE,
		CAMERA
	}

	public static event Action<bool> PermissionRequestCallback;

	public static void GrantPermission(EAndroidPermission permission)
	{
		Debug.Log("Permission " + permission + " granted");
		if (PermissionRequestCallback != null)
			PermissionRequestCallback(true);
	}
}
