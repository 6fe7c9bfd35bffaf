// Stand-in for the camera capture component (ScreenshotService): at the end of the frame hands back a texture of the asked size,
// filled with one plain colour (transparent for the alpha kinds), as nothing is rendered here.
using System;
using System.Collections;
using UnityEngine;

public class ScreenshotService : MonoBehaviour
{
	public enum ScreenshotType
	{
		FULL_SCREENSHOT_RENDER_WITH_TRANSPARENCY,
		AVATAR_WITH_ALPHA
	}

	public void StartTakeTexture2D(Action<Texture2D> callback, ScreenshotType type, int size = 512)
	{
		if (type == ScreenshotType.AVATAR_WITH_ALPHA)
			StartCoroutine(Capture(callback, size, size, Color.clear));
		else
			StartCoroutine(Capture(callback, Screen.width, Screen.height, Color.clear));
	}

	public void StartTakeFullscreen(Action<Texture2D> callback)
	{
		StartCoroutine(Capture(callback, Screen.width, Screen.height, Color.gray));
	}

	private IEnumerator Capture(Action<Texture2D> callback, int width, int height, Color color)
	{
		yield return new WaitForEndOfFrame();

		Texture2D texture = new Texture2D(width, height);
		Color[] pixels = new Color[width * height];
		for (int i = 0; i < pixels.Length; i++)
			pixels[i] = color;
		texture.SetPixels(pixels);
		texture.Apply();
		callback(texture);
	}
}
