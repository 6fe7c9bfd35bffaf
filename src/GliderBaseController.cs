/*
 * Flies a glider built from a cockpit and slot parts along a chain of Bezier paths, mixing path
 * following with rigidbody physics, touch or tilt steering, boosters, pickups, damage and
 * crashing. OnSpawn must run before the per-frame methods: it spawns the particle pool and trail,
 * builds or collects the parts, sums their factors, resets state, sets the path, subscribes to the
 * camera's touch input and fetches the rigidbody. Update advances or re-anchors the shared path
 * point and turns input into tipping angles and steering offsets. FixedUpdate turns those into
 * lift, drag, thrust and rotation on the rigidbody. Crashes, reached points and destinations are
 * reported through events.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Torroto;

/// <summary>
/// Gliders base controller
/// </summary>
public class GliderBaseController : BaseMonoBehaviour
{
    /// <summary>
    /// Raised with onlySendAchievements set to true as soon as the glider is destroyed, and again
    /// with false two seconds later.
    /// </summary>
    public delegate void OnGliderCrashedEventDelegate(GliderBaseController baseController, bool onlySendAchievements);
    public event OnGliderCrashedEventDelegate OnGliderCrashed;

    /// <summary>
    /// Shared signature for the castle and start-point destination events; only OnReachedCastle is
    /// raised in this class, from ReachedDestination.
    /// </summary>
    public delegate void OnReachedDestinationEventDelegate(GliderBaseController baseController);
    public event OnReachedDestinationEventDelegate OnReachedCastle;
    public event OnReachedDestinationEventDelegate OnReachedStartPointWithMaiden;

    //EVENTS
    public delegate void OnReachedPointDelegate(GliderBaseController controller, BezierPath point);
    /// <summary>
    /// A plain delegate field rather than an event, so outside code can both assign and invoke it;
    /// raised from ReachedPoint with the newly entered path, or null at the end of the chain.
    /// </summary>
    public OnReachedPointDelegate OnReachedPoint;

    /// <summary>
    /// Receives the coin value rounded to an int, the same amount added to coinCounter.
    /// </summary>
    public delegate void OnCollectGoldEventDelegate(int value);
    public event OnCollectGoldEventDelegate OnCollectGold;

    /// <summary>
    /// Raised after a health pickup has been added to the hull and to every part.
    /// </summary>
    public delegate void OnCollectHealthEventDelegate();
    public event OnCollectHealthEventDelegate OnCollectHealth;

    /// <summary>
    /// Raised once for each installed booster of the matching type that took fuel, so two such
    /// boosters give two calls.
    /// </summary>
    public delegate void OnCollectFuelEventDelegate(BoostType boost);
    public event OnCollectFuelEventDelegate OnCollectFuel;

    //PUBLIC
    public float Speed = 1.0f;
    /// <summary>
    /// Scales the rigidbody's slerp toward the path rotation in FixedUpdate, together with
    /// steeringFactor and the frame time.
    /// </summary>
    public float RotationSpeed = 9f;

    /// <summary>
    /// When false, HealthPercent reports -1; ShowHealthBar sets it and HideHealthBar clears it
    /// after three seconds.
    /// </summary>
    [HideInInspector]
    public bool bShowHealthBar;
    /// <summary>
    /// Replaced with the cockpit's maxHealth by OnRefreshGliderProperties, or by SetHealth;
    /// DefaultProperties copies it into health.
    /// </summary>
    private float healthMax = 100;
    /// <summary>
    /// Fraction of health left, or -1 while the bar is hidden. Example: health 50 and healthMax 100
    /// give 0.5.
    /// </summary>
    public float HealthPercent
    {
        get { return bShowHealthBar ? health / healthMax : -1; }
    }

    //PROTECTED
    protected BezierPath bezierPath; //Current bezierpath
    /// <summary>
    /// Set by OnTriggerEnter when a different path volume is entered; ReachedPoint clears it once a
    /// non-null path is reached.
    /// </summary>
    protected BezierPath bezierPathTriggered; //Bezierpath from triggred area
    /// <summary>
    /// Shared by Update and FixedUpdate: Update moves and re-anchors it, FixedUpdate steers the
    /// rigidbody toward its rotation.
    /// </summary>
    protected BezierPath.BezierPathPoint pathPoint = new BezierPath.BezierPathPoint(); //Current path point data

    /// <summary>
    /// Once true, FixedUpdate stops applying forces, collisions only play sounds and TakeDamage
    /// does nothing until Reset.
    /// </summary>
    [HideInInspector]
    public bool isDestroyed; //Is destroyed?
    /// <summary>
    /// While true, Update no longer reacts when the evaluated path changes, so no point or
    /// spline-end callbacks fire.
    /// </summary>
    protected bool isEndMoving; //stopped for end anim?
    /// <summary>
    /// Forward component of the rigidbody velocity in local space, floored at zero in FixedUpdate;
    /// it also drives how far Update advances along the path.
    /// </summary>
    protected float currentSpeed; //speed in bezeirpath local space
    /// <summary>
    /// Gates the automatic advance along the spline in Update; OnDestroyed clears it and nothing in
    /// this class sets it, so subclasses decide when it is on.
    /// </summary>
    protected bool allowMovingWithSpline; //Allow spline moving

    /// <summary>
    /// Hull health used by TakeDamage; reaching zero or below destroys the glider.
    /// </summary>
    protected float health = 100; //Current health

    //PRIVATE
    private Vector2 lastDragPosition; //Previous frame finger position
    /// <summary>
    /// Finger movement since the last move event, scaled in place by Update on every frame and
    /// cleared when a tap begins or ends.
    /// </summary>
    private Vector2 dtDrag; //Delta between previous frame and current position
    private bool isFingerDown; //Is finger down

    /// <summary>
    /// Sideways steering push, built up from drags in Update and decayed toward zero in
    /// FixedUpdate; clamped to -80..80.
    /// </summary>
    private float currentXOffset; //finger x offset
    /// <summary>
    /// Vertical steering push, clamped to -10..10 and decayed like currentXOffset.
    /// </summary>
    private float currentYOffset; //finger y offset
    private float currentXLerpOffset;
    private float currentYLerpOffset;
    /// <summary>
    /// Sum of every part's tipping force; Update adds it each frame as a steady roll and yaw bias
    /// on top of the drag input.
    /// </summary>
    private float currentTippingFactor; //tipping force
    /// <summary>
    /// Scale factors from the screen size to an 800 by 600 reference: width, height and diagonal
    /// against 1000, filled in Awake.
    /// </summary>
    private float[] screenFactor; //Screen scale factor
    private new Rigidbody rigidbody; //rigidbody
    /// <summary>
    /// Pitch, yaw and roll offsets in degrees added on top of the path rotation; kept within
    /// -40..50, -90..90 and -45..45 while flying.
    /// </summary>
    private Vector3 tippingRotation; //current tipping rotation
    /// <summary>
    /// The user setting plus 0.5, see OnSetUserCurrentSensitivity.
    /// </summary>
    private float userSteeringSensitivity = 1.0f; //Steering sensitivity (user setting)
    /// <summary>
    /// 1 or -1; multiplies the vertical drag and tilt input.
    /// </summary>
    private int invertAxisY = 1; //invert y axis
    /// <summary>
    /// Summed from the cockpit and parts; raised by 20 when the glider has almost no lift.
    /// </summary>
    private float airResistanceFactor = 1.0f; //air resistance
    /// <summary>
    /// Summed lift from the cockpit and parts; scales the lift force and the velocity bend in
    /// FixedUpdate.
    /// </summary>
    private float liftFactor = 1.0f; //lift
    /// <summary>
    /// Summed steering from the parts; with no steering parts it is zero and the steering offsets
    /// and tipping slerp have no effect.
    /// </summary>
    private float steeringFactor = 1.0f; //steering
    private GliderCockpit gliderCockpit; //gliders cockpit
    /// <summary>
    /// Parts built or found by OnInitGliderParts; destroyed together with the glider in OnDestroy.
    /// </summary>
    private List<GliderPart> initPartList; //initialized parts
    /// <summary>
    /// Sign of the last horizontal drag that played a squeak; a new squeak plays only when the drag
    /// direction flips.
    /// </summary>
    private float lastTurningSqueakDragDirection;

    /// <summary>
    /// Horizontal distance flown, doubled, accumulated in FixedUpdate until the finish is reached.
    /// </summary>
    private float distance; //FInal distance
    /// <summary>
    /// Time summed in FixedUpdate, including after the finish while the glider is not destroyed.
    /// </summary>
    private float flightTime; //FInal flightTime
    /// <summary>
    /// Previous position with y zeroed, so distance ignores climbing and sinking.
    /// </summary>
    private Vector3 lastFlatPosition;

    private GameCamera gameCamera;

    /// <summary>
    /// Booster components found on the parts; entries are removed when their part is destroyed.
    /// </summary>
    List<BoostBaseController> gliderBoostParts; //boosters of current glider

    /// <summary>
    /// Local-space push direction used while a speed booster runs, built as a running normalized
    /// sum of each speed booster part's forward.
    /// </summary>
    private Vector3 speedBoostersDirection; //Average direction of speedboosters (wind tracers) 
    /// <summary>
    /// Set to the offset of the last speed booster found, relative to the glider, with its height
    /// scaled by 0.2.
    /// </summary>
    private Vector3 speedBoostersLocalOffset; //Average local offset of speedboosters (wind tracers) 
    /// <summary>
    /// Sum of boostPower over all speed booster parts; force magnitude added in FixedUpdate while
    /// boosting.
    /// </summary>
    private float speedBoostersPower; //Summary power of speedboosters (wind tracers) 
    /// <summary>
    /// Set when OnStartBooster starts any fuelled speed booster; cleared by OnStopBooster for speed
    /// boosts.
    /// </summary>
    private bool isSpeedBoosterActive; //is boost on

    //Controler settings
    private bool isTiltControl = false;


    /// <summary>
    /// Tilt input is ignored until CalibrateAccelerometer has averaged its samples and set this.
    /// </summary>
    private bool isCalibrated = false;
    /// <summary>
    /// Average resting accelerometer x and z values, subtracted from later readings so the hold
    /// position at calibration counts as neutral.
    /// </summary>
    private float calibratedValueX;
    private float calibratedValueY;
    private float lastAccY;
    private float lastAccX;
    private int enabledXAcc = 0;
    private int enabledYAcc = 0;
    /// <summary>
    /// Accelerometer samples gathered by CalibrateAccelerometer; cleared once ten have been
    /// averaged.
    /// </summary>
    List<Vector3> calibrationVectorsList;

    /// <summary>
    /// Time since the last reset while not finished; maxSpeed only starts tracking after five
    /// seconds of it.
    /// </summary>
    private float flyingTime = 0;
    /// <summary>
    /// Coins and scrap picked up since the last reset, rounded from the pickup value.
    /// </summary>
    private int coinCounter;
    private int scrapCounter;

    /// <summary>
    /// Top speed for the results; starts at a random whole number from 15 to 19 and is raised only
    /// by speeds above that.
    /// </summary>
    private float maxSpeed;
    /// <summary>
    /// Sum of the parts' thrust, added to the forward force each physics step.
    /// </summary>
    private float thrustFactor;
    /// <summary>
    /// Once set, input stops building tipping, distance stops counting, collisions are ignored and
    /// the stop check no longer starts.
    /// </summary>
    private bool isFinishReached;

    /// <summary>
    /// Per-glider effect object for radius boosts, created in OnInitGliderParts and destroyed by
    /// ResetBoosts.
    /// </summary>
    private BoostRadiusFXController boostRadiusFXController;

    private ParticlesPool particlesPool;

    private GliderTrailController trailController;

    /// <summary>
    /// Guards against starting CheckGliderStopped twice; checkStopCount counts consecutive
    /// one-second checks where the glider looked stopped.
    /// </summary>
    private bool isCoroutineCheckStopEnabled;
    private int checkStopCount = 0;

    /// <summary>
    /// Rewards picked up since the last reset, cleared by DefaultProperties.
    /// </summary>
    private List<Reward> collectedSecretRewards = new List<Reward>();

    #region UNITY_BASE_METHODS

    /// <summary>
    /// Sets the random starting top speed, the screen scale factors and an empty booster list
    /// before OnSpawn runs.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        // Both arguments are ints, so Unity's integer overload is used and the upper bound is
        // excluded.
        maxSpeed = UnityEngine.Random.Range(15, 20);

        //Setup screen factor
        currentSpeed = Speed;
        screenFactor = new float[3];
        // Example: on a 1600 by 1200 screen the three factors are 0.5, 0.5 and 1000 / 2000 = 0.5,
        // halving drag deltas measured in pixels.
        screenFactor[0] = 800.0f / Screen.width;
        screenFactor[1] = 600.0f / Screen.height;
        screenFactor[2] = 1000.0f / Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height);

        gliderBoostParts = new List<BoostBaseController>();
    }

    /// <summary>
    /// Prepares the glider for a flight. The order matters: parts must exist before their factors
    /// are summed, that sum sets healthMax before Reset copies it into health, and SetPath must
    /// fill pathPoint before the transform is placed on it.
    /// </summary>
    public virtual void OnSpawn(BezierPath path, GameCamera camera, bool needsToBeBuilt)
    {
        // The pool and trail are created before the parts because OnInitGliderParts switches trail
        // sides on from the wing parts.
        particlesPool = Instantiate(Resources.Load("ParticlesPool") as GameObject).GetComponent<ParticlesPool>();
        trailController = Instantiate(Resources.Load("GliderTrail") as GameObject, transform, false).GetComponent<GliderTrailController>();

        OnInitGliderParts(needsToBeBuilt);
        OnRefreshGliderProperties();
        Reset();
        SetPath(path);

        //Register camera tap input events
        gameCamera = camera;
        // The handlers are added on each spawn and removed only in OnDestroy.
        TouchInput touchInput = gameCamera.GetComponent<TouchInput>();
        touchInput.OnTapMovedEvent += OnTapMoved;
        touchInput.OnTapBeginEvent += OnTapBegin;
        touchInput.OnTapEndEvent += OnTapEnd;

        //Setup default transform
        transform.position = pathPoint.position;
        // lastFlatPosition starts here so the first FixedUpdate adds no jump to distance.
        transform.rotation = pathPoint.rotation;
        lastFlatPosition = transform.position;
        lastFlatPosition.y = 0;

        gliderCockpit.OnRefreshCameraPivot();

        //Set default velocity values
        rigidbody = GetComponent<Rigidbody>();
        // A zero sleep threshold keeps the rigidbody awake even at very low speeds.
        rigidbody.sleepThreshold = .0f;
        rigidbody.rotation = transform.rotation;
        rigidbody.velocity = transform.forward * Speed;
        currentSpeed = Speed;

        SoundManager.instance.PlayWindEffect(transform);
        SoundManager.instance.PlayGliderLaunch(transform.position);

        // Tilt calibration only starts here if OnSetTiltControl already switched it on before this
        // spawn.
        if(isTiltControl) {
            isCalibrated = false;
            calibrationVectorsList = new List<Vector3>();
            StartCoroutine("CalibrateAccelerometer");
        }
    }

    protected virtual void Start()
    {
       
    }

    /// <summary>
    /// Fills initPartList and gliderBoostParts either by instantiating the saved build into the
    /// cockpit's slots or by collecting the parts already placed under the slot transforms. Then
    /// enables wing trails, spawns the selected pilot under the pilot pivot and creates the boost
    /// effect object.
    /// </summary>
    private void OnInitGliderParts(bool needsToBeBuilt)
    {
        initPartList = new List<GliderPart>();
        gliderBoostParts.Clear();

        // The built path passes each slot transform to OnInitPart; the prebuilt path passes only
        // the slot name.
        if (needsToBeBuilt)
        {
            var cockpit = Instantiate(CurrentGliderBuild.instance.OnGetGliderCockpitReference());
            cockpit.transform.parent = transform;
            cockpit.transform.localPosition = Vector3.zero;
            gliderCockpit = cockpit.GetComponent<GliderCockpit>();

            // Slot names are the group name followed by the slot index, and later checks use them
            // to find the front wings.
            for (int slotGroupIndex = 0; slotGroupIndex < gliderCockpit.gliderSlots.Length; slotGroupIndex++)
            {
                for (int slotIndex = 0; slotIndex < gliderCockpit.gliderSlots[slotGroupIndex].slots.Length; slotIndex++)
                {
                    GameObject gliderPart = CurrentGliderBuild.instance.OnGetGliderPartReference(gliderCockpit.gliderSlots[slotGroupIndex].slotGroup, slotIndex);
                    if (gliderPart != null)
                    {
                        GliderPart part = Instantiate(gliderPart).GetComponent<GliderPart>();
                        part.OnInitPart(this, gliderCockpit.gliderSlots[slotGroupIndex].slotGroup.ToString() + slotIndex.ToString(),
                            gliderCockpit.gliderSlots[slotGroupIndex].slots[slotIndex]);
                        initPartList.Add(part);

                        var boostComponent = part.GetComponent<BoostBaseController>();
                        if (boostComponent != null)
                            gliderBoostParts.Add(boostComponent);
                    }
                }
            }
            gliderCockpit.OnInitPart(this);
        }
        else
        {
            gliderCockpit = GetComponentInChildren<GliderCockpit>();

            for (int slotGroupIndex = 0; slotGroupIndex < gliderCockpit.gliderSlots.Length; slotGroupIndex++)
            {
                for (int slotIndex = 0; slotIndex < gliderCockpit.gliderSlots[slotGroupIndex].slots.Length; slotIndex++)
                {
                    GliderPart part = gliderCockpit.gliderSlots[slotGroupIndex].slots[slotIndex].GetComponentInChildren<GliderPart>();
                    if (part != null)
                    {
                        part.OnInitPart(this, gliderCockpit.gliderSlots[slotGroupIndex].slotGroup.ToString() + slotIndex.ToString());
                        initPartList.Add(part);

                        var boostComponent = part.GetComponent<BoostBaseController>();
                        if (boostComponent != null)
                            gliderBoostParts.Add(boostComponent);
                    }
                }
            }
            gliderCockpit.OnInitPart(this);
        }

        // Only wings with lift above 0.1 get a trail; the trail is offset by the mesh width along
        // x.
        foreach (GliderPart part in initPartList) {
            if (part.GetSlot().Contains(GliderSlotGroup.FrontLeftWings.ToString()) && part.Lift > 0.1f) {
                var mesh = part.GetComponent<MeshFilter>().mesh;
                trailController.SetOffsetPositionXLeftTrail(mesh.bounds.size.x);
                trailController.TurnOnLeftTrail();
                continue;
            }

            if (part.GetSlot().Contains(GliderSlotGroup.FrontRightWings.ToString()) && part.Lift > 0.1f) {
                var mesh = part.GetComponent<MeshFilter>().mesh;
                trailController.SetOffsetPositionXRightTrail(mesh.bounds.size.x);
                trailController.TurnOnRightTrail();
                continue;
            }
        }

        // The pilot model is loaded from Resources under Characters by the selected character's
        // name.
        Instantiate(Resources.Load("Characters/" + SaveGameController.instance.GetSelectedGameCharacter().ToString(), typeof(GameObject)) as GameObject, gliderCockpit.pilotPivotPoint, false);        

        boostRadiusFXController = Instantiate(CurrentGliderBuild.instance.OnGetBoostRadiusFXReference()).GetComponent<BoostRadiusFXController>();
    }

    /// <summary>
    /// Hook called after each path change, for subclasses.
    /// </summary>
    protected virtual void OnSetPath()
    {

    }

    /// <summary>
    /// Makes the given path current, starting at its beginning with the next-point index reset to
    /// 0; a null path is logged and ignored.
    /// </summary>
    private void SetPath(BezierPath path)
    {
        if (path == null)
        {
            Debug.LogWarning(this + " SetPath() with null path");
            return;
        }
        pathPoint.currentNextPoint = 0;
        bezierPath = path;
        bezierPath.Evaluate(0, ref pathPoint);
        // Clearing the triggered path here means OnTriggerEnter sets it and then immediately
        // clears it through this call.
        bezierPathTriggered = null;

        OnSetPath();
    }

    /// <summary>
    /// Starts every installed booster of the requested type that still has fuel; radius boosts also
    /// show their radius effect. Plays a click when none could start, so an empty tank or no such
    /// part gives audible feedback.
    /// </summary>
    public void OnStartBooster(BoostType boostType)
    {
        bool someBoosterEnabled = false;

        for (int i = 0; i < gliderBoostParts.Count; i++)
        {
            if (boostType == BoostType.SpeedBoost && gliderBoostParts[i].boostType == BoostType.SpeedBoost)
            {
                // Speed boosters only set the flag; the force itself is applied in FixedUpdate.
                BoostBaseController baseController = gliderBoostParts[i].GetComponent<BoostBaseController>();
                if (baseController.boostFuel > 0)
                {
                    baseController.OnStartBoost();
                    isSpeedBoosterActive = true;
                    someBoosterEnabled = true;
                }
            }

            if (boostType == BoostType.MagnetBoost && gliderBoostParts[i].boostType == BoostType.MagnetBoost)
            {
                MagnetBoost baseController = gliderBoostParts[i].GetComponent<MagnetBoost>();
                if (baseController.boostFuel > 0)
                {
                    baseController.OnStartBoost();
                    boostRadiusFXController.EnableBoostEffect(baseController.boostType, baseController.boostRadius);
                    someBoosterEnabled = true;
                }
            }

            if (boostType == BoostType.WindBoost && gliderBoostParts[i].boostType == BoostType.WindBoost)
            {
                WindBoost baseController = gliderBoostParts[i].GetComponent<WindBoost>();
                if (baseController.boostFuel > 0)
                {
                    baseController.OnStartBoost();
                    boostRadiusFXController.EnableBoostEffect(baseController.boostType, baseController.boostRadius);
                    someBoosterEnabled = true;
                }
            }

            if (boostType == BoostType.FireBoost && gliderBoostParts[i].boostType == BoostType.FireBoost)
            {
                FireBoost baseController = gliderBoostParts[i].GetComponent<FireBoost>();
                if (baseController.boostFuel > 0)
                {
                    baseController.OnStartBoost();
                    boostRadiusFXController.EnableBoostEffect(baseController.boostType, baseController.boostRadius);
                    someBoosterEnabled = true;
                }
            }

            if (boostType == BoostType.ElectricBoost && gliderBoostParts[i].boostType == BoostType.ElectricBoost)
            {
                ElectricBoost baseController = gliderBoostParts[i].GetComponent<ElectricBoost>();
                if (baseController.boostFuel > 0)
                {
                    baseController.OnStartBoost();
                    boostRadiusFXController.EnableBoostEffect(baseController.boostType, baseController.boostRadius);
                    someBoosterEnabled = true;
                }
            }

            if (boostType == BoostType.WaterBoost && gliderBoostParts[i].boostType == BoostType.WaterBoost)
            {
                WaterBoost baseController = gliderBoostParts[i].GetComponent<WaterBoost>();
                if (baseController.boostFuel > 0)
                {
                    baseController.OnStartBoost();
                    boostRadiusFXController.EnableBoostEffect(baseController.boostType, baseController.boostRadius);
                    someBoosterEnabled = true;
                }
            }
        }

        if(!someBoosterEnabled) {
            SoundManager.instance.PlayClick2();
		}
    }

    /// <summary>
    /// Stops every booster of the requested type and hides its radius effect; fuel is not checked.
    /// </summary>
    public void OnStopBooster(BoostType boostType)
    {
        for (int i = 0; i < gliderBoostParts.Count; i++)
        {
            // The speed flag is cleared on any loop pass, whatever part is at that index, as long
            // as the list is not empty.
            if (boostType == BoostType.SpeedBoost)
            {
                if (gliderBoostParts[i].boostType == BoostType.SpeedBoost)
                {
                    BoostBaseController baseController = gliderBoostParts[i].GetComponent<BoostBaseController>();
                    baseController.OnStopBoost();
                }

                isSpeedBoosterActive = false;
            }

            if (boostType == BoostType.MagnetBoost && gliderBoostParts[i].boostType == BoostType.MagnetBoost)
            {
                MagnetBoost baseController = gliderBoostParts[i].GetComponent<MagnetBoost>();
                baseController.OnStopBoost();
                boostRadiusFXController.DisableBoostEffect(baseController.boostType);
            }

            if (boostType == BoostType.WindBoost && gliderBoostParts[i].boostType == BoostType.WindBoost)
            {
                WindBoost baseController = gliderBoostParts[i].GetComponent<WindBoost>();
                baseController.OnStopBoost();
                boostRadiusFXController.DisableBoostEffect(baseController.boostType);
            }

            if (boostType == BoostType.FireBoost && gliderBoostParts[i].boostType == BoostType.FireBoost)
            {
                FireBoost baseController = gliderBoostParts[i].GetComponent<FireBoost>();
                baseController.OnStopBoost();
                boostRadiusFXController.DisableBoostEffect(baseController.boostType);
            }

            if (boostType == BoostType.ElectricBoost && gliderBoostParts[i].boostType == BoostType.ElectricBoost)
            {
                ElectricBoost baseController = gliderBoostParts[i].GetComponent<ElectricBoost>();
                baseController.OnStopBoost();
                boostRadiusFXController.DisableBoostEffect(baseController.boostType);
            }

            if (boostType == BoostType.WaterBoost && gliderBoostParts[i].boostType == BoostType.WaterBoost)
            {
                WaterBoost baseController = gliderBoostParts[i].GetComponent<WaterBoost>();
                baseController.OnStopBoost();
                boostRadiusFXController.DisableBoostEffect(baseController.boostType);
            }
        }
    }

    #endregion


    #region UNITY_ON_INTERVAL_METHODS

    /// <summary>
    /// Per-frame work: advance along the spline when allowed, ease the path point toward the
    /// closest point to the glider, report attitude to the cockpit, turn touch or tilt input into
    /// tipping and offsets, then update effects, trail and wind sound.
    /// </summary>
    protected override void Update()
    {
        base.Update();

        // Example: at currentSpeed 10 and a 0.02 s frame the path point moves 0.2 units along the
        // path.
        if (allowMovingWithSpline && bezierPath != null)
        {
            //Move glider by spline with some speed
            pathPoint.distanceFromStart += currentSpeed * Time.deltaTime;
            bezierPath.Evaluate(pathPoint.distanceFromStart, ref pathPoint);

            //Triggered other bezierpath
            if (!isEndMoving && pathPoint.currentPath != bezierPath)
            {
                //Call reached point
                ReachedPoint(pathPoint.currentPath);
                //Testing for path end
                if (pathPoint.currentPath == null)
                    OnSplineEnd(bezierPath, pathPoint.currentNextPoint);
                else
                    bezierPath = pathPoint.currentPath;
            }
        }

        //Moveback to Bezierpath area
        if (bezierPath != null && pathPoint != null && !isDestroyed)
        {
            // Re-anchors the path point to where the glider actually is, so steering away from the
            // line moves the reference with it.
            BezierPath.BezierPathPoint closestPoint = bezierPath.ClosestPointOnBezier(transform.position, pathPoint);
            if (closestPoint != null)
            {
                Vector3 lastPosition = pathPoint.position;
                Quaternion lastRotation = pathPoint.rotation;
                pathPoint = closestPoint;

                // The step toward the closest point grows with speed: at speed 10 and 0.02 s it
                // covers 13 percent of the gap; Lerp caps it at the full gap.
                pathPoint.position = Vector3.Lerp(lastPosition, closestPoint.position, 0.65f * currentSpeed * Time.deltaTime);
                // Near the path start and for steps under 0.1 units, the old rotation is kept,
                // which avoids a LookRotation on a tiny or zero vector.
                if (pathPoint.distanceFromStart > 0.01f)
                {
                    Vector3 nextPointOffset = pathPoint.position - lastPosition;

                    if (nextPointOffset.sqrMagnitude > 0.01f)
                        pathPoint.rotation = Quaternion.Lerp(lastRotation, Quaternion.LookRotation(pathPoint.position - lastPosition), (currentSpeed * 0.6f + 1) * Time.deltaTime);
                    else
                        pathPoint.rotation = lastRotation;
                    
                }
                else
                    pathPoint.rotation = lastRotation;
            }
        }

        //Calculate glider Yaw angle
        Vector3 gliderForwardPlaneXZ = transform.forward; //glider forward projected on xz play. Use to calculate the yaw angle
        // The forward with height removed; when the glider points straight up or down it is zero
        // and the cockpit update is skipped.
        gliderForwardPlaneXZ.y = 0;
        if (gliderForwardPlaneXZ.sqrMagnitude > 0.0f)
        {
            gliderForwardPlaneXZ.Normalize();
            Vector3 flatDirection = transform.InverseTransformDirection(gliderForwardPlaneXZ); //Convert vector from world space to localspace
            // Angle in radians of the level forward seen in the glider's local y-z plane; it is
            // zero when the nose is level.
            float zRotation = Mathf.Atan2(flatDirection.y, flatDirection.z); //Calculate Yaw in X-Z-Plane

            Vector3 gliderLeft = Vector3.Cross(Vector3.up, gliderForwardPlaneXZ); //2d left vector
            Vector3 gliderLeftInLocalSpace = transform.InverseTransformDirection(gliderLeft);
            // Angle of the level sideways vector in the local x-y plane; it is zero when the wings
            // are level.
            float yRotation = Mathf.Atan2(gliderLeftInLocalSpace.y, gliderLeftInLocalSpace.x);
            gliderCockpit.OnSetGliderCurrentParams(yRotation, zRotation, currentSpeed, rigidbody.velocity.sqrMagnitude);
        }

        //Calculate user tipping on inputs
        if (!isFinishReached)
        {
            // Input only builds tipping before the finish; afterwards tipping is pulled back to
            // zero.
            flyingTime += Time.deltaTime;

            Vector2 calibratedAccelerometerVector = Vector2.zero;

            if (isTiltControl && isCalibrated)
            {
                // Tilt uses accelerometer x for turning and z for pitch, each relative to the
                // calibrated rest values.
                calibratedAccelerometerVector = new Vector2(Input.acceleration.x - calibratedValueX, Input.acceleration.z - calibratedValueY);

                // Example: a calibrated x of 0.5 with both factors at 1 gives 54 degrees of yaw
                // and -45 degrees of roll.
                tippingRotation.y = 1.2f * 90.0f * (calibratedAccelerometerVector.x * steeringFactor * userSteeringSensitivity);
                tippingRotation.z = -45.0f * (calibratedAccelerometerVector.x * 2 * userSteeringSensitivity);


                // Forward and backward tilt are scaled differently: -160 per unit below zero and
                // -100 per unit above, before clamping to -40..50.
                if(calibratedAccelerometerVector.y < 0)
                    tippingRotation.x = (-40.0f) * (calibratedAccelerometerVector.y * steeringFactor * userSteeringSensitivity * invertAxisY * 4);
                else
                    tippingRotation.x = (50.0f) * (calibratedAccelerometerVector.y * steeringFactor * userSteeringSensitivity * invertAxisY * -1* 2);
            }
            else
            {
                // dtDrag is scaled in place and keeps that scale, so later frames without a new
                // move event reuse the already scaled value.
                dtDrag.x *= screenFactor[0] * steeringFactor * 2.4f * userSteeringSensitivity;
                dtDrag.y *= screenFactor[1] * steeringFactor * 2.4f * userSteeringSensitivity * invertAxisY;

                // Drag x turns the yaw and roll, drag y the pitch, and the tipping force adds a
                // steady yaw and roll drift per second.
                tippingRotation -= new Vector3(dtDrag.y * 1.1f,
                                                   -dtDrag.x * 1.0f + currentTippingFactor * 240.0f * Time.deltaTime,
                                                   dtDrag.x * 1.0f - currentTippingFactor * 400.0f * Time.deltaTime) * 0.2f;
            }


            // The sideways offset fades as yaw grows: full at 0 degrees, half at 45 and none at
            // 90.
            currentXOffset = Mathf.Clamp((currentXOffset + dtDrag.x * 1.8f) * Mathf.InverseLerp(90, 0, Mathf.Abs(tippingRotation.y)), -80, 80);
            currentYOffset = Mathf.Clamp(currentYOffset + dtDrag.y * 0.2f, -10, 10);
            tippingRotation = new Vector3(Mathf.Clamp(tippingRotation.x, -40.0f, 50.0f), Mathf.Clamp(tippingRotation.y, -90.0f, 90.0f), Mathf.Clamp(tippingRotation.z, -45.0f, 45.0f));
        }
        else
        {
            // After the finish the angles return to level at up to 200 degrees per second.
            tippingRotation = Vector3.MoveTowards(tippingRotation, Vector3.zero, 200.0f * Time.deltaTime);

       
        }

        if (boostRadiusFXController != null)
        {
            boostRadiusFXController.SetGliderPositionAndRotation(transform);
        }

        trailController.UpdateTrail(currentSpeed);

        
        // Wind volume follows the actual rigidbody speed, not currentSpeed.
        SoundManager.instance.OnSetWindStrength(rigidbody.velocity.magnitude);
    }

    /// <summary>
    /// Rotates an acceleration vector by the given rotation.
    /// </summary>
    private Vector3 FixAcceleration(Quaternion rotation, Vector3 acceleration)
    {
        return rotation * acceleration;
    }

    /// <summary>
    /// Position of the shared path point, which Update keeps near the glider.
    /// </summary>
    public Vector3 GetClosestPositionOnSpline()
    {
        return pathPoint.position;
    }

    public int GetCurrentSpeed()
    {
        return !isDestroyed ? Mathf.RoundToInt(currentSpeed) : 0;
    }

    /// <summary>
    /// Besides returning speed, starts the once-a-second stop check when speed drops to 0.25 or
    /// below, so the check only runs if something keeps polling this.
    /// </summary>
    public float GetCurrentSpeedF()
    {
        if (currentSpeed <= 0.25f && !isDestroyed && !isFinishReached && !isCoroutineCheckStopEnabled) {
            isCoroutineCheckStopEnabled = true;
            StartCoroutine("CheckGliderStopped");
        }

        return !isDestroyed ? currentSpeed : 0.0f;
    }

    /// <summary>
    /// Destroys the glider after four checks in a row, one second apart, where speed stays under
    /// 0.25 and vertical speed under 2. Any check that fails these conditions ends the coroutine
    /// and resets the count.
    /// </summary>
    IEnumerator CheckGliderStopped()
    {
        while (true) {

            if (currentSpeed < 0.25f) {
                
                if(Mathf.Abs(rigidbody.velocity.y) < 2.0f) {
                    checkStopCount++;
                    Debug.Log("####### COUNT ########### " + checkStopCount);
                    // The count must pass 3, so the fourth stopped check destroys the glider with
                    // zero force.
                    if(checkStopCount > 3) {
                        Debug.Log("####### KILL ###########");
                        OnDestroyed(0, Vector3.zero);
                        StopCheckGliderStopped();
                    }
                } else {
                    StopCheckGliderStopped();
                }
            } else {
                StopCheckGliderStopped();
            }

            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// Clears the guard and count so GetCurrentSpeedF may start a fresh check later.
    /// </summary>
    private void StopCheckGliderStopped() {
        isCoroutineCheckStopEnabled = false;
        checkStopCount = 0;
        StopCoroutine("CheckGliderStopped");
    }

    public float GetCurrentDistance()
    {
        return distance;
    }

    public float GetCurrentFlightTime()
    {
        return flightTime;
    }

    public bool GetIsFinishReached()
    {
        return isFinishReached;
    }

    /// <summary>
    /// Physics step: decays steering input, measures speed, adds lift and gravity, bends and damps
    /// the velocity, rotates toward the path rotation plus tipping, pushes with thrust, steering
    /// and boost, and tracks distance. Nothing runs once destroyed.
    /// </summary>
    protected virtual void FixedUpdate()
    {
        if (isDestroyed)
            return;

        // Both the rotation and forward are captured before the rotation is changed later in this
        // step, so thrust uses the forward the glider had at its start.
        Quaternion sourceRotation = rigidbody.rotation; //Remember previous rotation and take it into account when calculating the currentZOffset
        Vector3 forward = transform.forward; //glider forward direction
        


        currentXOffset = Mathf.Lerp(currentXOffset, 0, 16 * Time.deltaTime);
        currentYOffset = Mathf.Lerp(currentYOffset, 0, 16 * Time.deltaTime);
        // Without a finger down and without tilt, tipping returns to level at 18 degrees per
        // second; otherwise at only 0.5.
        tippingRotation = Vector3.MoveTowards(tippingRotation, Vector3.zero, (!isFingerDown && !isTiltControl ? 18.0f : 0.5f) * Time.deltaTime);


        float zRotation = 0;
        Vector3 gliderForwardPlaneXZ = transform.forward; //glider forward projected on xz play. Use to calculate the yaw angle
        gliderForwardPlaneXZ.y = 0;
        if (gliderForwardPlaneXZ.sqrMagnitude > 0.0f)
        {
            gliderForwardPlaneXZ.Normalize();
            var flatDirection = transform.InverseTransformDirection(gliderForwardPlaneXZ); //Convert vector from world space to localspace
            zRotation = Mathf.Atan2(flatDirection.y, flatDirection.z); //Calculate Yaw in X-Z-Plane
        }

        Vector3 normalizedVelocity = rigidbody.velocity.normalized;
        Vector3 velocityXZ = new Vector3(normalizedVelocity.x, transform.forward.y, normalizedVelocity.z);
        // Angle between the velocity and the same velocity with its height swapped for the nose
        // height, positive when the flight path points higher than the nose.
        float aerodynamics = Vector3.Angle(velocityXZ, normalizedVelocity) * Mathf.Sign(normalizedVelocity.y - velocityXZ.y);


        Vector3 localVelocity = transform.InverseTransformDirection(rigidbody.velocity);
        // Backward motion counts as zero speed.
        currentSpeed = Mathf.Max(0, localVelocity.z);

        if (currentSpeed > maxSpeed && flyingTime > 5.0f)
            maxSpeed = currentSpeed;

        Vector3 acceleration = Vector3.zero;
       
        
        float currentSpeedFactor = currentSpeed * 2.0f;

        Vector3 liftDirection = Vector3.Cross(transform.forward, transform.right);
        Vector3 lift = liftDirection.normalized;

        // Lift falls off with speed and reaches zero at currentSpeed 21.5. Example at speed 10:
        // factor 20, wiggle 23/43 about 0.535, force about 1.82; with liftFactor 1 the cap term
        // 38.18/40 leaves about 1.74.
        float wiggle = Mathf.InverseLerp(43, 0, currentSpeedFactor);
        var force = currentSpeedFactor * currentSpeedFactor * 0.0085f * wiggle;
        acceleration += force * liftFactor * Mathf.InverseLerp(40, 0, force * liftFactor) * lift;

        //Compute gravity force
        acceleration += -9.81f * Vector3.up;

        // Steering authority rises linearly to full at speed 8, for example 0.5 at speed 4.
        float steeringPower = Mathf.Lerp(0, 1, currentSpeed / 8.0f);
        // zRotation is floored so the factor is never below 0.005. Example: zRotation -0.4 at
        // speed 10 with 0.02 s steps gives 0.02 * 100 * 0.55 * 0.02 = 0.022.
        float dragFactor = Mathf.Abs(Mathf.Min(zRotation * 0.05f, -0.005f)) * currentSpeed * currentSpeed *  0.55f * airResistanceFactor * Time.deltaTime;

        // Bend strength is 0.45 at small angles and grows to 3 as the absolute zRotation goes from
        // 0.05 to 0.6.
        float dragTorque = Mathf.Max(0.45f, Mathf.InverseLerp(0.05f, 0.6f, Mathf.Abs(zRotation)) * 3.0f);
        // Rotates the velocity about the glider's right axis; this only begins above a speed of
        // about 8.4 and is full from about 14.1.
        Vector3 addedDrag = Quaternion.AngleAxis(dragTorque * Mathf.InverseLerp(70, 200, currentSpeed*currentSpeed) * aerodynamics * liftFactor * Time.deltaTime, transform.right) * rigidbody.velocity;

        localVelocity = transform.InverseTransformDirection(addedDrag);
        // Removes part of the sideways velocity each step, so the glider tends to move along its
        // nose.
        localVelocity.x -= (localVelocity.x * dragFactor * 1.05f);

        rigidbody.velocity = transform.TransformDirection(localVelocity);

        //Update gliders  orientation
        transform.rotation = Quaternion.Slerp(sourceRotation, pathPoint.rotation, 0.6f);

        // Sums thrust proportional to speed plus part thrust, the steering offsets scaled by
        // authority and steeringFactor, and the lift and gravity computed above.
        rigidbody.AddForce(forward * (currentSpeed * 0.25f + thrustFactor) + transform.right * currentXOffset * steeringPower * steeringFactor + transform.up * currentYOffset * steeringPower * steeringFactor + acceleration);

        if(isSpeedBoosterActive)
            rigidbody.AddForce(transform.TransformDirection(speedBoostersDirection) * speedBoostersPower);

        // Eases the body toward the path rotation with the tipping angles added, at a rate set by
        // RotationSpeed and steeringFactor.
        rigidbody.MoveRotation(Quaternion.Slerp(sourceRotation, pathPoint.rotation * Quaternion.Euler(tippingRotation), RotationSpeed * steeringFactor * Time.deltaTime));
        rigidbody.drag = dragFactor * 4.0f;

        Vector3 currentFlatPos = transform.position;
        currentFlatPos.y = 0;
        if (!isFinishReached)
        {
            Vector3 offset = (currentFlatPos - lastFlatPosition);
            // Horizontal movement counted twice over, for example 0.1 units moved gives 0.2
            // distance.
            distance += offset.magnitude * 2.0f;
        }

        lastFlatPosition = currentFlatPos;
        flightTime += Time.deltaTime;
    }

    #endregion


    /// <summary>
    /// Restores the fresh-flight state: default properties, timers, the destroyed, end and finish
    /// flags and the stop check.
    /// </summary>
    public virtual void Reset()
    {
        DefaultProperties();

        ClearAllTimers();
        isDestroyed = false;
        isEndMoving = false;
        isFinishReached = false;
        StopCheckGliderStopped();
    }

    public List<BoostBaseController> GetGliderBoostParts()
    {
        return gliderBoostParts;
    }

    public List<GliderPart> GetGliderInitParts()
    {
        return initPartList;
    }

    /// <summary>
    /// Delegates to the cockpit, so it needs OnSpawn to have set the cockpit first.
    /// </summary>
    public Vector3 GetGliderCameraPivotPosition()
    {
        return gliderCockpit.GetCurrentCameraPivotPoint();
    }

    public Vector3 GetGliderLookPoint()
    {
        // Three units ahead of the nose while intact, the glider's own position after destruction.
        return !isDestroyed ? ((transform.position + transform.forward * 3.0f)) : transform.position;
    }

    #region EVENT_CALLBACKS

    /// <summary>
    /// Tracks finger movement for drag steering and plays a squeak when the horizontal drag
    /// reverses; tilt mode ignores touch.
    /// </summary>
    public void OnTapMoved(Vector2 inputPosition)
    {
        if (isFingerDown && !isTiltControl)
        {
            dtDrag = inputPosition - lastDragPosition;
            lastDragPosition = inputPosition;

            if(dtDrag.sqrMagnitude > 0.1f &&  Mathf.Sign(dtDrag.x) != Mathf.Sign(lastTurningSqueakDragDirection))
            {
                lastTurningSqueakDragDirection = Mathf.Sign(dtDrag.x);
                // Volume grows with the diagonal-scaled drag length and pitch with the raw drag
                // length, each mapped onto its own range.
                SoundManager.instance.PlayTurningSqueak(transform.position, Mathf.InverseLerp(8, 45, dtDrag.sqrMagnitude * screenFactor[2]) + 0.3f, Mathf.InverseLerp(0, 10, dtDrag.magnitude) * 0.5f + 0.7f);
            }
                
        }
    }

    /// <summary>
    /// Starts a drag from the touch point so the first move yields a delta from here, not from an
    /// old position.
    /// </summary>
    public void OnTapBegin(Vector2 inputPosition)
    {
        if (!isTiltControl)
        {
            lastDragPosition = inputPosition;
            lastTurningSqueakDragDirection = 0;
            dtDrag = Vector2.zero;
            isFingerDown = true;
        }
    }

    public void OnTapEnd(Vector2 inputPosition)
    {
        if (!isTiltControl)
        {
            isFingerDown = false;
            dtDrag = Vector2.zero;
        }
    }

    #endregion

    /// <summary>
    /// Uses only the first contact; hits on glider parts are ignored and nothing happens after the
    /// finish.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        if (!isFinishReached)
        {
            var contact = collision.contacts[0];
            if(contact.otherCollider.GetComponent<GliderPart>() == null) {
                // Impact strength is how squarely the nose meets the surface times speed plus one
                // plus velocity. Example: head-on at speed 10 and velocity 10 gives 21.
                float mag = Mathf.Abs(Vector3.Dot(transform.forward, contact.normal)) * (currentSpeed + 1 + rigidbody.velocity.magnitude);

                // Above strength 2 a crash sound plays, its volume rising from about 0.01 at 0 to
                // 1 at 85.
                if (mag > 2)
                    SoundManager.instance.PlayCrash(contact.thisCollider.transform.position, Mathf.InverseLerp(-1f, 85f, mag));

                if (isDestroyed)
                    return;

                // Touching anything while slower than about 2.24 units per second destroys the
                // glider whatever the strength.
                if (rigidbody.velocity.sqrMagnitude < 5.0f)
                    OnDestroyed(mag, contact.normal);
                else if (mag > 0.01f)
                {
                    // Faster hits spin the glider away from the surface; a part that was hit
                    // handles its own damage, while the cockpit passes it to the hull.
                    rigidbody.AddTorque(contact.normal * mag * 0.1f, ForceMode.Impulse);

                    GliderPart part = contact.thisCollider.GetComponent<GliderPart>();
                    if (part != null)
                        part.OnPartCollided(mag, contact.normal);
                    else
                    {
                        if (contact.thisCollider.gameObject == gliderCockpit.gameObject)
                        {
                            TakeDamage(mag, contact.normal);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Subtracts damage from hull health, shows particles for the hit type and destroys the glider
    /// at zero or below.
    /// </summary>
    public virtual void TakeDamage(float damage, Vector3 collisionNormal, CollisionType collisionType = CollisionType.Hit)
    {
        if (!isDestroyed)
        {
            health -= damage;

            if (collisionType == CollisionType.Hit) {
                particlesPool.ShowParticles(ParticlesType.Hit, transform, new Vector3(), 0);
            } else if (collisionType == CollisionType.Water) {
                particlesPool.ShowParticles(ParticlesType.Wet, transform, new Vector3(), 0);
            } else if (collisionType == CollisionType.Fire) {
                // Fire and smoke are shown at an offset of -1.5 on x; smoke also gets 0.5 as its
                // last argument.
                var onFirePosition = new Vector3(-1.5f,0,0);
                particlesPool.ShowParticles(ParticlesType.Fire, transform, onFirePosition, 0);
                particlesPool.ShowParticles(ParticlesType.Smoke, transform, onFirePosition, 0.5f);
            }

            if (health <= 0)
            {
                health = 0;
                OnDestroyed(damage, collisionNormal);
            }

            Debug.Log(damage + " : take Damage");
        }
    }

    /// <summary>
    /// Turns the glider into a falling wreck: stops spline movement, hides the health bar, enables
    /// gravity with light drag, flings it along the impact, breaks off parts and notifies crash
    /// listeners.
    /// </summary>
    protected virtual void OnDestroyed(float collisionForce, Vector3 collisionNormal)
    {
        isDestroyed = true;
        CancelInvoke("MakeAttack");

        allowMovingWithSpline = false;

        if (bShowHealthBar)
            HideHealthBar();

        rigidbody.useGravity = true;
        rigidbody.angularDrag = 0.3f;
        rigidbody.drag = 0.2f;
        // Linear push along the nose plus the surface normal at a quarter of the force, and a spin
        // about the normal at full force.
        rigidbody.AddForce((transform.forward + collisionNormal).normalized * collisionForce * 0.25f, ForceMode.Impulse);
        rigidbody.AddTorque(collisionNormal * collisionForce, ForceMode.Impulse);

        gliderCockpit.OnGliderDestroyed();

        //Make some glider parts fly around
        GliderPart[] gliderParts = transform.GetComponentsInChildren<GliderPart>();
        foreach (GliderPart part in gliderParts)
            part.OnPartDestroyed(collisionForce, collisionNormal);

        // The delayed crash call is scheduled only if listeners exist now; CallOnGliderCrashed
        // checks again when it runs.
        if (OnGliderCrashed != null)
            Invoke("CallOnGliderCrashed", 2f);

        SendAchievements();

        StopCoroutine("PlayMoveAudioClip");

        StopCheckGliderStopped();
    }

    /// <summary>
    /// Delayed second crash notification, sent with onlySendAchievements false.
    /// </summary>
    private void CallOnGliderCrashed()
    {
        if (OnGliderCrashed != null)
            OnGliderCrashed(this, false);
    }

    private void SendAchievements()
    {
        if (OnGliderCrashed != null)
            OnGliderCrashed(this, true);
    }

    /// <summary>
    /// Called when a part breaks: drops its booster from the list, re-sums the remaining factors,
    /// stops the booster and its effect, removes its impulse field and turns off the trail of a
    /// broken front wing.
    /// </summary>
    public void OnPartDestroyed(GliderPart part, float collisionForce, Vector3 collisionNormal)
    {
        //Is the part boostable and boost was running? Remove and turn of the booster
        if (gliderBoostParts.Contains(part.GetComponent<BoostBaseController>()))
            gliderBoostParts.Remove(part.GetComponent<BoostBaseController>());

        OnRefreshGliderProperties();

        var baseBoostController = part.GetComponent<BoostBaseController>();
        if (baseBoostController != null)
        {
            baseBoostController.OnStopBoost();
            boostRadiusFXController.DisableBoostEffect(baseBoostController.boostType);
        }

        var impulsableBoost = part.GetComponent<BoostImpulsableController>();
        if (impulsableBoost != null)
            impulsableBoost.RemoveImpulseField();


        if (part.GetSlot().Contains(GliderSlotGroup.FrontLeftWings.ToString()))
            trailController.TurnOffLeftTrail();


        if (part.GetSlot().Contains(GliderSlotGroup.FrontRightWings.ToString()))
            trailController.TurnOffRightTrail();
    }

    /// <summary>
    /// Sums cockpit and part factors into locals that shadow the fields, then writes them back
    /// together at the end. A glider with lift under 0.1 gets 20 more air resistance and, once the
    /// rigidbody is known, a random tumbling impulse.
    /// </summary>
    private void OnRefreshGliderProperties()
    {
        float airResistanceFactor = 0;
        float liftFactor = 0;
        float thrustFactor = 0;
        float steeringFactor = 0;
        float tippingForce = 0;

        speedBoostersDirection = speedBoostersLocalOffset = Vector3.zero;
        speedBoostersPower = 0;

        // healthMax comes from the cockpit, so health changes only take effect through
        // DefaultProperties or SetHealth.
        GliderCockpit cockpit = GetComponentInChildren<GliderCockpit>();
        airResistanceFactor += cockpit.resistanceFactor;
        liftFactor += cockpit.liftFactor;
        healthMax = cockpit.maxHealth;

        GliderPart[] gliderParts = transform.GetComponentsInChildren<GliderPart>();
        for (int i = 0; i < gliderParts.Length; i++)
        {
            airResistanceFactor += gliderParts[i].GetCurrentAirResistanceFactor();
            liftFactor += gliderParts[i].GetCurrentLiftFactor();
            thrustFactor += gliderParts[i].GetCurrentThrustFactor();
            steeringFactor += gliderParts[i].GetCurrentSteeringFactor();
            tippingForce += gliderParts[i].GetCurrentTippingForceFactor();

            //Create average direction of wind tracers (to correct and curve direction of taken air)
            var boostComponent = gliderParts[i].GetComponent<BoostBaseController>();
            if (boostComponent != null && boostComponent.boostType == BoostType.SpeedBoost)
            {
                // Each speed booster is blended in by normalizing after each addition, so two
                // boosters get equal weight but a third weighs as much as the first two together.
                speedBoostersDirection = Vector3.Normalize(speedBoostersDirection + transform.InverseTransformDirection(gliderParts[i].transform.forward));
                speedBoostersLocalOffset = gliderParts[i].transform.position - transform.position;
                speedBoostersLocalOffset.y *= 0.2f;
                speedBoostersPower += boostComponent.boostPower;
            }
        }

        this.airResistanceFactor = liftFactor > 0.1f ? airResistanceFactor : 20 + airResistanceFactor;
        this.liftFactor = liftFactor;
        this.thrustFactor = thrustFactor;
        this.steeringFactor = steeringFactor;
        this.currentTippingFactor = tippingForce;

        if (liftFactor < 0.1f && rigidbody != null)
            rigidbody.AddTorque(new Vector3(UnityEngine.Random.Range(-0.25f, 0.25f), UnityEngine.Random.Range(-0.35f, 0.35f), 0) * UnityEngine.Random.Range(20.0f, 35.0f), ForceMode.Impulse);
    }

    public void OnSetUserCurrentSensitivity(float sensitivity)
    {
        // Example: a setting of 0.5 gives a multiplier of 1.0.
        userSteeringSensitivity = sensitivity + 0.5f;
    }

    public void OnSetInvertAxisY(bool value)
    {
        // True inverts vertical input by storing -1.
        invertAxisY = !value ? 1 : -1;
    }

    /// <summary>
    /// Enabling tilt restarts calibration and ignores tilt until ten samples are taken; disabling
    /// it leaves the old calibration.
    /// </summary>
    public void OnSetTiltControl(bool value)
    {
        isTiltControl = value;
        if (isTiltControl)
        {
            isCalibrated = false;
            calibrationVectorsList = new List<Vector3>();
            StartCoroutine("CalibrateAccelerometer");
        }
    }

    /// <summary>
    /// Handle pickup pick up
    /// </summary>
    public void OnPickupPicked(EPickupType pickupType, float value, Vector3 pickupPosition)
    {
        // Health pickups add the value to every part and to the hull, with the hull capped at
        // healthMax.
        if (pickupType == EPickupType.Health)
        {
            SoundManager.instance.PlayHealthCollected(pickupPosition);
            foreach (GliderPart part in initPartList)
                part.AddMoreHealth(value);

            health = Mathf.Clamp(health + value, 0, healthMax);


            if (OnCollectHealth != null)
                OnCollectHealth();
        }
        else if (pickupType == EPickupType.SpeedFuel)
        {
            SoundManager.instance.PlayFuelPickup(pickupPosition);
            // Each fuel pickup tops up all installed boosters of its type and plays the pickup
            // sound even when none are installed.
            foreach (BoostBaseController baseController in gliderBoostParts)
            {
                if (baseController.boostType == BoostType.SpeedBoost)
                {
                    baseController.AddBoostFuel(value);
                    if (OnCollectFuel != null)
                        OnCollectFuel(BoostType.SpeedBoost);
                }
            }
        }
        else if (pickupType == EPickupType.MagnetFuel)
        {
            SoundManager.instance.PlayFuelPickup(pickupPosition);
            foreach (BoostBaseController baseController in gliderBoostParts)
            {
                if (baseController.boostType == BoostType.MagnetBoost)
                {
                    baseController.AddBoostFuel(value);
                    if (OnCollectFuel != null)
                        OnCollectFuel(BoostType.MagnetBoost);
                }
            }
        }
        else if (pickupType == EPickupType.WindFuel)
        {
            SoundManager.instance.PlayFuelPickup(pickupPosition);
            foreach (BoostBaseController baseController in gliderBoostParts)
            {
                if (baseController.boostType == BoostType.WindBoost)
                {
                    baseController.AddBoostFuel(value);
                    if (OnCollectFuel != null)
                        OnCollectFuel(BoostType.WindBoost);
                }
            }
		} 
        else if (pickupType == EPickupType.FireFuel)
        {
            SoundManager.instance.PlayFuelPickup(pickupPosition);
            foreach (BoostBaseController baseController in gliderBoostParts)
            {
                if (baseController.boostType == BoostType.FireBoost)
                {
                    baseController.AddBoostFuel(value);
                    if (OnCollectFuel != null)
                        OnCollectFuel(BoostType.FireBoost);
                }
            }
        }
        else if (pickupType == EPickupType.ElectricFuel)
        {
            SoundManager.instance.PlayFuelPickup(pickupPosition);
            foreach (BoostBaseController baseController in gliderBoostParts)
            {
                if (baseController.boostType == BoostType.ElectricBoost)
                {
                    baseController.AddBoostFuel(value);
                    if (OnCollectFuel != null)
                        OnCollectFuel(BoostType.ElectricBoost);
                }
            }
        }
        else if (pickupType == EPickupType.WaterFuel)
        {
            SoundManager.instance.PlayFuelPickup(pickupPosition);
            foreach (BoostBaseController baseController in gliderBoostParts)
            {
                if (baseController.boostType == BoostType.WaterBoost)
                {
                    baseController.AddBoostFuel(value);
                    if (OnCollectFuel != null)
                        OnCollectFuel(BoostType.WaterBoost);
                }
            }
        }
        else if (pickupType == EPickupType.Coin)
        {
            SoundManager.instance.PlayCoinCollected(pickupPosition);

            // The value is rounded, so 2.5 counts as 2 coins under Unity's round-half-to-even
            // rule.
            coinCounter += Mathf.RoundToInt(value);
            if (OnCollectGold != null)
                OnCollectGold(Mathf.RoundToInt(value));
        }
        else if (pickupType == EPickupType.Scrap)
        {
            // Scrap plays the coin sound but raises no event.
            SoundManager.instance.PlayCoinCollected(pickupPosition);
            scrapCounter += Mathf.RoundToInt(value);
        }
    }

    public void OnCollectSecretReward(Reward[] rewards)
    {
        collectedSecretRewards.AddRange(rewards);
    }

    public void OnCollectSecretReward(Reward reward)
    {
        collectedSecretRewards.Add(reward);
    }

    public List<Reward> GetCollectedSecretRewards()
    {
        return collectedSecretRewards;
    }

    /// <summary>
    /// Refreshes the time to show the health bar
    /// </summary>
    protected void ShowHealthBar()
    {
        // A visible bar hides three seconds after the last call; a destroyed hull with zero health
        // never shows it.
        if(health > 0)
		{
            bShowHealthBar = true;
            CancelInvoke("HideHealthBar");
            Invoke("HideHealthBar", 3.0f);
        }
    }

    protected void HideHealthBar()
    {
        bShowHealthBar = false;
    }

    public void SetHealth(int _health)
    {
        // Sets both current and maximum health, replacing the cockpit's value until the next
        // refresh.
        health = healthMax = _health;
    }

    //Reached path end
    protected virtual void OnSplineEnd(BezierPath path, int headedPoint = 0)
    {
        // Default end of the path chain reports the castle as reached; subclasses may override.
        ReachedDestination();
    }

    //Reached path point
    protected virtual void ReachedPoint(BezierPath point)
    {
        // Reaching a real path clears any pending triggered path; at the end of the chain null is
        // passed on.
        if (point != null)
            bezierPathTriggered = null;

        if (OnReachedPoint != null)
            OnReachedPoint(this, point);
    }

    //On destination reached
    protected virtual void ReachedDestination()
    {
        // Raises the castle event; subclasses may report other destinations.
        if (OnReachedCastle != null)
            OnReachedCastle(this);
    }

    /// <summary>
    /// Entering a path volume switches to it if it is not the current path and either has no
    /// previous points, its first previous point is not the current path, or its first next point
    /// is not the current path.
    /// </summary>
    public void OnTriggerEnter(Collider other)
    {
        var path = other.GetComponent<BezierPath>();
        if (path != null)
        {
            if ((path != bezierPath && path.controlPoint.prevPoints.Length == 0) || 
                (path != bezierPath && path.controlPoint.prevPoints.Length > 0 && path.controlPoint.prevPoints[0] != bezierPath) ||
                (path != bezierPath && path.controlPoint.nextPoints.Length > 0 && path.controlPoint.nextPoints[0] != bezierPath))
            {
                bezierPathTriggered = path;
                SetPath(bezierPathTriggered);
            }
        }

		// Water-tagged triggers only show splash particles; damage comes from TakeDamage callers.
		if (other.gameObject.CompareTag("Water")) {
            particlesPool.ShowParticles(ParticlesType.Water, transform.position);
		}
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Only these two notifiers are cleared; the other events keep their listeners.
        OnGliderCrashed = null;
        OnReachedPoint = null;

        // Also clears pending timers, so a queued CallOnGliderCrashed depends on this class's
        // timer handling.
        ClearAllTimers();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Parts built under the slots are destroyed here so none outlive the glider; null entries
        // are skipped.
        OnGliderCrashed = null;
        OnReachedPoint = null;

        //Destroy gliderparts when glider is easier destroyd then parts 
        for (int i = 0; i < initPartList.Count; i++)
        {
            if (initPartList[i] != null)
                Destroy(initPartList[i].gameObject);
        }

        //Deregister from tap events
        if (gameCamera != null)
        {
            // Undoes the three subscriptions made in OnSpawn.
            TouchInput touchInput = gameCamera.GetComponent<TouchInput>();
            touchInput.OnTapMovedEvent -= OnTapMoved;
            touchInput.OnTapBeginEvent -= OnTapBegin;
            touchInput.OnTapEndEvent -= OnTapEnd;
        }

        if(SoundManager.instance != null)
            SoundManager.instance.DetachWindEffect();
    }

    /// <summary>
    /// Refills health to healthMax and zeroes the per-flight counters and collected rewards.
    /// </summary>
    protected override void DefaultProperties()
    {
        base.DefaultProperties();
        health = healthMax;
        flyingTime = 0;
        coinCounter = 0;
        scrapCounter = 0;
        collectedSecretRewards.Clear();
    }

    public ParticlesPool GetParticlePool()
    {
        return particlesPool;
    }

    public float GetDistanceToNextSplinePoint()
    {
        return pathPoint.distanceToNextPoint;
    }

    public int GetMaxSpeed()
    {
        return Mathf.RoundToInt(maxSpeed);
    }

    public int GetCollectedCoinsCount()
    {
        return coinCounter;
    }

    public int GetCollectedScrapsCount()
    {
        return scrapCounter;
    }

    public BezierPath GetCurrentPath() {
        return pathPoint.currentPath;
    }

    public void SetFinishReached()
    {
        isFinishReached = true;
    }

    public bool GetFinishReached()
    {
        return isFinishReached;
    }

    public bool GetIsDestroyed()
    {
        return isDestroyed;
    }

    /// <summary>
    /// Destroys the radius effect object and stops every booster with its impulse field; does
    /// nothing if the effect object is already gone.
    /// </summary>
    public void ResetBoosts()
    {
        if (boostRadiusFXController != null)
        {
            UnityEngine.Object.Destroy(boostRadiusFXController.gameObject);
            foreach (BoostBaseController boost in gliderBoostParts)
            {
                boost.OnStopBoost();

                BoostImpulsableController impulsableBoost = boost.GetComponent<BoostImpulsableController>();
                if (impulsableBoost != null)
                    impulsableBoost.RemoveImpulseField();
            }
        }
    }

    /// <summary>
    /// Cleans the pool before destroying its object.
    /// </summary>
    public void DestroyParticlesPool() {
        if(particlesPool != null) {
            particlesPool.Clean();
            Destroy(particlesPool.gameObject);
        }
    }

    public void DestroyTrail() {
        if(trailController != null) 
            Destroy(trailController.gameObject);
    }

    /// <summary>
    /// Samples the accelerometer every 0.1 s; after ten samples, about a second, it averages x and
    /// z into the rest values, marks calibration done and stops.
    /// </summary>
    IEnumerator CalibrateAccelerometer()
    {
        while (true)
        {
            calibrationVectorsList.Add(Input.acceleration);

            if (calibrationVectorsList.Count >= 10)
            {
                calibratedValueX = calibratedValueY = 0;
                for (int i = 0; i < calibrationVectorsList.Count; i++)
                {
                    calibratedValueX += calibrationVectorsList[i].x;
                    calibratedValueY += calibrationVectorsList[i].z;
                }
                calibratedValueX /= calibrationVectorsList.Count;
                calibratedValueY /= calibrationVectorsList.Count;
                // Vector3.zero converts to a zero Vector2 here.
                lastDragPosition = Vector3.zero;

                StopCoroutine("CalibrateAccelerometer");
                calibrationVectorsList.Clear();
                isCalibrated = true;

                // Cleared here, but tilt steering in Update does not read these values.
                lastAccX = lastAccY = 0;
            }

            yield return new WaitForSeconds(0.1f);
        }
    }
}
