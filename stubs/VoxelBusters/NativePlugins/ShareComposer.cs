// Stand-in for the device sharing plugin's share composers (VoxelBusters.NativePlugins): what is to be shared (text, link, image file)
// and on which service.
namespace VoxelBusters.NativePlugins
{
	public abstract class ShareComposer
	{
		public string Text;
		public string URL;
		public string ImagePath;

		public abstract string ServiceName { get; }

		public void AttachImageAtPath(string path)
		{
			ImagePath = path;
		}
	}

	public class FBShareComposer : ShareComposer
	{
		public override string ServiceName
		{
			get { return "Facebook"; }
		}
	}

	public class TwitterShareComposer : ShareComposer
	{
		public override string ServiceName
		{
			get { return "Twitter"; }
		}
	}

	public class WhatsAppShareComposer : ShareComposer
	{
		public override string ServiceName
		{
			get { return "WhatsApp"; }
		}
	}
}
