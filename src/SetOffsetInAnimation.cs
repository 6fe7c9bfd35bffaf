/*
 * Starts a looping animation part-way through its clip, so that copies of the same swinging object
 * in a level move out of step.
 */
using UnityEngine;

/*
 *  Компонент смещения качающихся объектов в левелдизайне
 */
public class SetOffsetInAnimation : MonoBehaviour
{
    public float offsetNormalized;
    private Animation animationComponent;

    void Awake()
    {
        animationComponent = GetComponent<Animation>();
        // offsetNormalized is a fraction of the clip length; 0.25 on a 2-second clip starts
        // playback at 0.5 seconds.
        animationComponent[animationComponent.clip.name].time = offsetNormalized * animationComponent[animationComponent.clip.name].length;
    }
}
