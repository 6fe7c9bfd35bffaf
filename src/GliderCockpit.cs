/*
 * Animates a glider's control surfaces and damaged parts each frame from the roll, pitch and speed
 * passed in through OnSetGliderCurrentParams, and makes the camera pivot trail the glider.
 * OnInitPart must run first. It builds the slot lookup, gathers the child GliderPart components,
 * records the pivot offset and clears the destroyed flag; until then that flag keeps Update away
 * from the slot dictionary. OnSetGliderCurrentParams stores the flight values that Update and
 * FixedUpdate read, and passes the speed on to each part. After OnGliderDestroyed the wing
 * animation and camera smoothing stop, but FixedUpdate still writes the last smoothed position to
 * the pivot.
 */
using System.Collections.Generic;
using UnityEngine;

public class GliderCockpit : MonoBehaviour
{
    [Header("Scene references")]
    public GliderSlots[] gliderSlots; //Need for OnInitPart components. Set in gamemanager scene
    /// <summary>
    /// Keyed by slotGroup and filled in OnInitPart. Add throws if two gliderSlots entries share a
    /// group, and Update indexes FrontLeftWings, FrontRightWings, BackLeftWings, BackRightWings and
    /// BackStabilizers directly, so each of those groups must be present or the lookup throws.
    /// </summary>
    private Dictionary<GliderSlotGroup, GliderSlots> runtimeGliderSlots;
    /// <summary>
    /// A snapshot of the child parts taken in OnInitPart; parts attached later are only seen if
    /// OnInitPart runs again.
    /// </summary>
    private GliderPart[] currentGliderParts;
    
    public Transform cameraPivotPoint;
    public Transform pilotPivotPoint;
    [Header("Cockpit params")]
    public float resistanceFactor;
    public float liftFactor;
    public float maxHealth;

	private float rollAngle;
	private float pitchAngle;

	private float currentCameraSpeed; //Need for camera keep up with
	private float currentGliderForwardSpeed; //Need for gui

    /// <summary>
    /// Starts true so that Update skips the slot lookups until OnInitPart has built
    /// runtimeGliderSlots.
    /// </summary>
    private bool isDestroyed = true; 


	/// <summary>
	/// The pivot's local position at the last refresh. FixedUpdate converts it to world space every
	/// step, so the smoothing target moves and turns with the glider.
	/// </summary>
	private Vector3 cameraPivotInitOffset;
	private Vector3 cameraPivotCurrentPosition;

	private GliderBaseController glider;

    private void Awake()
    {

    }

    //Need to start after initial gliders parts was created
    public void OnInitPart(GliderBaseController baseController)
    {
        glider = baseController;

        isDestroyed = false;

        runtimeGliderSlots = new Dictionary<GliderSlotGroup, GliderSlots>();
        for (int i = 0; i < gliderSlots.Length; i++)
        {
            runtimeGliderSlots.Add(gliderSlots[i].slotGroup, gliderSlots[i]);
        }

        currentGliderParts = transform.GetComponentsInChildren<GliderPart>();

        // The offset is read from wherever the pivot sits now, so this call has to come after the
        // parts are in place.
        OnRefreshCameraPivot();
    }

    //When part changed need to change camera position
    public void OnRefreshCameraPivot()
    {
        cameraPivotInitOffset = cameraPivotPoint.transform.localPosition;
        // Resetting the smoothed position to the pivot's current world position makes the trailing
        // start from there rather than easing in from an old point.
        cameraPivotCurrentPosition = cameraPivotPoint.transform.position;
    }

	void Update()
    {
        if (!isDestroyed)
        {
            //Moves wings by roll angle
            GliderSlots frontLeftWingGliderSlot = runtimeGliderSlots[GliderSlotGroup.FrontLeftWings];
            for(int i=0; i < frontLeftWingGliderSlot.slots.Length; i++)
            {
                Quaternion cLocalRot = frontLeftWingGliderSlot.slots[i].localRotation;
                // The left front wings aim at -rollAngle*45 degrees about local X and the right
                // ones at +rollAngle*45, so the two sides tilt in opposite directions; rollAngle
                // 0.5 gives -22.5 and +22.5. The factor 6*deltaTime closes about a tenth of the
                // remaining gap per frame at 60 fps, and Quaternion.Lerp clamps it, so any frame
                // longer than 1/6 s snaps straight to the target.
                frontLeftWingGliderSlot.slots[i].localRotation = Quaternion.Lerp(cLocalRot, Quaternion.Euler(-rollAngle * 45, 0f, 0f), 6f * Time.deltaTime);
            }

            //right
            GliderSlots frontRightWingGliderSlot = runtimeGliderSlots[GliderSlotGroup.FrontRightWings];
            for (int i = 0; i < frontRightWingGliderSlot.slots.Length; i++)
            {
                Quaternion cLocalRot = frontRightWingGliderSlot.slots[i].localRotation;
                frontRightWingGliderSlot.slots[i].localRotation = Quaternion.Lerp(cLocalRot, Quaternion.Euler(rollAngle * 45,0f, 0f), 6f * Time.deltaTime);
            }

            //Moves wings by pitch angle
            GliderSlots backLeftWingGliderSlot = runtimeGliderSlots[GliderSlotGroup.BackLeftWings];
            for (int i = 0; i < backLeftWingGliderSlot.slots.Length; i++)
            {
                Quaternion cLocalRot = backLeftWingGliderSlot.slots[i].localRotation;
                // Both rear wing groups share the target pitchAngle*50 about X and ease faster at
                // 10*deltaTime; pitchAngle 0.2 aims at 10 degrees.
                backLeftWingGliderSlot.slots[i].localRotation = Quaternion.Lerp(cLocalRot, Quaternion.Euler(pitchAngle * 50, 0f, 0f), 10f * Time.deltaTime);
            }

            //right
            GliderSlots backRightWingGliderSlot = runtimeGliderSlots[GliderSlotGroup.BackRightWings];
            for (int i = 0; i < backRightWingGliderSlot.slots.Length; i++)
            {
                Quaternion cLocalRot = backRightWingGliderSlot.slots[i].localRotation;
                backRightWingGliderSlot.slots[i].localRotation = Quaternion.Lerp(cLocalRot, Quaternion.Euler(pitchAngle * 50, 0f, 0f), 10f * Time.deltaTime);
            }

            GliderSlots backStabilizersWingGliderSlot = runtimeGliderSlots[GliderSlotGroup.BackStabilizers];
            for (int i = 0; i < backStabilizersWingGliderSlot.slots.Length; i++)
            {
                Quaternion cLocalRot = backStabilizersWingGliderSlot.slots[i].localRotation;
                // Stabilizers yaw about Y by -rollAngle*60 and keep a fixed -90 about Z, so
                // rollAngle 0.5 aims at (0, -30, -90).
                backStabilizersWingGliderSlot.slots[i].localRotation = Quaternion.Lerp(cLocalRot, Quaternion.Euler(0, -rollAngle * 60, -90f), 10f * Time.deltaTime);
            }

            //Need for visual simulation of wing loss.
            for (int i = 0; i < currentGliderParts.Length; i++)
            {
                float healthPercent = currentGliderParts[i].HealthPercent;
                // Destroyed parts report -1 and are skipped here, and so is a part at exactly zero
                // health.
                if(healthPercent > 0f)
                {
                    // Wobble about X only. Perlin noise minus 0.5 gives roughly -0.5 to 0.5,
                    // scaled by damage (1 - health) and by speed clamped to 0..8, then doubled.
                    // The noise is sampled at the rate damage*clamp(speed,1,4), so worse damage
                    // shakes both wider and faster. With health 0.5 and speed 8 the swing reaches
                    // about 0.5*0.5*8*2 = 4 degrees, sampled at 2 units per second.
                    currentGliderParts[i].transform.localEulerAngles = new Vector3((Mathf.PerlinNoise((1f-healthPercent) * Mathf.Clamp(currentGliderForwardSpeed,1f,4f)  * Time.time,0f) - 0.5f) * (1f - healthPercent) * Mathf.Clamp(currentGliderForwardSpeed, 0f, 8f) * 2f, currentGliderParts[i].transform.localEulerAngles.y, currentGliderParts[i].transform.localEulerAngles.z);
                }
            }
        }
    }

    private void FixedUpdate()
    {
        // The lerp factor is currentCameraSpeed squared times the step, so faster flight pulls the
        // pivot toward its target much harder. Speed 3 with a 0.02 s step gives 9*0.02 = 0.18;
        // once speed squared times the step reaches 1, Vector3.Lerp clamps and the pivot snaps.
        if (!isDestroyed)
        {
            //Need for rotate camera after glider
            cameraPivotCurrentPosition = Vector3.Lerp(cameraPivotCurrentPosition, transform.TransformPoint(cameraPivotInitOffset) , currentCameraSpeed * currentCameraSpeed *Time.deltaTime);
        }
        // This runs even after destruction, which leaves the pivot at the last smoothed world
        // position instead of following the cockpit.
        cameraPivotPoint.transform.position = cameraPivotCurrentPosition;
    }

    //Updates glider params that need to invoke from gamemanager (current rotation and speed)
    public void OnSetGliderCurrentParams(float currentRollAngle, float currentPitchAngle, float currentGliderSpeed, float currentRigidbodyVelocity)
    {
        rollAngle = currentRollAngle;
        pitchAngle = currentPitchAngle;

        // Camera speed is 1 plus the glider speed plus four times the rigidbody value; 2 and 0.5
        // give 1 + 2 + 2 = 5, which FixedUpdate squares.
        currentCameraSpeed = 1f + currentGliderSpeed + currentRigidbodyVelocity * 4f;
        currentGliderForwardSpeed = currentGliderSpeed;

        // Each part's wear is applied inside this call, so parts only wear down while the flight
        // values keep being sent.
        for(int i =0; i < currentGliderParts.Length; i++)
        {
            currentGliderParts[i].OnUpdateGliderParams(currentGliderSpeed);
        }
    }

    //Fix update when cockpit and other parts was destroyed
    public void OnGliderDestroyed()
    {
        isDestroyed = true;
    }

    public Vector3 GetCurrentCameraPivotPoint()
    {
        return cameraPivotPoint.position;
    }

    public float GetAirResistanceFactor()
    {
        return resistanceFactor;
    }
    public float GetLiftFactor()
    {
        return liftFactor;
    }

    public float GetMaxHealth()
    {
        return maxHealth;
    }
}
