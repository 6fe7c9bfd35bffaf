// Stand-in for the Unity engine's StateMachineBehaviour: script attached to an animator state, told when the
// state is entered and left (Awake is called once, when an Animator first uses it).
using System;

namespace UnityEngine
{
	public abstract class StateMachineBehaviour : Object
	{
		[NonSerialized] internal bool m_Awoken;

		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}
}
