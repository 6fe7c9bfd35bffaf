/// \brief MainMenu Camera controller
using UnityEngine;

/// <summary>
/// Handles the main menu camera's touch input, pinch zoom and state-driven behaviour; taps become
/// collider picks, while drags become glider swipes or platform rotation, depending on the
/// CameraMenuStates value reported by the Animator.
/// </summary>
public class MainMenuCamera : MonoBehaviour 
{
#region MemberData
    public delegate void OnRaycastHitDelegate(Collider hitCollider);
    /// <summary>
    /// Called by AnalyzeRaycast when a touch that never became a drag ends over a collider; while
    /// it is null, such hits are dropped.
    /// </summary>
    public OnRaycastHitDelegate OnRaycastHit;

    // Drag attributes
    private float rotationY = 0f;
	private float initFOV;		// Field of View
	/// <summary>
	/// Pinch-zoom field of view for the build state, kept between 40 and 60 by LateUpdate; it is
	/// re-read from the camera in Awake and whenever BuildFloorIdle is entered.
	/// </summary>
	private float currentFOV = 50f;
	/// <summary>
	/// dragX and dragY accumulate the resolution-scaled swipe distance and dragTime the seconds
	/// spent dragging; OnSceneTapBegin zeroes all three, so each gesture is measured on its own.
	/// </summary>
	private float dragY, dragX, dragTime;
    /// <summary>
    /// Screen aspect ratio (width / height), so a 1920x1080 screen gives about 1.78; OnPinchChanged
    /// multiplies the raw pinch difference by it.
    /// </summary>
    private float diagonalFactor = 1;
    private float currentPinchDiff = 0; // Pinch difference

    // Animation states for the menu only changes when transitions fonishes
    private CameraMenuStates menuState;

    // Camera positions
    private GameObject godSelectionPosition, godSelectionLookAt,
        powersSelectionPosition, powersSelectionLookAt, levelSelectionPosition, levelSelectionLookAt;

	private Camera mainCamera;
    /// <summary>
    /// Scale factors to an 800x600 reference, [0] for x and [1] for y. On a 1600-pixel-wide screen
    /// [0] is 0.5, so a 40-pixel move counts as 20 and the swipe thresholds mean the same on every
    /// resolution.
    /// </summary>
    private float[] screenFactor;
    private Vector3 startPosition, startRotation;
	private Vector2 dragPosition, dtDrag;
    /// <summary>
    /// isFingerDown lasts from tap begin to tap end, isDragging turns on once movement passes the
    /// threshold, and stoppedDragging marks a finished drag for LateUpdate to consume.
    /// </summary>
    private bool isDragging, stoppedDragging, isFingerDown;

    // Godde toolbox
    private float[] godRotations;
    /// <summary>
    /// Index into godRotations, whose three angles are 120 degrees apart; FindClosestGod updates
    /// it, and Awake starts it at 2.
    /// </summary>
    private int currentGodSelected = 0;
    /// <summary>
    /// Assigned only when BuildFloorIdle is entered; the build branch of LateUpdate dereferences
    /// it.
    /// </summary>
    private Transform currentPlatform;

    private MainMenuController mainMenuController;
    private Animator animatorController;

    // Other options
    private bool isPlayPending = false;
#endregion
#region MonoBehaviorMethods
    /// <summary>
    /// Requires a TouchInput and an Animator on the same GameObject, and relies on Camera.main
    /// being present when Awake runs.
    /// </summary>
    private void Awake()
    {
        TouchInput tInput = GetComponent<TouchInput>();
        tInput.OnTapBeginEvent += OnSceneTapBegin;
        tInput.OnTapMovedEvent += OnSceneTapMoved;
        tInput.OnTapEndEvent += OnSceneTapEnd;
        tInput.OnPinchChangedEvent += OnPinchChanged;
        tInput.SetSecondTouchStopsDragging(true);

        mainCamera = Camera.main;
        screenFactor = new float[2];
        screenFactor[0] = 800.0f / Screen.width;
        screenFactor[1] = 600.0f / Screen.height;
        diagonalFactor = (float)Screen.width / (float)Screen.height;
        initFOV = currentFOV = mainCamera.fieldOfView;
        isDragging = stoppedDragging = isFingerDown = false;
        godRotations = new float[3] { 35.0f, 155.0f, 275.0f };
        currentGodSelected = 2;
        animatorController = GetComponent<Animator>();
        isPlayPending = false;
    }

    // Use this for initialization
    void Start()
    {
        // We limit the frame rate for x%
        Application.targetFrameRate = 40;

        // Activate multi touch input
        Input.multiTouchEnabled = true;

        startPosition = mainCamera.transform.localPosition;
        startRotation = mainCamera.transform.localEulerAngles;
    }

    /// <summary>
    /// Starts a new gesture: the anchor moves to the touch point and every accumulator is cleared.
    /// </summary>
    public void OnSceneTapBegin(Vector2 inputPosition)
    {
        dragPosition = inputPosition;
        dtDrag = Vector2.zero;
        dragY = dragX = dragTime = 0.0f;
        stoppedDragging = false;
        isFingerDown = true;
    }

    public void OnSceneTapMoved(Vector2 inputPosition)
    {
        if (!isFingerDown)
        {
            return;
        }
        // Until the drag starts, dragPosition stays at the touch-down point, so this is the total
        // offset from where the finger went down.
        dtDrag = inputPosition - dragPosition;
        // A squared length of 500 is about a 22-pixel radius. dtDrag is zeroed so the movement
        // used to cross the threshold is not applied as a sudden jump.
        if (dtDrag.sqrMagnitude > 500.0f && !isDragging)
        {
            isDragging = true;
            dtDrag = Vector2.zero;
        }

        if (isDragging)
        {
            // Once dragging, the anchor follows the finger, so each later dtDrag is only the
            // movement since the previous move event.
            dragPosition = inputPosition;
        }
    }

    public void OnSceneTapEnd(Vector2 inputPosition)
    {
        // A finished drag only raises stoppedDragging. A touch that never passed the drag
        // threshold counts as a tap and is raycast, and the isFingerDown check ignores an end that
        // has no matching begin.
        if (isDragging)
        {
            isDragging = false;
            stoppedDragging = true;
        }
        else if (isFingerDown)
        {
            AnalyzeRaycast(SceneRaycast(inputPosition));
        }
        isFingerDown = false;
    }

    public void OnPinchChanged(float diff)
    {
        // Stored until LateUpdate reads it in the build state, which consumes it and resets it to
        // zero.
        currentPinchDiff = diff * diagonalFactor;
    }
#endregion
#region MethodsOfLogic
    private void LateUpdate()
    {
        // If we are in any state save the swipe motion to be analized.
        if (isDragging)
        {
            // The swipe is accumulated before the state switch, so the SelectFloorIdle checks see
            // this frame's movement. Horizontal movement gets an extra 0.4 factor: 50 pixels on an
            // 800-wide screen adds 20.
            dragY += dtDrag.y * screenFactor[1];
            dragX += dtDrag.x * screenFactor[0] * 0.4f;
            dragTime += Time.deltaTime;
        }

        switch (menuState)
        {

		case CameraMenuStates.InTransition:
            // Movement made during a camera transition is discarded, so it cannot trigger a swipe
            // or zoom once the new state is reached.
            dragX = dragY = 0;
            currentPinchDiff = 0;
			break;

        case CameraMenuStates.SelectFloorIdle:
            if (stoppedDragging)
            {
                // The thresholds of +20 and -20 pick the swipe direction; dragX is reset so one
                // swipe switches the glider only once.
                if (dragX > 20)
                {
                    dragX = 0;
                    OnTopFloorSwiped(true);
                }
                else if (dragX < -20)
                {
                    dragX = 0;
                    OnTopFloorSwiped(false);
                }
            }
            break;

        case CameraMenuStates.BuildFloorIdle:
            if (isDragging)
            {
                // The platform turns against the finger's x movement with the same scaling as
                // dragX. dtDrag is zeroed so a frame without a new move event does not apply the
                // same delta again.
                rotationY -= dtDrag.x * screenFactor[0] * 0.4f;
                dtDrag = Vector2.zero;
                currentPlatform.transform.localEulerAngles = new Vector3(0, 0, rotationY);
            }

            if (stoppedDragging)
            {
                // After release, a strong upward drag (dragY over 60) while the platform is within
                // 15 degrees of the selected angle only clears dragY; any other release snaps the
                // selection through FindClosestGod.
                if (dragY > 60 && Mathf.Abs(currentPlatform.transform.eulerAngles.y - godRotations[currentGodSelected]) < 15)
                {
                    dragY = 0;
                }
                else
                {
                    FindClosestGod();
                }
                stoppedDragging = false;
            }

            if (Mathf.Abs(currentPinchDiff) > 0.01f)
            {
                // A pinch difference of 10 adds 2 degrees, and the result is clamped so a 59
                // becomes 60.
                currentFOV = Mathf.Clamp(currentFOV + currentPinchDiff * 0.2f, 40, 60);
                currentPinchDiff = 0;
            }
            mainCamera.fieldOfView = currentFOV;

            break;
        }
        // The fractional part of Time.time, always in [0, 1), is pushed to all shaders every frame
        // whatever the state.
        Shader.SetGlobalFloat("globalFractionTime", Time.time - Mathf.Floor(Time.time));
    }
#endregion
#region PublicAccessorMethods
    /// <summary>
    /// MainMenuCanvas calls this to drop button clicks while the camera is InTransition.
    /// </summary>
    public CameraMenuStates GetCurrentState()
    {
        return menuState;
    }
#endregion
#region Callbacks
    private void OnTopFloorSwiped(bool toTheRight)
    {
        mainMenuController.OnTopLevelGliderSwitched(toTheRight);
    }

    public void OnMenuStateChanged(CameraMenuStates newMenuState)
    {
        menuState = newMenuState;
    }

    /// <summary>
    /// A fast flick (under 0.3 s with |dragX| over 15) steps one index with wraparound, so 2 goes
    /// to 0 and 0 goes to 2. Otherwise the index comes from the platform's y angle: 150 gives (150
    /// + 28) / 120 = 1.48, floored to 1, and 340 gives 368 / 120 = 3.07, and 3.07 % 3 is 0.07,
    /// floored to 0.
    /// </summary>
    public void FindClosestGod()
    {
        int closestGod = currentGodSelected;

        if (dragTime < 0.300f && Mathf.Abs(dragX) > 15.0f)
        {
            if (dragX > 0)
            {
                closestGod = (closestGod + 1) % 3;
            }
            else
            {
                closestGod = (closestGod - 1) >= 0 ? (closestGod - 1) : 2;
            }
        }
        else
        {
            float factorX = (currentPlatform.transform.eulerAngles.y + 28) / 120.0f % 3;
            closestGod = Mathf.FloorToInt(factorX);
        }
        currentGodSelected = closestGod;
    }
#endregion

    #region Raycast
    Collider SceneRaycast(Vector2 inputPosition)
    {
        // Casts from the camera through the screen point up to 5000 units and returns the first
        // collider hit, or null when nothing is hit.
        Ray mainCameraRay = mainCamera.ScreenPointToRay(inputPosition);

        RaycastHit hit;
        if (Physics.Raycast(mainCameraRay, out hit, 5000.0f))
        {
            return hit.collider;
        }
        return null;
    }

    void AnalyzeRaycast(Collider hitCollider)
    {
        if (hitCollider != null)
        {
           if ( OnRaycastHit!= null) OnRaycastHit(hitCollider);
        }
    }
    #endregion

    // MainMenuCameraCallbacks
    public void OnSetMainMenuController(MainMenuController controller)
    {
        mainMenuController = controller;
    }

    /// <summary>
    /// These CameraState values drive Animator transitions, and the states they reach report back
    /// through MainMenuCameraEvents and OnAnimatorStateEnter.
    /// </summary>
    public void OnStartGlider()
    {
        //Camera goes to the play idle animation.
        animatorController.SetInteger("CameraState", 3);
    }

    // MainMenuCanvasCallback
    public void OnSelectButtonClicked()
    {
        animatorController.SetInteger("CameraState", 0);
    }

    public void OnPlayFromBuildMenuButtonClicked()
    {
        animatorController.SetInteger("CameraState", 0);
        // Play is deferred until the camera animation reaches SelectFloorIdle, where
        // OnAnimatorStateEnter calls OnPlayPending and clears the flag.
        isPlayPending = true;
    }

    public void OnBuildButtonClicked()
    {
        animatorController.SetInteger("CameraState", 1);
    }

    /// <summary>
    /// Reached through SendMessage from MainMenuCameraEvents each time the Animator enters a state.
    /// On entering the build state it re-fetches the centre platform, resets rotationY to 180 and
    /// syncs currentFOV to the camera.
    /// </summary>
    private void OnAnimatorStateEnter(CameraMenuStates newState)
    {
        menuState = newState;

        switch (menuState)
        {
            case CameraMenuStates.BuildFloorIdle:
                currentPlatform = mainMenuController.GetTrolleysController().GetCurrentCenterPlatform();
                rotationY = 180;
                currentFOV = mainCamera.fieldOfView;
                break;
            case CameraMenuStates.SelectFloorIdle:
                if (isPlayPending)
                {
                    mainMenuController.OnPlayPending();
                    isPlayPending = false;
                }
                break;
        }
    }

} // Class MainMenuCamera
