/*
 * Rotates its object over time from valueFrom to valueTo with linear, ease-in or ease-out timing,
 * after an optional delay, in a coroutine that each action restarts. When a run ends,
 * OnFinishAnimation can play it backwards once (isReverse), back and forth without end
 * (isReverseLoop) or start it over (isLoop); Start clears both reverse flags when isLoop is set.
 * StartReverseAnimation is enabled only by the first finish after StartAnimation.
 */
using UnityEngine;
using System.Collections;

public class TransformRotationAnimator : MonoBehaviour {

	public	TransformAnimatorEase	ease;
	public	Vector3		 					valueFrom;
	public	Vector3		 					valueTo;
	public	float			 				timeInSeconds;
	public	float			 				delay;
	private Vector3		 					tempValueFrom;
	private	Vector3		 					tempValueTo;
	public	bool			 				isReverse = true;
	public	bool			 				isReverseLoop;
	public	bool			 				isLoop;
	public	bool			 				autoStart;
	private	Vector3		 					initValue = Vector3.zero;
	private	bool			 				isReverseMoving;
	private bool							isGoingToComplete;
	private bool							isReverseAllowed;
	private float			 				currentAnimationTime;
	private	Vector3		 					appliedValue;
	private	Coroutine		 				currentCoroutine;
	/// <summary>
	/// Cached in PrepareAnimation; while it is null, ClearValues does nothing.
	/// </summary>
	private	Transform	 					transform;

	void Awake () 
	{
		PrepareAnimation();
	}
	
	public void PrepareAnimation()
	{
		transform = GetComponent<Transform>();
		tempValueFrom = valueFrom;
		tempValueTo = valueTo;
		// ClearValues restores the Euler angles read here.
		initValue = transform.eulerAngles;
	}

	void Start () 
	{
		if (autoStart) 
		{
			StartAnimation();
		}
		
		if (isReverseLoop || isReverse) 
		{
			if (isLoop) 
			{
				isReverseLoop = isReverse = false;
			}
		}
	}

	public void StartAnimation()
	{
		ClearValues();

		if (currentCoroutine != null) 
		{
			StopCoroutine(currentCoroutine);
		}

		isGoingToComplete = true;
		currentCoroutine = StartCoroutine(OnAnimation());
	}

	public void StartReverseAnimation()
	{
		if (isReverseAllowed) 
		{
			isReverseAllowed = false;
			if (currentCoroutine != null) 
			{
				StopCoroutine(currentCoroutine);
			}
			
			// The reverse run keeps the current rotation and waits out the delay again before it
			// plays.
			currentAnimationTime = -delay;
			
			valueFrom = tempValueTo;
			valueTo = tempValueFrom;

			currentCoroutine = StartCoroutine(OnAnimation());
		}
	}
	
	public void StopAnimation()
	{
		if (currentCoroutine != null) 
		{
			StopCoroutine(currentCoroutine);
		}
		
		ClearValues();
		isReverseMoving = false;
	}

	private void ClearValues()
	{
		if (transform == null) 
		{
			return;
		}
		
		currentAnimationTime = -delay;
		valueFrom = tempValueFrom;
		valueTo = tempValueTo;
		isReverseMoving = false;	
		appliedValue = Vector3.zero;
		transform.eulerAngles = initValue;
	}

	IEnumerator OnAnimation()
	{
		// appliedValue holds the rotation applied since ClearValues, so each frame rotates only by
		// the change. A run from ClearValues starts at zero, so its first step includes valueFrom; since Lerp
		// clamps, a finished run leaves valueTo applied, and a reverse run returns to valueFrom.
		while (currentAnimationTime < timeInSeconds) 
		{
			currentAnimationTime += Time.deltaTime;
			if (currentAnimationTime >= 0) 
			{
				Vector3 result = Vector3.zero;
				if (ease == TransformAnimatorEase.LINEAR)
				{
					result = Vector3.Lerp(valueFrom, valueTo, currentAnimationTime / timeInSeconds);
				} 
				else if (ease == TransformAnimatorEase.EASEOUT)
				{
					float anim = currentAnimationTime / timeInSeconds;
					anim = Mathf.Sin(anim * Mathf.PI * 0.5f);
					result = Vector3.Lerp(valueFrom, valueTo, anim);
				}
				else if (ease == TransformAnimatorEase.EASEIN)
				{
					float anim = currentAnimationTime / timeInSeconds;
					anim = 1f - Mathf.Cos(anim * Mathf.PI * 0.5f);
					result = Vector3.Lerp(valueFrom, valueTo, anim);
				}
				transform.Rotate(result - appliedValue);
				appliedValue = result;
			}

			yield return null;
		}

		OnFinishAnimation();
		yield break;
	}
	
	private void OnFinishAnimation()
	{
		// Zeroing the time means reversed runs start at once, without the delay.
		currentAnimationTime = 0;

		if (isGoingToComplete) 
		{
			isGoingToComplete = false;
			isReverseAllowed = true;
		}

		if (isReverse || isReverseLoop) 
		{
			Vector3 tempValue = valueFrom;
			
			valueFrom = valueTo;
			valueTo = tempValue;

			if (isReverseLoop) 
			{
				currentCoroutine = StartCoroutine(OnAnimation());
			}
			else if (!isReverseMoving)
			{
				isReverseMoving = true;
				currentCoroutine = StartCoroutine(OnAnimation());
			}
		}

		else if (isLoop)
		{
			ClearValues();
			currentCoroutine = StartCoroutine(OnAnimation());
		}
	}
}
