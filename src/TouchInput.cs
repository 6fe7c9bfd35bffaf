/*
 * Turns raw input into tap begin, move, end and pinch callbacks. On Windows the mouse becomes a
 * single TouchProxy; on other platforms each native touch is copied into one. A single touch maps
 * straight to the tap callbacks. Two touches drive both a dragging finger, chosen by
 * firstTouchIndex, and a pinch value, and three or more touches are ignored. Nothing is handled
 * until activation, either at once in Awake or half a second later.
 */
using UnityEngine;
using UnityEngine.EventSystems;



public class TouchInput : MonoBehaviour {

    // fake touch type, that imitates the mouse event over UI check
    // with -1 in the fingerId and ZERO value in the deltaPosition
    public class TouchProxy {
        public Vector2 position;
        public Vector2 deltaPosition;
        public int fingerId;
        public TouchPhase phase;

        public TouchProxy(Vector2 newPosition, int newFingerId, TouchPhase newPhase, Vector2 newDeltaPosition) {
            position = newPosition;
            fingerId = newFingerId;
            phase = newPhase;
            deltaPosition = newDeltaPosition;
        }
    }


	public delegate void OnTapDelegate(Vector2 inputPosition);
	public delegate void OnPinchChangedDelegate(float diff);

	public OnTapDelegate OnTapBeginEvent;
	public OnTapDelegate OnTapMovedEvent;
	public OnTapDelegate OnTapEndEvent;
	public OnPinchChangedDelegate OnPinchChangedEvent;

	bool secondTouchStopsDragging = false;

	private bool wasFirstTouchOnUI;
	/// <summary>
	/// Index of the touch that drives the drag when two are down; it starts at 0 and keeps its
	/// value across frames.
	/// </summary>
	private int firstTouchIndex;

	bool isActivated;

	void Awake()
	{
		isActivated = false;
		if (GetComponent<GameCamera> () != null) 
		{
			isActivated = true;
		}
		else
		{ 
			// Invoke finds the method by name, so renaming OnActivate leaves this component
			// inactive with no error.
			Invoke ("OnActivate", 0.5f);
		}
	}

	void OnActivate()
	{
		isActivated = true;
	}

	public void SetSecondTouchStopsDragging(bool stops) {
		secondTouchStopsDragging = stops;
	}

	private void OnTapBegin(Vector2 inputPosition)
	{
		if (OnTapBeginEvent != null)
			OnTapBeginEvent(inputPosition);
	}

	private void OnTapMoved(Vector2 inputPosition)
	{
		if (OnTapMovedEvent != null)
			OnTapMovedEvent(inputPosition);
	}

	private void OnPinchChanged(float diff)
	{
		if (OnPinchChangedEvent != null)
			OnPinchChangedEvent(diff);
	}

	private void OnTapEnd(Vector2 inputPosition)
	{
		if (OnTapEndEvent != null)
			OnTapEndEvent(inputPosition);
	}

	void Update()
	{
		if( !isActivated )
			return;

		// either use fake TouchInput from mouse events or native touch handling
		TouchProxy[] Touches;
		if ((Application.platform == RuntimePlatform.WindowsEditor) || (Application.platform == RuntimePlatform.WindowsPlayer)) {
			Touches = new TouchProxy[1];
			TouchPhase phase;

			if (Input.GetMouseButtonDown(0))
				phase = TouchPhase.Began;
			else if (Input.GetMouseButtonUp(0))
				phase = TouchPhase.Ended;
			else if (Input.GetMouseButton(0))
				phase = TouchPhase.Moved;
			else
				phase = TouchPhase.Canceled;
			
			Touches[0] = new TouchProxy( new Vector2(Input.mousePosition.x, Input.mousePosition.y), -1, phase, Vector2.zero);

		} else {
			Touches = new TouchProxy[Input.touchCount];
			for (int i = 0; i < Input.touchCount; ++i) {
				Touch input = Input.GetTouch(i);
				Touches[i] = new TouchProxy( input.position, input.fingerId, input.phase, input.deltaPosition);
			}
		}

		if (Touches.Length == 1)
		{
			TouchProxy touch = Touches[0];
			if (touch.phase == TouchPhase.Began)
			{
				// A touch that begins over UI raises no callbacks, neither now nor in its later
				// Moved and Ended phases.
				if (EventSystem.current.IsPointerOverGameObject(touch.fingerId)) {
					wasFirstTouchOnUI = true;
					return;
				}

				wasFirstTouchOnUI = false;
				OnTapBegin(touch.position);
			}
			else if (wasFirstTouchOnUI)
				return;
			else if (touch.phase == TouchPhase.Ended)
				OnTapEnd(touch.position);
			else if (touch.phase == TouchPhase.Stationary || touch.phase == TouchPhase.Moved)
				OnTapMoved(touch.position);

		}
		else if (Touches.Length == 2)
		{
			TouchProxy first = Touches[0];
			TouchProxy second = Touches[1];
			if (EventSystem.current.IsPointerOverGameObject(first.fingerId) && EventSystem.current.IsPointerOverGameObject(second.fingerId))
				return;
			

			if (first.phase == TouchPhase.Began || second.phase == TouchPhase.Began)
			{
				if (secondTouchStopsDragging) {
					// With this option a second finger ends the drag, and the end is reported at a
					// point outside the screen.
					OnTapEnd(new Vector2(-500,-500));
				}
				else {
					// If the first finger started on UI, the drag follows the second finger
					// instead.
					firstTouchIndex = wasFirstTouchOnUI ? 1 : 0;
					OnTapBegin(Touches[firstTouchIndex].position);
				}
			}


			// When one finger lifts and the other is not over UI, the drag restarts on the
			// remaining finger.
			if (first.phase == TouchPhase.Ended && !EventSystem.current.IsPointerOverGameObject(second.fingerId)) {
				firstTouchIndex = 1;
				wasFirstTouchOnUI = false;
				OnTapBegin(Touches[firstTouchIndex].position);
			}

			if (second.phase == TouchPhase.Ended && !EventSystem.current.IsPointerOverGameObject(first.fingerId)) {
				firstTouchIndex = 0;
				wasFirstTouchOnUI = false;
				OnTapBegin(Touches[firstTouchIndex].position);
			}

			if (!secondTouchStopsDragging) {
				if (Touches[firstTouchIndex].phase == TouchPhase.Ended)
					OnTapEnd(Touches[firstTouchIndex].position);
				else if (Touches[firstTouchIndex].phase == TouchPhase.Stationary || Touches[firstTouchIndex].phase == TouchPhase.Moved)
					OnTapMoved(Touches[firstTouchIndex].position);
			}


			// Find the position in the previous frame of each touch.
			Vector2 touchZeroPrevPos = first.position - first.deltaPosition;
			Vector2 touchOnePrevPos = second.position - second.deltaPosition;

			// Find the magnitude of the vector (the distance) between the touches in each frame.
			var prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
			var touchDeltaMag = (first.position - second.position).magnitude;

			// Find the difference in the distances between each frame.
			var deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

			if (Mathf.Abs(deltaMagnitudeDiff) > 0.01f)
				OnPinchChanged (deltaMagnitudeDiff);
		}
	}
}
