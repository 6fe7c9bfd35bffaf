/// <summary>
/// Easing for UI animators; UIScaleAnimator uses a sine curve for EASEOUT and one minus cosine for
/// EASEIN.
/// </summary>
public enum UIAnimatorEase
{
	LINEAR,
	EASEIN,
	EASEOUT
}
