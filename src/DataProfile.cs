/*
 * The player's profile, kept in the save: the server user, avatar, selfie glider picture and the
 * parts acquired by GPS and QR code.
 */
using System;

[Serializable]
public class DataProfile
{
	public DataUser DataUser = new DataUser();
	public DataAvatar DataAvatar = new DataAvatar();
	public DataGliderAlphaTexture DataGliderAlphaTexture = new DataGliderAlphaTexture();
	public DataAcquiredParts PartsGPS = new DataAcquiredParts();
	public DataAcquiredParts PartsQRCode = new DataAcquiredParts();
}
