// Stand-in for the Unity engine's WebCamDevice: a camera of the device.
namespace UnityEngine
{
	public struct WebCamDevice
	{
		internal string m_Name;
		internal bool m_IsFrontFacing;

		public string name { get { return m_Name; } }
		public bool isFrontFacing { get { return m_IsFrontFacing; } }
	}
}
