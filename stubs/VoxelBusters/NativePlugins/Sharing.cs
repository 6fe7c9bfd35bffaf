// Stand-in for the device sharing plugin's share service (VoxelBusters.NativePlugins.Sharing): every service is there; a share prints
// what would be shared and answers CLOSED, as the device does once the share sheet is left.
using System.IO;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
	public class Sharing
	{
		public delegate void SharingCompletion(eShareResult result);

		public bool IsFBShareServiceAvailable()
		{
			return true;
		}

		public bool IsTwitterShareServiceAvailable()
		{
			return true;
		}

		public bool IsWhatsAppServiceAvailable()
		{
			return true;
		}

		public void ShowView(ShareComposer composer, SharingCompletion onCompletion)
		{
			string image = composer.ImagePath == null ? "none" : composer.ImagePath + (File.Exists(composer.ImagePath) ? " (" + new FileInfo(composer.ImagePath).Length + " bytes)" : " (missing)");
			Debug.Log("Share on " + composer.ServiceName + ": text \"" + composer.Text + "\", link " + composer.URL + ", image " + image);
			onCompletion(eShareResult.CLOSED);
		}
	}
}
