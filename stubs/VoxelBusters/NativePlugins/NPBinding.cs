// Stand-in for the device sharing plugin's entry point (VoxelBusters.NativePlugins.NPBinding): the sharing service.
namespace VoxelBusters.NativePlugins
{
	public static class NPBinding
	{
		private static readonly Sharing sharing = new Sharing();

		public static Sharing Sharing
		{
			get { return sharing; }
		}
	}
}
