// Stand-in for the Unity engine's WebCamTexture: the device's cameras (a back and a front one); a started
// camera reports the size asked for, a stopped one Unity's 16 x 16.
namespace UnityEngine
{
	public class WebCamTexture : Texture
	{
		const int idleSize = 16;

		int m_RequestedWidth;
		int m_RequestedHeight;
		bool m_Playing;
		bool m_Started;

		public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight)
		{
			m_RequestedWidth = requestedWidth;
			m_RequestedHeight = requestedHeight;
		}

		public static WebCamDevice[] devices
		{
			get
			{
				return new WebCamDevice[]
				{
					new WebCamDevice { m_Name = "Camera 0", m_IsFrontFacing = false },
					new WebCamDevice { m_Name = "Camera 1", m_IsFrontFacing = true }
				};
			}
		}

		public bool isPlaying { get { return m_Playing; } }
		public override int width { get { return m_Started ? m_RequestedWidth : idleSize; } }
		public override int height { get { return m_Started ? m_RequestedHeight : idleSize; } }

		public void Play()
		{
			m_Playing = true;
			m_Started = true;
		}

		public void Stop() { m_Playing = false; }
	}
}
