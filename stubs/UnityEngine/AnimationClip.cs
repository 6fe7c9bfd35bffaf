// Stand-in for the Unity engine's AnimationClip: a named clip with a length in seconds and, where the host gives
// one, a straight local position curve of the animated object.
namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length { get; internal set; }
		public bool isLooping { get; internal set; }
		internal bool m_Moves;
		internal Vector3 m_From, m_To;

		// For the host: the clip moves its object from one local position to another over its length.
		public AnimationClip SetPositionCurve(Vector3 from, Vector3 to)
		{
			m_Moves = true;
			m_From = from;
			m_To = to;
			return this;
		}

		internal void Apply(Transform transform, float normalizedTime)
		{
			if (m_Moves) transform.localPosition = m_From + (m_To - m_From) * Mathf.Clamp01(normalizedTime);
		}
	}
}
