/*
 * Tells the scene's LoadingObject that the intro has finished whenever this animator state exits;
 * the loader is looked up once in Awake.
 */
using UnityEngine;

public class IntroCanvasBehaviourController : StateMachineBehaviour
{
    private LoadingObject loadingController;
    void Awake()
    {
        loadingController = GameObject.FindObjectOfType<LoadingObject>();
    }
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        loadingController.OnIntroFinished();
    }
}
