/*
 * Runs the intro slides. OnStartIntro loads each writer's text and plays "Intro", OnChangeSlide
 * starts the writers one by one in array order, and OnSkipIntro jumps near the end of the clip.
 */
using UnityEngine;

public class IntroPanelController : MonoBehaviour
{
    public TextWriteAnimator[] textWriteAnimators;

    /// <summary>
    /// Starts at -1 so that the first OnChangeSlide starts index 0; calls after the last slide go
    /// past the array.
    /// </summary>
    private int currentSlide = -1;

    public void OnChangeSlide()
    {
        currentSlide++;
        textWriteAnimators[currentSlide].StartAnimation();
    }

    public void OnStartIntro()
    {
        for(int i=0; i < textWriteAnimators.Length; i++)
        {
            textWriteAnimators[i].OnLoadTextFromManager();
        }
        GetComponent<Animator>().Play("Intro");
    }

    public void OnSkipIntro()
    {
        // Cross-fades on layer 0 into "Intro" at 95% of the clip.
        GetComponent<Animator>().CrossFade("Intro", 0.02f,0,0.95f);
    }
}
