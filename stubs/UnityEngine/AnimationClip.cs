// Stand-in for the Unity engine's AnimationClip: a named clip with a length in seconds (no curves).
namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length { get; internal set; }
		public bool isLooping { get; internal set; }
	}
}
