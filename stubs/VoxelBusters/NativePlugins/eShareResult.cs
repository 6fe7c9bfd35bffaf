// Stand-in for the device sharing plugin's share outcome (VoxelBusters.NativePlugins.eShareResult): the share sheet was closed.
namespace VoxelBusters.NativePlugins
{
	public enum eShareResult
	{
		CLOSED
	}
}
