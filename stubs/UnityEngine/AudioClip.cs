// Stand-in for the Unity engine's AudioClip: a named sound with a length (created with AudioClip.Create).
namespace UnityEngine
{
	public class AudioClip : Object
	{
		int m_Samples;
		int m_Frequency;

		public float length { get { return m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip.m_Samples = lengthSamples;
			clip.m_Frequency = frequency;
			return clip;
		}
	}
}
