/*
 * Converts pictures for the profile and the game server: a texture to its PNG bytes as base64
 * text and back, and a texture to a sprite covering all of it.
 */
using System;
using UnityEngine;

public static class ImageHelper
{
	public static string Texture2DToBase64(Texture2D texture)
	{
		return Convert.ToBase64String(texture.EncodeToPNG());
	}

	public static Texture2D Base64ToTexture2D(string base64)
	{
		Texture2D texture = new Texture2D(2, 2);
		texture.LoadImage(Convert.FromBase64String(base64));
		return texture;
	}

	public static Sprite Texture2DToSprite(Texture2D texture)
	{
		return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
	}
}
