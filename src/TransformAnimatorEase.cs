/// <summary>
/// Easing choices for transform animators: linear, ease-in or ease-out timing.
/// </summary>
public enum TransformAnimatorEase
{
	LINEAR,
	EASEIN,
	EASEOUT
}
