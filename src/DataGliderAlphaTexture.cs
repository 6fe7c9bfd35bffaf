/*
 * A serializable holder for a glider picture as base64 text, kept in the profile.
 */
using System;

[Serializable]
public class DataGliderAlphaTexture
{
	public string GliderAlphaTextureBase64 = string.Empty;
}
