/*
 * Fades a CanvasGroup's alpha linearly from valueFrom to valueTo after an optional delay, and adds
 * the CanvasGroup when the object has none. Runs, reverses and loops follow the same flags and
 * call order as the rotation animator. The first finish after StartAnimation can also send a named
 * message to a chosen object, and PrepareAnimation returns the component so setup calls can be
 * chained.
 */
using UnityEngine;
using System.Collections;

public class UIAlphaAnimator : MonoBehaviour {

	public	float		 		valueFrom;
	public	float		 		valueTo;
	public	float		 		timeInSeconds;
	public	float		 		delay;
	private float		 		tempValueFrom;
	private	float		 		tempValueTo;
	public	bool		 		isReverse = true;
	public	bool		 		isReverseLoop;
	public	bool		 		isLoop;
	public	bool		 		autoStart;
	public	bool		 		drawBefore = true;
	private	float		 		initValue;
	private	bool		 		isReverseMoving;
	private bool				isGoingToComplete;
	private bool				isReverseAllowed;
	private string 				messageComplete;
	private GameObject			messageCompleteReciever;
	
	private float		 		currentAnimationTime;
	private	Coroutine	 		currentCoroutine;
	private	CanvasGroup			canvasGroup;

	void Awake () 
	{
		PrepareAnimation();
	}
	
	public UIAlphaAnimator PrepareAnimation()
	{
		canvasGroup = gameObject.GetComponent<CanvasGroup>();
		if (canvasGroup == null) 
		{
			canvasGroup = gameObject.AddComponent<CanvasGroup>();
		}
	
		tempValueFrom = valueFrom;
		tempValueTo = valueTo;
		// initValue is read before drawBefore writes valueFrom. ClearValues, and so
		// StartAnimation, therefore restores the alpha the group had beforehand, and that alpha is
		// what shows during the delay.
		initValue = canvasGroup.alpha;

		if (drawBefore)
		{
			canvasGroup.alpha = valueFrom;
		}

		return this;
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
			
			// Once the delay has passed, the reverse run fades from the stored valueTo back to the
			// stored valueFrom.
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
		if (canvasGroup == null) 
		{
			return;
		}
		
		currentAnimationTime = -delay;
		valueFrom = tempValueFrom;
		valueTo = tempValueTo;
		isReverseMoving = false;	
		canvasGroup.alpha = initValue;
	}

	IEnumerator OnAnimation()
	{
		while (currentAnimationTime < timeInSeconds) 
		{
			currentAnimationTime += Time.deltaTime;
			if (currentAnimationTime >= 0) 
			{
				// Fading from 0 to 1 over 0.5 s with a 0.2 s delay, alpha stays put for 0.2 s and
				// reads 0.5 at 0.45 s.
				float result = Mathf.Lerp(valueFrom, valueTo, currentAnimationTime / timeInSeconds);
				canvasGroup.alpha = result;
			}

			yield return null;
		}

		// Leaves alpha at valueTo even when the loop body never ran, for example with a
		// timeInSeconds of zero and no delay.
		canvasGroup.alpha = valueTo;

		StopCoroutine(currentCoroutine);
		OnFinishAnimation();
		yield break;
	}
	
	private void OnFinishAnimation()
	{
		currentAnimationTime = 0;

		if (isGoingToComplete) 
		{
			isGoingToComplete = false;
			isReverseAllowed = true;

			// With DontRequireReceiver, no error is raised if the receiver has no such method. The
			// message fires only on the first finish after StartAnimation, not on reverse legs.
			if (messageCompleteReciever != null && messageComplete != null)
			{
				messageCompleteReciever.SendMessage(messageComplete, SendMessageOptions.DontRequireReceiver);
			}
		}

		if (isReverse || isReverseLoop) 
		{
			float tempValue = valueFrom;
			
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

	/// <summary>
	/// Both values must be set before the run finishes for the message to be sent.
	/// </summary>
	public void SetMessageComplete(GameObject messageReciever, string message)
	{
		messageCompleteReciever = messageReciever;
		messageComplete = message;
	}
}
