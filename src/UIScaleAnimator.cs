/*
 * Scales its object from valueFrom to valueTo with linear, ease-in or ease-out timing after an
 * optional delay. Runs, reverses and loops follow the same flags and call order as the rotation
 * and alpha animators. The first finish after StartAnimation can send a named message, with the
 * animated GameObject as its argument, to a chosen object.
 */
using UnityEngine;
using System.Collections;

public class UIScaleAnimator : MonoBehaviour {

	public	UIAnimatorEase			ease;
	public	Vector3		 			valueFrom;
	public	Vector3		 			valueTo;
	public	float		 			timeInSeconds;
	public	float		 			delay;
	/// <summary>
	/// Copies of the inspector endpoints. OnFinishAnimation swaps valueFrom and valueTo, so
	/// ClearValues and StartReverseAnimation rebuild both from these copies.
	/// </summary>
	private Vector3		 			tempValueFrom;
	private	Vector3		 			tempValueTo;
	public	bool		 			isReverse = true;
	public	bool		 			isReverseLoop;
	public	bool		 			isLoop;
	public	bool		 			autoStart;
	private	Vector3		 			initValue = Vector3.one;
	private	bool		 			isReverseMoving;
	/// <summary>
	/// Set by StartAnimation and cleared on the first finish, so the complete message goes out once
	/// per StartAnimation. Reverse runs never set it.
	/// </summary>
	private bool					isGoingToComplete;
	/// <summary>
	/// Granted by a completed forward run and used up by StartReverseAnimation, so each forward run
	/// allows exactly one reverse.
	/// </summary>
	private bool					isReverseAllowed;
	private string 					messageComplete;
	private GameObject				messageCompleteReciever;

	private float		 			currentAnimationTime;
	private	Coroutine	 			currentCoroutine;
	/// <summary>
	/// Hides Component.transform and stays null until PrepareAnimation runs, which is why
	/// ClearValues returns early.
	/// </summary>
	private	Transform	 			transform;

	void Awake () 
	{
		PrepareAnimation();
	}
	
	/// <summary>
	/// Call this again after changing valueFrom or valueTo at runtime. Without it the stored copies
	/// stay stale and later runs go back to the old endpoints.
	/// </summary>
	public void PrepareAnimation()
	{
		transform = GetComponent<Transform>();
		tempValueFrom = valueFrom;
		tempValueTo = valueTo;
		// ClearValues restores the scale read here.
		initValue = transform.localScale;
	}

	void Start () 
	{
		if (autoStart) 
		{
			StartAnimation();
		}
		
		// When isLoop is set, both reverse flags are cleared so the finish takes the isLoop
		// branch. This works after StartAnimation because the flags are read only at the finish.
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
			
			// The reverse also waits out the delay. It leaves the current scale as it is, because
			// ClearValues is not called here.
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
		transform.localScale = initValue;
	}

	IEnumerator OnAnimation()
	{
		// Time starts at -delay, so the scale holds still until it reaches 0. For example, delay
		// 0.5 and timeInSeconds 1 give a wait of 0.5 s and then 1 s of motion. With EASEOUT, the
		// halfway point gives sin(π/4) ≈ 0.707.
		while (currentAnimationTime < timeInSeconds) 
		{
			currentAnimationTime += Time.deltaTime;
			if (currentAnimationTime >= 0) 
			{
				float anim = currentAnimationTime / timeInSeconds;
				if (ease == UIAnimatorEase.EASEOUT)
				{
					anim = Mathf.Sin(anim * Mathf.PI * 0.5f);
				}
				else if (ease == UIAnimatorEase.EASEIN)
				{
					anim = 1f - Mathf.Cos(anim * Mathf.PI * 0.5f);
				}
				transform.localScale = Vector3.Lerp(valueFrom, valueTo, anim);
			}

			yield return null;
		}

		// This sets the end exactly, even when the loop body never ran (delay 0 and timeInSeconds
		// 0).
		transform.localScale = valueTo;

		OnFinishAnimation();
		yield break;
	}
	
	private void OnFinishAnimation()
	{
		// The time is reset to 0, not -delay, so ping-pong legs start without the delay.
		currentAnimationTime = 0;

		if (isGoingToComplete) 
		{
			isGoingToComplete = false;
			isReverseAllowed = true;

			if (messageCompleteReciever != null && messageComplete != null)
			{
				messageCompleteReciever.SendMessage(messageComplete, gameObject, SendMessageOptions.DontRequireReceiver);
			}
		}

		// With isReverse only, one return leg plays: for example scale 1→2, then 2→1, and
		// isReverseMoving stops it there. With isReverseLoop the legs alternate without end.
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
			// Each loop snaps back to the initial scale and waits out the delay again.
			ClearValues();
			currentCoroutine = StartCoroutine(OnAnimation());
		}
	}

	/// <summary>
	/// The message is sent only when both the receiver and the message are non-null. A receiver
	/// without that method raises no error.
	/// </summary>
	public void SetCompleteEvent(GameObject messageReciever, string message)
	{
		messageCompleteReciever = messageReciever;
		messageComplete = message;
	}
}
