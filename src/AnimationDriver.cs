/*
 * Sits on a pickup's animated child: OnStopAnimator freezes its Animator when the pickup is taken,
 * Reset lets it play again when the level restarts.
 */
using UnityEngine;

public class AnimationDriver : MonoBehaviour
{
    public void OnStopAnimator()
    {
        GetComponent<Animator>().enabled = false;
    }

    public void Reset()
    {
        GetComponent<Animator>().enabled = true;
    }
}
