/*
 * Builds a three-trolley carousel in the menu scene and shows one cockpit instance per saved
 * glider on it. Awake creates the trolleys and cockpits, puts the last active glider on the centre
 * trolley and its neighbours on the side trolleys, and hides the rest. A left or right switch
 * plays the trolleys' sliding clips, then a coroutine swings the trailing trolley round to the far
 * side; with more than three gliders it swaps in the next glider halfway through. Two indices,
 * currentCenterTrolley and currentCenterGlider, track what sits in the middle, and
 * areTrolleysRolling blocks new switches until the swing ends. Other calls raise or lower the
 * centre trolley, launch the centre glider and hand control to MainMenuController, or detach and
 * reattach the active cockpit.
 */
using UnityEngine;
using System.Collections;

public class MenuTrolleysController : MonoBehaviour {

    public GameObject trolleyPrefab;
    /// <summary>
    /// Plays "MechanizmGlownyDol" together with the centre trolley when the level changes.
    /// </summary>
    public GameObject verticalTrolley;
    public Animation backgroundGears1;
    public Animation backgroundGears2;
    /// <summary>
    /// Its animation carries the centre cockpit during launch.
    /// </summary>
    public GameObject gliderStarter;

    /// <summary>
    /// One instance per saved glider, indexed the same way as SaveGameController's glider indices.
    /// </summary>
    private GameObject[] gliderCockpits;
    /// <summary>
    /// Each trolley keeps its array index while its slot changes: the centre one is
    /// currentCenterTrolley, (currentCenterTrolley+1)%3 is on the right and
    /// (currentCenterTrolley+2)%3 on the left, so at start trolley 0 is left, 1 centre and 2 right.
    /// </summary>
    private GameObject[] trolleys;
    private int currentCenterTrolley;
    private int currentCenterGlider;

    private MainMenuController mainMenuController;
    /// <summary>
    /// True while OnAnimateOutsideTrolley runs; OnTopLevelGliderSwitched ignores input while it is
    /// set.
    /// </summary>
    private bool areTrolleysRolling;

    /// <summary>
    /// Written by ExcludeRenderCockpit and read back by IncludeRenderCockpit, so Include only works
    /// after an Exclude.
    /// </summary>
    private Transform tempParent;
    private Quaternion tempRotation;

    /// <summary>
    /// Each holds the one cloth created in OnInitGliderCockpits for that locked cockpit; it stays
    /// null when that cockpit is absent or unlocked.
    /// </summary>
    private GameObject whiteSheetFalcon = null;
    private GameObject whiteSheetVolatus = null;

    void Awake()
    {
        // Needs an object named "MainMenuController" in the scene, and it is called back at the
        // end of OnInitGliderCockpits.
        mainMenuController = GameObject.Find("MainMenuController").GetComponent<MainMenuController>();

        trolleys = new GameObject[3];

        //Create trolleys
        for (int trolleyIndex = 0; trolleyIndex < trolleys.Length; trolleyIndex++)
        {
            trolleys[trolleyIndex] = Instantiate(trolleyPrefab);
            trolleys[trolleyIndex].transform.SetParent(this.transform);
            // The prefab's own position is used as the local offset, so all three trolleys start
            // stacked at the centre spot.
            trolleys[trolleyIndex].transform.localPosition = trolleyPrefab.transform.position;
            trolleys[trolleyIndex].transform.localRotation = Quaternion.identity;
        }

        //Init left trolley
        Animation trolleyAnimation = trolleys[0].GetComponent<Animation>();
        // Sampling the clip at its end while it is briefly enabled snaps trolley 0 into the left
        // pose without playing it; disabling it afterwards keeps the clip from overriding later
        // poses.
        trolleyAnimation["MechanizmGlownyLewo"].normalizedTime = 1.0f;
        trolleyAnimation["MechanizmGlownyLewo"].enabled = true;
        trolleyAnimation["MechanizmGlownyLewo"].weight = 1.0f;
        trolleyAnimation.Sample();
        trolleyAnimation["MechanizmGlownyLewo"].enabled = false;

        //Init right trolley
        trolleyAnimation = trolleys[2].GetComponent<Animation>();
        // Same snap for trolley 2, using the end of the right clip to place it in the right slot.
        trolleyAnimation["MechanizmGlownyPrawo"].normalizedTime = 1.0f;
        trolleyAnimation["MechanizmGlownyPrawo"].enabled = true;
        trolleyAnimation["MechanizmGlownyPrawo"].weight = 1.0f;
        trolleyAnimation.Sample();
        trolleyAnimation["MechanizmGlownyPrawo"].enabled = false;

        //Init current trolleys to render
        currentCenterTrolley = 1;

        areTrolleysRolling = false;

        // This runs after the trolleys exist, because it parents cockpits to their pivots.
        OnInitGliderCockpits();
    }

    void OnInitGliderCockpits()
    {
        gliderCockpits = new GameObject[SaveGameController.instance.GetGlidersCount()];
        currentCenterGlider = SaveGameController.instance.GetLastActiveGliderIndex();
        // Neighbours wrap round only with three or more gliders; e.g. with 5 gliders and centre 0,
        // left becomes 4 and right 1, while with 2 gliders left stays -1 and so matches no glider.
        int leftGliderIndex = currentCenterGlider - 1;
        if (leftGliderIndex < 0 && gliderCockpits.Length > 2)
        {
            leftGliderIndex = gliderCockpits.Length - 1;
        }
        int rightGliderIndex = currentCenterGlider + 1;
        if (rightGliderIndex >= gliderCockpits.Length && gliderCockpits.Length > 2)
        {
            rightGliderIndex = 0;
        }

        for (int gliderIndex = 0; gliderIndex < gliderCockpits.Length; gliderIndex++)
        {
            // CurrentGliderBuild has to be set to each glider's cockpit before the reference is
            // fetched, since the same call returns a different prefab per glider.
            CurrentGliderBuild.instance.OnSetCurrentCockpit(SaveGameController.instance.GetGliderCockpit(gliderIndex));
            gliderCockpits[gliderIndex] = Instantiate(CurrentGliderBuild.instance.OnGetGliderCockpitReference(true));

            if (gliderIndex == leftGliderIndex)
            {
                // Platform number equals trolley array index here, which still matches the
                // left/centre/right slots because no rotation has happened yet.
                gliderCockpits[gliderIndex].transform.SetParent(GetPlatformGliderPivot(0));
            }
            else if (gliderIndex == currentCenterGlider)
            {
                gliderCockpits[gliderIndex].transform.SetParent(GetPlatformGliderPivot(1));
            }
            else if (gliderIndex == rightGliderIndex)
            {
                gliderCockpits[gliderIndex].transform.SetParent(GetPlatformGliderPivot(2));
            }
            else
            {
                // Gliders beyond the three visible ones are parked inactive under this object
                // until OnSwapOutsideGlider brings them onto a trolley.
                gliderCockpits[gliderIndex].transform.SetParent(this.transform);
                gliderCockpits[gliderIndex].SetActive(false);
            }
			gliderCockpits[gliderIndex].transform.localPosition = Vector3.zero;
			gliderCockpits[gliderIndex].transform.localRotation = Quaternion.identity;

            // The index suffix keeps instances of the same cockpit apart by name.
            gliderCockpits[gliderIndex].name = gliderCockpits[gliderIndex].name + " " + gliderIndex.ToString();

            string gliderCockpitName = SaveGameController.instance.GetGliderCockpit(gliderIndex);
            if ( ( gliderCockpitName.CompareTo( "C.Falcon" ) == 0 && !SaveGameController.instance.IsCockpitUnlocked(gliderCockpitName) ) )
            {
                // A locked "C.Falcon" cockpit is hidden and a cloth is placed on its platform
                // instead; the cloth is shown only when the cockpit was given a trolley pivot, not
                // when it was parked.
                whiteSheetFalcon = Instantiate(Resources.Load("GliderParts/EmptySlotCloth", typeof(GameObject))) as GameObject;
                whiteSheetFalcon.transform.SetParent(gliderCockpits[gliderIndex].transform.parent, false);
                whiteSheetFalcon.SetActive(gliderCockpits[gliderIndex].transform.parent != transform);
                gliderCockpits[gliderIndex].SetActive(false);
            }

            if ( ( gliderCockpitName.CompareTo( "C.Volatus" ) == 0 && !SaveGameController.instance.IsCockpitUnlocked(gliderCockpitName) ) )
            {
                whiteSheetVolatus = Instantiate(Resources.Load("GliderParts/EmptySlotCloth", typeof(GameObject))) as GameObject;
                whiteSheetVolatus.transform.SetParent(gliderCockpits[gliderIndex].transform.parent, false);
                whiteSheetVolatus.SetActive(gliderCockpits[gliderIndex].transform.parent != transform);
                gliderCockpits[gliderIndex].SetActive(false);
            }
        }

        // With fewer than three gliders some pivots get no cockpit, so each empty pivot gets an
        // unreferenced cloth instance.
        if (gliderCockpits.Length<3){
            for (int i = 0; i<3; i++){
                Transform t = GetPlatformGliderPivot(i);
                if (t.childCount==0){
                    Instantiate(Resources.Load("GliderParts/EmptySlotCloth", typeof(GameObject)) as GameObject, t, false);
                }
            }
        }

        mainMenuController.OnTrolleyControllerInit();
    }

    void Start()
    {
    }

    /// <summary>
    /// Plays the descent clip forward from its start on both the centre trolley and the vertical
    /// trolley.
    /// </summary>
    public void OnSwitchedToBottomLevel()
    {
        Animation trolleyAnimation = trolleys[currentCenterTrolley].GetComponent<Animation>();
        trolleyAnimation["MechanizmGlownyDol"].speed = 1;
        trolleyAnimation["MechanizmGlownyDol"].normalizedTime = 0.0f;
        trolleyAnimation.Play("MechanizmGlownyDol");

        trolleyAnimation = verticalTrolley.GetComponent<Animation>();
        trolleyAnimation["MechanizmGlownyDol"].speed = 1;
        trolleyAnimation["MechanizmGlownyDol"].normalizedTime = 0.0f;
        trolleyAnimation.Play("MechanizmGlownyDol");

        SoundManager.instance.PlayGliderPlatformElevate(true);
    }

    /// <summary>
    /// Plays the same clip backward from its end, which reverses the descent.
    /// </summary>
    public void OnSwitchedToTopLevel()
    {
        Animation trolleyAnimation = trolleys[currentCenterTrolley].GetComponent<Animation>();
        trolleyAnimation["MechanizmGlownyDol"].speed = -1;
        trolleyAnimation["MechanizmGlownyDol"].normalizedTime = 1.0f;
        trolleyAnimation.Play("MechanizmGlownyDol");

        trolleyAnimation = verticalTrolley.GetComponent<Animation>();
        trolleyAnimation["MechanizmGlownyDol"].speed = -1;
        trolleyAnimation["MechanizmGlownyDol"].normalizedTime = 1.0f;
        trolleyAnimation.Play("MechanizmGlownyDol");

        SoundManager.instance.PlayGliderPlatformElevate(false);
    }

    /// <summary>
    /// Shifts the carousel left: the centre trolley slides into the left pose, the right trolley
    /// plays its right clip in reverse back to the centre, and the old left trolley swings round to
    /// the right in the coroutine.
    /// </summary>
    void OnAnimateTrolleysToLeft()
    {
        //background gears animation
        backgroundGears1[backgroundGears1.clip.name].speed = 1.0f;
        backgroundGears1[backgroundGears1.clip.name].normalizedTime = 0.0f;
        backgroundGears1.Play();
        backgroundGears2[backgroundGears2.clip.name].speed = 1.0f;
        backgroundGears2[backgroundGears2.clip.name].normalizedTime = 0.0f;
        backgroundGears2.Play();

        Animation trolleyAnimation = trolleys[currentCenterTrolley].GetComponent<Animation>();
        trolleyAnimation["MechanizmGlownyLewo"].speed = 1.0f;
        trolleyAnimation["MechanizmGlownyLewo"].normalizedTime = 0.0f;
        trolleyAnimation.Play("MechanizmGlownyLewo");

        trolleyAnimation = trolleys[(currentCenterTrolley+1)%3].GetComponent<Animation>();
        trolleyAnimation["MechanizmGlownyPrawo"].speed = -1.0f;
        trolleyAnimation["MechanizmGlownyPrawo"].normalizedTime = 1.0f;
        trolleyAnimation.Play("MechanizmGlownyPrawo");

        // The coroutine is given the centre values from before this move, so it must start before
        // the indices below change.
        StartCoroutine(OnAnimateOutsideTrolley(-1.0f, currentCenterTrolley, currentCenterGlider));
        currentCenterTrolley = (currentCenterTrolley + 1) % 3;
        // With three or more gliders the index wraps by glider count; otherwise it cycles 0→1→2→0
        // over the three platforms, e.g. with 2 gliders 1 becomes 2.
        currentCenterGlider = gliderCockpits.Length >= 3 ? (currentCenterGlider + 1) % gliderCockpits.Length : currentCenterGlider + 1 <= 2 ? currentCenterGlider + 1 : 0;
    }

    /// <summary>
    /// Mirror of the left move: the left trolley reverses into the centre, the centre trolley
    /// slides right, and the old right trolley swings round to the left.
    /// </summary>
    void OnAnimateTrolleysToRight()
    {
        backgroundGears1[backgroundGears1.clip.name].speed = -1.0f;
        backgroundGears1[backgroundGears1.clip.name].normalizedTime = 1.0f;
        backgroundGears1.Play();
        backgroundGears2[backgroundGears2.clip.name].speed = -1.0f;
        backgroundGears2[backgroundGears2.clip.name].normalizedTime = 1.0f;
        backgroundGears2.Play();


        // Wraps 0 to 2, so with centre 0 the left trolley is 2.
        int leftTrolleyIndex = currentCenterTrolley - 1 >= 0 ? currentCenterTrolley - 1 : 2;
        Animation trolleyAnimation = trolleys[leftTrolleyIndex].GetComponent<Animation>();
        trolleyAnimation["MechanizmGlownyLewo"].speed = -1.0f;
        trolleyAnimation["MechanizmGlownyLewo"].normalizedTime = 1.0f;
        trolleyAnimation.Play("MechanizmGlownyLewo");

        trolleyAnimation = trolleys[currentCenterTrolley].GetComponent<Animation>();
        trolleyAnimation["MechanizmGlownyPrawo"].speed = 1.0f;
        trolleyAnimation["MechanizmGlownyPrawo"].normalizedTime = 0.0f;
        trolleyAnimation.Play("MechanizmGlownyPrawo");

        StartCoroutine(OnAnimateOutsideTrolley(1.0f, currentCenterTrolley, currentCenterGlider));
        currentCenterTrolley = leftTrolleyIndex;
        // Steps back one glider; at 0 it wraps to the last glider when there are at least three,
        // otherwise to platform slot 2.
        currentCenterGlider = currentCenterGlider - 1 >= 0 ? currentCenterGlider - 1 : gliderCockpits.Length >= 3 ? gliderCockpits.Length - 1 : 2;
    }

    /// <summary>
    /// Swings the trailing trolley round the back over the length of the left clip while the other
    /// two slide, then poses it in the opposite side slot and clears areTrolleysRolling.
    /// </summary>
    IEnumerator OnAnimateOutsideTrolley(float direction, int centerTrolley, int centerGlider)
    {
        areTrolleysRolling = true;

        bool isGliderSwapped = false;

        //rotate trolleys
        int outsideTrolleyIndex = direction < 0 ? (centerTrolley - 1) % 3 : (centerTrolley + 1) % 3;
        if (outsideTrolleyIndex < 0)
        {
            outsideTrolleyIndex = 2;
        }
        Animation trolleyAnimation = trolleys[outsideTrolleyIndex].GetComponent<Animation>();
        float animationTime = trolleyAnimation["MechanizmGlownyLewo"].length;
        // Sampling the left clip at time 0 resets the trolley to its start pose before it is
        // rotated by hand.
        trolleyAnimation["MechanizmGlownyLewo"].time = 0.0f;
        trolleyAnimation["MechanizmGlownyLewo"].enabled = true;
        trolleyAnimation["MechanizmGlownyLewo"].weight = 1.0f;
        trolleyAnimation.Sample();
        trolleyAnimation["MechanizmGlownyLewo"].enabled = false;

        float currentTime = 0;
        float currentAngle = 0;
        while (currentTime < animationTime)
        {
            currentTime += Time.deltaTime;

            if (currentTime < (animationTime * 0.5f))
            {
                // With direction -1 the angle goes from -60 to -90 over the first half; with +1
                // from 60 to 90.
                currentAngle = ((currentTime / animationTime) * 60.0f * direction) + (60.0f * direction);
            }
            else
            {
                // Runs once, on the first frame past the halfway point, so the glider change
                // happens mid-swing.
                if (!isGliderSwapped)
                {
                    isGliderSwapped = true;
                    OnSwapOutsideGlider(direction, outsideTrolleyIndex, centerGlider);
                }

                // Second half runs from the opposite side back toward it: direction -1 goes +90 to
                // +60, direction +1 goes -90 to -60.
                currentAngle = ((1.0f - (currentTime / animationTime)) * -60.0f * direction) - (60.0f * direction);
            }

            trolleys[outsideTrolleyIndex].transform.eulerAngles = new Vector3(0.0f, currentAngle, 0.0f);

            yield return null;
        }
        // Rotation is reset and the final slot comes from the clip pose: a left move ends at the
        // end of the right clip, a right move at the end of the left clip.
        trolleys[outsideTrolleyIndex].transform.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);

        string animationClip = direction < 0.0f ? "MechanizmGlownyPrawo" : "MechanizmGlownyLewo";
        trolleyAnimation[animationClip].normalizedTime = 1.0f;
        trolleyAnimation[animationClip].enabled = true;
        trolleyAnimation[animationClip].weight = 1.0f;
        trolleyAnimation.Sample();
        trolleyAnimation[animationClip].enabled = false;

        areTrolleysRolling = false;
    }

    /// <summary>
    /// With more than three gliders, hides the glider leaving on the outside trolley and puts the
    /// glider two steps from the old centre in its place, so the trolley arrives with the next
    /// neighbour.
    /// </summary>
    void OnSwapOutsideGlider(float direction, int outsideTrolleyIndex, int centerGlider)
    {
        // With three or fewer gliders each one already has its own trolley, so nothing changes.
        if (gliderCockpits.Length <=3){
            return;
        }

        int outsideGliderIndex = direction < 0 ? centerGlider - 1 : (centerGlider + 1) % gliderCockpits.Length;

        if (outsideGliderIndex < 0)
        {
           outsideGliderIndex = gliderCockpits.Length - 1;
        }
        // Example with 5 gliders and old centre 0: a right move (+1) removes glider 1 and brings
        // in -2→3, a left move (-1) removes glider 4 and brings in 2.
        int swapGliderIndex = direction < 0 ? (centerGlider + 2) % gliderCockpits.Length : centerGlider - 2;
        if (swapGliderIndex < 0)
        {
            swapGliderIndex = gliderCockpits.Length - Mathf.Abs(swapGliderIndex);
        }
        // The glider leaving is parked inactive under this object, the same state as the hidden
        // gliders from initialisation.
        gliderCockpits[outsideGliderIndex].transform.SetParent(this.transform);
        gliderCockpits[outsideGliderIndex].SetActive(false);

        string gliderCockpitName = SaveGameController.instance.GetGliderCockpit(outsideGliderIndex);
        // If the glider leaving was covered by a cloth, the cloth is parked and hidden too.
        if ( ( gliderCockpitName.CompareTo( "C.Falcon" ) == 0 && !SaveGameController.instance.IsCockpitUnlocked(gliderCockpitName) ) && whiteSheetFalcon != null)
        {
            whiteSheetFalcon.transform.SetParent(this.transform);
            whiteSheetFalcon.SetActive(false);
        }
        if ( ( gliderCockpitName.CompareTo( "C.Volatus" ) == 0 && !SaveGameController.instance.IsCockpitUnlocked(gliderCockpitName) ) && whiteSheetVolatus != null)
        {
            whiteSheetVolatus.transform.SetParent(this.transform);
            whiteSheetVolatus.SetActive(false);
        }

        gliderCockpitName = SaveGameController.instance.GetGliderCockpit(swapGliderIndex);
        // A locked "C.Falcon" or "C.Volatus" arrives as its cloth while its cockpit stays
        // inactive; any other glider's cockpit is shown on the pivot.
        if ( ( gliderCockpitName.CompareTo( "C.Falcon" ) == 0 && !SaveGameController.instance.IsCockpitUnlocked(gliderCockpitName) ) )
        {
            whiteSheetFalcon.transform.SetParent(GetPlatformGliderPivot(outsideTrolleyIndex));
            whiteSheetFalcon.SetActive(true);
            whiteSheetFalcon.transform.localPosition = Vector3.zero;
            whiteSheetFalcon.transform.localRotation = Quaternion.identity;
        }
        else if ( ( gliderCockpitName.CompareTo( "C.Volatus" ) == 0 && !SaveGameController.instance.IsCockpitUnlocked(gliderCockpitName) ) )
        {
            whiteSheetVolatus.transform.SetParent(GetPlatformGliderPivot(outsideTrolleyIndex));
            whiteSheetVolatus.SetActive(true);
            whiteSheetVolatus.transform.localPosition = Vector3.zero;
            whiteSheetVolatus.transform.localRotation = Quaternion.identity;
        }
        else
        {
            gliderCockpits[swapGliderIndex].transform.SetParent(GetPlatformGliderPivot(outsideTrolleyIndex));
            gliderCockpits[swapGliderIndex].SetActive(true);

            gliderCockpits[swapGliderIndex].transform.localPosition = Vector3.zero;
            gliderCockpits[swapGliderIndex].transform.localRotation = Quaternion.identity;
        }
    }

    /// <summary>
    /// Entry point for left/right input; the glider index is saved only when that glider has a
    /// build and an unlocked cockpit, so a locked centre glider is never saved as active.
    /// </summary>
    public void OnTopLevelGliderSwitched(bool toTheRight)
    {
        if (areTrolleysRolling)
        {
            return;
        }

        if (toTheRight)
        {
            OnAnimateTrolleysToRight();
        }
        else
        {
            OnAnimateTrolleysToLeft();
        }

        if( SaveGameController.instance.GetGliderBuild( currentCenterGlider ) != null && SaveGameController.instance.IsCockpitUnlocked(SaveGameController.instance.GetGliderCockpit(currentCenterGlider)) )
            SaveGameController.instance.OnSetLastActiveGliderIndex( currentCenterGlider );
        SoundManager.instance.PlayGliderChange();
    }

    /// <summary>
    /// platformNumber is a trolley array index (0-2), not a screen slot; after rotations trolley 0
    /// may sit anywhere.
    /// </summary>
    public Transform GetPlatformGliderPivot(int platformNumber)
    {
        Transform tempTransform = trolleys[platformNumber].transform.Find("DummyPunktCentralny/wozekGlowny/DummyZebatkaGlowna/GliderPivot");

        return tempTransform.transform;
    }

    public Transform GetCurrentCenterPlatform()
    {
        // Returns the parent of the glider pivot on whichever trolley is currently centred.
        Transform tempTransform = trolleys[currentCenterTrolley].transform.Find("DummyPunktCentralny/wozekGlowny/DummyZebatkaGlowna");

        return tempTransform.transform;
    }

    public int GetCurrentCenterTrolleyNumber()
    {
        return currentCenterTrolley;
    }

    public int GetCurrentCenterGliderNumber()
    {
        return currentCenterGlider;
    }

    public GameObject GetGliderCockpit(int gliderNumber)
    {
        // Indices at or past the array length, such as slot 2 with only two gliders, return null.
        if (gliderCockpits.Length > gliderNumber)
        {
            return gliderCockpits[gliderNumber];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// The starter animation must start before the coroutine, which follows the cockpit only while
    /// that animation is playing.
    /// </summary>
    public void OnStartGlider()
    {
        SoundManager.instance.PlayGliderLaunching();
        gliderStarter.GetComponent<Animation>().Play();

        StartCoroutine(OnAnimateGliderThroughGate());
    }

    /// <summary>
    /// Keeps the centre cockpit at its starting offset from the starter object and smooths the
    /// position each frame; rotation follows the starter directly.
    /// </summary>
    IEnumerator OnAnimateGliderThroughGate()
    {
        Vector3 gliderInitPositionOffset = gliderCockpits[currentCenterGlider].transform.position - gliderStarter.transform.position;
        Quaternion gliderInitRotationOffset = gliderCockpits[currentCenterGlider].transform.rotation * Quaternion.Inverse(gliderStarter.transform.rotation);

        Animation gliderStartAnimation = gliderStarter.GetComponent<Animation>();
        Vector3 currentStarterPositionLerped = gliderStarter.transform.position;

        while (gliderStartAnimation.isPlaying)
        {
            // Each frame covers 11×deltaTime of the remaining gap, about 0.18 at 60 frames per
            // second, so the cockpit trails the starter slightly.
            currentStarterPositionLerped = Vector3.Lerp(currentStarterPositionLerped, gliderStarter.transform.position, 11.0f * Time.deltaTime);
            gliderCockpits[currentCenterGlider].transform.position = currentStarterPositionLerped + gliderInitPositionOffset;
            gliderCockpits[currentCenterGlider].transform.rotation = gliderStarter.transform.rotation * gliderInitRotationOffset;

            yield return null;
        }

        // Snaps to the exact offset once the animation stops, so the smoothing lag does not
        // remain.
        gliderCockpits[currentCenterGlider].transform.position = gliderStarter.transform.position + gliderInitPositionOffset;

        OnGliderFinishedStarting();
    }

    void OnGliderFinishedStarting()
    {
        mainMenuController.OnActivateGameLevel();
    }

    /// <summary>
    /// Uses the saved last active index, not currentCenterGlider, so the returned cockpit is the
    /// last unlocked glider chosen. Its parent and world rotation are stored for
    /// IncludeRenderCockpit, and it is detached and tagged "Glider".
    /// </summary>
    public GameObject ExcludeRenderCockpit(bool dontDestroyOnLoad)
    {
        GameObject curGliderCockpit = gliderCockpits[SaveGameController.instance.GetLastActiveGliderIndex()];
        tempParent = curGliderCockpit.transform.parent;
        tempRotation = curGliderCockpit.transform.rotation;
        curGliderCockpit.transform.parent = null;
        curGliderCockpit.tag = "Glider";
        if (dontDestroyOnLoad)
        {
            DontDestroyOnLoad(curGliderCockpit);
        }

        return curGliderCockpit;
    }

    /// <summary>
    /// Reattaches the cockpit at the saved active index, so that index must not change between the
    /// Exclude and Include calls.
    /// </summary>
    public void IncludeRenderCockpit()
    {
        int activeGliderIndex = SaveGameController.instance.GetLastActiveGliderIndex();
        gliderCockpits[activeGliderIndex].transform.parent = tempParent;
        gliderCockpits[activeGliderIndex].transform.rotation = tempRotation;
        gliderCockpits[activeGliderIndex].transform.localPosition = Vector3.zero;
    }

    public void ShowAnimationUnlock()
    {
        // Requires a TransformRotationAnimator on the centre platform object.
        GetCurrentCenterPlatform().gameObject.GetComponent<TransformRotationAnimator>().StartAnimation();
    }

}
