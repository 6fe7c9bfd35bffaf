/*
 * Turns each Animator state entry into a CameraMenuStates value: the two idle states map to their
 * menu states and every other state to InTransition. The value goes to OnAnimatorStateEnter on the
 * Animator's GameObject through SendMessage.
 */
using UnityEngine;

public class MainMenuCameraEvents : StateMachineBehaviour 
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) 
    {
	    if ( stateInfo.IsName("CameraTopFloorIdle"))
        {
            animator.gameObject.SendMessage("OnAnimatorStateEnter", CameraMenuStates.SelectFloorIdle);
        }
        else if (stateInfo.IsName("CameraBottomFloorIdle"))
        {
            animator.gameObject.SendMessage("OnAnimatorStateEnter", CameraMenuStates.BuildFloorIdle);
        }
        else
        {
            animator.gameObject.SendMessage("OnAnimatorStateEnter", CameraMenuStates.InTransition);
        }

	}
}
