// Stand-in for the Unity engine's RuntimeAnimatorController: the controller asset an Animator plays.
namespace UnityEngine
{
	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips { get { return Clips(); } }

		internal virtual AnimationClip[] Clips() { return new AnimationClip[0]; }
	}
}
