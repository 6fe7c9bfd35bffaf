// Stand-in for the Unity engine's AnimationState: play state of one clip in a legacy Animation.
namespace UnityEngine
{
	public class AnimationState
	{
		internal AnimationClip m_Clip;

		public bool enabled;
		public float weight;
		public float speed = 1f;
		public float time;

		public float length { get { return m_Clip.length; } }
		public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
	}
}
