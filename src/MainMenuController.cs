/*
 * Runs the main menu scene. It wires itself to the menu camera, the canvas and the window panels,
 * and builds part models on every trolley glider from the saved builds. It lets the player pick a
 * cockpit slot by raycast and fit or remove parts, keeping equipment storage and the saved build
 * in step. Camera and trolley level changes come with fog transitions, and the game level loads
 * asynchronously behind a gate-opening animation. The current slot selection is shared state:
 * raycast hits set it, and the toolbox and remove handlers read it. Awake must set the camera and
 * panel references, and the two panel controller setters must run, before Start and glider
 * switching use them.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuController : MonoBehaviour
{
	/// <summary>
	/// Receives the selected slot's name, built as the slot group's enum name followed by the slot
	/// index, e.g. slot 1 of group G gives "G1".
	/// </summary>
	public delegate void OnSelectedSlot (string slotName);
	public event OnSelectedSlot OnSlotSelected;

	public MenuTrolleysController trolleysController;

	/// <summary>
	/// Each gate needs an Animation holding the "BramaLoopAnim" and "BramaOtwieraAnim" clips, and
	/// the array needs at least one element, because LoadingScene reads the opening length from
	/// element 0.
	/// </summary>
	public GameObject[] gateObjects;

	/// <summary>
	/// Fog colour and distances reached while the gates open during level loading.
	/// </summary>
	public Color finishFogColor;
	public float finishFogStartDistance;
	public float finishFogEndDistance;

    private MainMenuCamera menuCamera;

	private MainMenuCanvas mainMenuCanvas;

	private UpgradePartsWindowPanel upgradePartsWindowPanel;
    private AdventureClubWindowPanel adventureClubWindowPanel;

    private ShopWindowPanel shopWindowPanel;

	/// <summary>
	/// Selection state written by OnGetSelectedSlotGroupAndNumber; GliderSlotGroup.None means
	/// nothing is selected, and then the toolbox and remove handlers do nothing.
	/// </summary>
	private GliderSlotGroup currentSelectedSlotGroup;
	private int currentSelectedSlotNumber;
	private Transform currentSelectedSlotTransform;
	/// <summary>
	/// Material whose emission is pulsed for the selected slot; it is reset to black whenever the
	/// pulse stops.
	/// </summary>
	private Material currentSelectedMaterial;

	/// <summary>
	/// Scene load started with activation held back until OnActivateGameLevel sets
	/// allowSceneActivation.
	/// </summary>
	private AsyncOperation gameLevelLoader;

	/// <summary>
	/// Once set, further play clicks and glider switches are ignored; nothing in this class clears
	/// it.
	/// </summary>
	private bool wasPlayButtonClicked;

	/// <summary>
	/// Fog distances at scene start, restored when the camera leaves the build floor.
	/// </summary>
	private float initFogStartDistance;
	private float initFogEndDistance;

    private GameObject currentPilot;

    public GameObject photoStudioPrefab;
    private GameObject photoStudio;

    private GliderSelectPanelController gliderSelectPanelController;
	private GliderStatsPanelController gliderStatsPanelController;

    private ScreenshotService screenshotService;

    private void Awake()
	{
        AnalyticsController.LogScreen("MainMenu");

        // Captured before any OnFogShift can change the render settings.
        initFogStartDistance = RenderSettings.fogStartDistance;
		initFogEndDistance = RenderSettings.fogEndDistance;

		// Camera.main must carry a MainMenuCamera; OnSetCamera also subscribes to its raycast
		// hits.
		OnSetCamera(Camera.main.GetComponent<MainMenuCamera>());
		
		mainMenuCanvas = FindObjectOfType<MainMenuCanvas>();

		mainMenuCanvas.characterSelectorPanel.GetComponent<CharacterSelectorController>().OnCharacterSelected += new CharacterSelectorController.OnGameCharacterSelectedDelegate(OnCharacterSelected);

        shopWindowPanel = mainMenuCanvas.shopWindowPanel.GetComponent<ShopWindowPanel>();

        upgradePartsWindowPanel = mainMenuCanvas.upgradeWindowPanel.GetComponent<UpgradePartsWindowPanel>();
        adventureClubWindowPanel = mainMenuCanvas.adventureClubWindowPanel.GetComponent<AdventureClubWindowPanel>();
        
		currentSelectedSlotGroup = GliderSlotGroup.None;

		wasPlayButtonClicked = false;

        screenshotService = gameObject.GetComponent<ScreenshotService>();
        CurrentGliderBuild.instance.wasMenuLevelActive = true;
    }

	private void Start()
	{
        mainMenuCanvas.OnSetMainMenuController(this);
		shopWindowPanel.OnSetMainMenuController(this);
		upgradePartsWindowPanel.OnSetMainMenuController(this);
        adventureClubWindowPanel.OnSetMainMenuController(this);
		
		SoundManager.instance.PlayMenuMusic();

		// Uses gliderStatsPanelController without a null check, so OnSetGliderStatsPanelController
		// must already have been called.
		gliderStatsPanelController.RefreshStats(trolleysController.GetGliderCockpit(trolleysController.GetCurrentCenterGliderNumber()));

        StartCoroutine(SaveAvatar());

        SwapFonts.SwapFontsOnAllTextComponents(string.Empty);
    }

	private void Update()
	{

	}

	public void OnTrolleyControllerInit()
	{
		RebuildMenuGliders();
	}

	/// <summary>
	/// Walks glider indices from 0 upward until GetGliderCockpit returns null, so the trolley
	/// gliders must have contiguous indices. For each glider with a saved build, it loads that
	/// build into the shared CurrentGliderBuild and instantiates every referenced part into its
	/// slot. It then places the selected character on the centre glider, or on glider 0 as a
	/// fallback.
	/// </summary>
	private void RebuildMenuGliders()
	{
		int currentGlider = 0;
		GameObject gliderInSlot = null;
		do
		{
			gliderInSlot = trolleysController.GetGliderCockpit(currentGlider);
			if (gliderInSlot != null && SaveGameController.instance.GetGliderBuild(currentGlider) != null)
			{
				// Loads this glider's build so that OnGetGliderPartReference below resolves its
				// parts; after the loop the singleton holds the build of the last glider that had
				// one.
				CurrentGliderBuild.instance.OnSetCurrentBuild(SaveGameController.instance.GetGliderBuild(currentGlider), SaveGameController.instance.GetGliderCockpit(currentGlider));;
				GliderCockpit gliderCockpit = gliderInSlot.GetComponent<GliderCockpit>();
				for (int i = 0; i < gliderCockpit.gliderSlots.Length; i++)
				{
					for (int j = 0; j < gliderCockpit.gliderSlots[i].slots.Length; j++)
					{
						GameObject gliderPart = CurrentGliderBuild.instance.OnGetGliderPartReference(gliderCockpit.gliderSlots[i].slotGroup, j);
						if (gliderPart != null)
						{
							GameObject part = Instantiate(gliderPart);
							// Gives the instance the prefab's name instead of one ending in
							// "(Clone)".
							part.name = gliderPart.name;
							// The slot id uses the same group-plus-index format as OnSlotSelected,
							// and the slot transform becomes the part's target.
							part.GetComponent<GliderPart>().OnInitPart(null, gliderCockpit.gliderSlots[i].slotGroup.ToString() + j.ToString(), gliderCockpit.gliderSlots[i].slots[j]);
							// The slot's first child is hidden while a part occupies the slot;
							// OnRemoveSelectedPartButtonClicked shows it again.
							gliderCockpit.gliderSlots[i].slots[j].GetChild(0).gameObject.SetActive(false);
						}
					}
				}
			}

			currentGlider++;
		}
		while (gliderInSlot != null);

		GameObject currentMainGlider = trolleysController.GetGliderCockpit(trolleysController.GetCurrentCenterGliderNumber());
		if (currentMainGlider == null) {

			currentMainGlider = trolleysController.GetGliderCockpit(0);
		}

		if (currentMainGlider != null) {
            Transform pivotPoint = currentMainGlider.GetComponent<GliderCockpit>().pilotPivotPoint;
            // Loads the prefab at "Characters/" plus the saved character's name; with
            // worldPositionStays false it takes its placement relative to the pivot.
            currentPilot = Instantiate(Resources.Load("Characters/" + SaveGameController.instance.GetSelectedGameCharacter().ToString(), typeof(GameObject)) as GameObject, pivotPoint, false);
		}
	}

    /// <summary>
    /// Replaces every fitted part whose evolution level differs from its equipment record. For
    /// example, an instance at level 1 with a saved record at level 2 is copied, the copy is
    /// re-initialised with OnInitPart into the same slot, and the old object is destroyed. The
    /// method starts by refreshing the toolbox and ends by refreshing the centre glider's stats.
    /// </summary>
    public void RefreshGliderParts()
    {
        mainMenuCanvas.OnRefreshToolBox();
        int currentGlider = 0;
        GameObject gliderInSlot = null;
        do
        {
            gliderInSlot = trolleysController.GetGliderCockpit(currentGlider);
            if (gliderInSlot != null)
            {
                GliderCockpit gliderCockpit = gliderInSlot.GetComponent<GliderCockpit>();
                for (int i = 0; i < gliderCockpit.gliderSlots.Length; i++)
                {
                    for (int j = 0; j < gliderCockpit.gliderSlots[i].slots.Length; j++)
                    {
                        GliderPart gliderInPart = gliderCockpit.gliderSlots[i].slots[j].GetComponentInChildren<GliderPart>();
                        if (gliderInPart != null)
                        {
                            // Strips "(Clone)" so the lookup uses the equipment name even if an
                            // instance kept Unity's clone suffix.
                            EquipmentPart part = SaveGameController.instance.GetEquipmentPart(gliderInPart.gameObject.name.Replace("(Clone)", string.Empty));
                            if (part != null && gliderInPart.evolutionLevel != part.PartEvolutionLevel)
                            {
                                GameObject newPart = Instantiate(gliderInPart.gameObject);
                                newPart.name = gliderInPart.gameObject.name;
                                newPart.GetComponent<GliderPart>().OnInitPart(null, gliderCockpit.gliderSlots[i].slotGroup.ToString() + j.ToString(), gliderCockpit.gliderSlots[i].slots[j]);

                                Destroy(gliderInPart.gameObject);
                            }
                        }
                    }
                }
            }

            currentGlider++;
        }
        while (gliderInSlot != null);

        gliderStatsPanelController.RefreshStats(trolleysController.GetGliderCockpit(trolleysController.GetCurrentCenterGliderNumber()));
    }

    /// <summary>
    /// The prefab is chosen from the saved selected character, not from newCharacter. With no
    /// current pilot the parent is null, so the new pilot starts at scene root until
    /// RecenterCurrentPilot parents it.
    /// </summary>
    private void OnCharacterSelected(GameCharacter newCharacter)
    {
        Transform pivotPoint = null;
        if (currentPilot != null)
        {
            pivotPoint = currentPilot.transform.parent;
            Destroy(currentPilot);
        }

        currentPilot = Instantiate(Resources.Load("Characters/" + SaveGameController.instance.GetSelectedGameCharacter().ToString(), typeof(GameObject)) as GameObject, pivotPoint, false);
        RecenterCurrentPilot();
    }

    /// <summary>
    /// If the centre trolley has no cockpit, the pilot stays where it is.
    /// </summary>
    private void RecenterCurrentPilot()
    {
        GameObject currentMainGlider = trolleysController.GetGliderCockpit(trolleysController.GetCurrentCenterGliderNumber());
        if (currentMainGlider != null)
        {
            Transform pivotPoint = currentMainGlider.GetComponent<GliderCockpit>().pilotPivotPoint;
            currentPilot.transform.SetParent(pivotPoint, false);
        }
    }

	public MainMenuCamera GetMenuCamera()
	{
		return menuCamera;
	}

	public void OnSetCamera(MainMenuCamera camera)
	{
		menuCamera = camera;
		// Each call adds another subscription to the given camera.
		menuCamera.OnRaycastHit += new MainMenuCamera.OnRaycastHitDelegate(OnRaycastHit);
		menuCamera.OnSetMainMenuController(this);
    }

    private void OnRaycastHit(Collider collider)
	{
		// Slot picking only works while the camera is idle on the build floor; hits outside a
		// GliderCockpit hierarchy are ignored.
		if (menuCamera.GetCurrentState() != CameraMenuStates.BuildFloorIdle)
		{
			return;
		}

		GliderCockpit gliderCockpit = collider.gameObject.GetComponentInParent<GliderCockpit>();
		if (gliderCockpit != null)
		{
			OnStopAnimatingSelectedSlot();
			// A hit on a fitted part selects its parent slot; any other hit selects the hit
			// transform itself.
			Transform selectedSlot = collider.gameObject.GetComponent<GliderPart>() == null ? collider.transform : collider.transform.parent;
			// The remove button is shown only when the hit object or one of its children has a
			// GliderPart.
			mainMenuCanvas.OnRemoveSelectedPartButtonSetActive(collider.gameObject.GetComponentInChildren<GliderPart>() != null);
			OnGetSelectedSlotGroupAndNumber(gliderCockpit, selectedSlot);

			// Started by name so that StopCoroutine("OnAnimateSelectedSlot") in
			// OnStopAnimatingSelectedSlot can stop it.
			StartCoroutine("OnAnimateSelectedSlot");

			SoundManager.instance.PlayClick2();
		}
	}

	/// <summary>
	/// Linear search over every slot of the cockpit; if no slot matches, the previous selection is
	/// left unchanged and no event is raised.
	/// </summary>
	private void OnGetSelectedSlotGroupAndNumber(GliderCockpit cockpit, Transform selectedSlot)
	{
		for (int i = 0; i < cockpit.gliderSlots.Length; i++)
		{
			for (int j = 0; j < cockpit.gliderSlots[i].slots.Length; j++)
			{
				if (cockpit.gliderSlots[i].slots[j] == selectedSlot)
				{
					currentSelectedSlotGroup = cockpit.gliderSlots[i].slotGroup;
					currentSelectedSlotNumber = j;
					currentSelectedSlotTransform = selectedSlot;
					if (OnSlotSelected != null) {
						OnSlotSelected (currentSelectedSlotGroup.ToString () + currentSelectedSlotNumber.ToString ());
					}
					return;
				}
			}
		}
	}

	private void OnStopEditingCurrentGlider()
	{
		OnStopAnimatingSelectedSlot();
		
		currentSelectedSlotGroup = GliderSlotGroup.None;
	}

	private void OnStopAnimatingSelectedSlot()
	{
		StopCoroutine("OnAnimateSelectedSlot");

		if (currentSelectedMaterial != null)
		{
			currentSelectedMaterial.SetColor("_EmissionColor", Color.black);
		}
	}

	/// <summary>
	/// Waits one frame first: Destroy is deferred to the end of the frame, so childCount then
	/// reflects a part that was just removed or added. One child means only the placeholder, so its
	/// renderer is used. Two children mean placeholder plus part, so the part's renderer is used.
	/// With any other count the previous material is kept.
	/// </summary>
	private IEnumerator OnAnimateSelectedSlot()
	{
		yield return null;

		if (currentSelectedSlotTransform.childCount == 1) {

			currentSelectedMaterial = currentSelectedSlotTransform.GetComponentInChildren<Renderer>().material;

			} else if (currentSelectedSlotTransform.childCount == 2) {

			currentSelectedMaterial = currentSelectedSlotTransform.GetComponentInChildren<GliderPart>().transform.GetComponent<Renderer>().material;
		}

		// Starting near -π/2 makes sin about -1, so the emission starts at 0. It then rises to 0.4
		// and back, at 8 rad/s, giving a period of about 0.79 s.
		float currentTime = -1.57f;
		while (true)
		{
			float emission = (Mathf.Sin(currentTime) + 1.0f) * 0.2f;
			Color currentColor = Color.white * emission;
			currentSelectedMaterial.SetColor("_EmissionColor", currentColor);
			currentTime += Time.deltaTime * 8.0f;
			yield return null;
		}
	}

	public MenuTrolleysController GetTrolleysController()
	{
		return trolleysController;
	}

	public MainMenuCanvas GetMainMenuCanvas()
	{
		return mainMenuCanvas;
	}

	public void OnSetGliderSelectPanelController(GliderSelectPanelController gliderSelectPanelControllerReference)
	{
		gliderSelectPanelController = gliderSelectPanelControllerReference;
	}

	public void OnSetGliderStatsPanelController(GliderStatsPanelController gliderStatsPanelControllerReference)
	{
		gliderStatsPanelController = gliderStatsPanelControllerReference;
	}

	/// <summary>
	/// Returns false when no slot is selected. Otherwise, any part already in the slot goes back to
	/// storage and its model is destroyed, or an empty slot's placeholder is hidden. The new part
	/// is then fitted, instantiated and taken out of storage. Finally the centre glider's build is
	/// saved and its stats are refreshed.
	/// </summary>
	public bool OnToolboxPartButtonClicked(string partName)
	{
		if (currentSelectedSlotGroup != GliderSlotGroup.None)
		{
			OnStopAnimatingSelectedSlot();

			// remove old part (if exist)
			GameObject currentGliderPart = CurrentGliderBuild.instance.OnGetGliderPartReference(currentSelectedSlotGroup, currentSelectedSlotNumber);
			if (currentGliderPart == null)
			{
				currentSelectedSlotTransform.GetChild(0).gameObject.SetActive(false);
			}
			else
			{
				// remove building part
				CurrentGliderBuild.instance.OnRemoveGliderPart(currentSelectedSlotGroup, currentSelectedSlotNumber);

				// Add part to storage
				SaveGameController.instance.AddPartToEquipment(currentGliderPart.name, 1);

				// destroy current model
				GliderPart gliderPart = currentSelectedSlotTransform.GetComponentInChildren<GliderPart>();
				if (gliderPart != null)
				{
					Destroy(gliderPart.gameObject);
				}
			}

			// The new part has to be set in the build before the next line, which instantiates it
			// from the build's reference.
			CurrentGliderBuild.instance.OnSetGliderPart(currentSelectedSlotGroup, currentSelectedSlotNumber, partName);

			// refresh current part
			GameObject gliderPartRef = Instantiate(CurrentGliderBuild.instance.OnGetGliderPartReference(currentSelectedSlotGroup, currentSelectedSlotNumber));
			// Named after partName so that later removal returns it to storage under the same
			// name.
			gliderPartRef.name = partName;
			gliderPartRef.GetComponent<GliderPart>().OnInitPart(null, currentSelectedSlotGroup.ToString() + currentSelectedSlotNumber.ToString(), currentSelectedSlotTransform);
			StartCoroutine("OnAnimateSelectedSlot");

			// Remove part from storage
			SaveGameController.instance.RemovePartFromEquipment(partName, 1);

			// Save Glider Cockpit Configuration
			SaveGameController.instance.SaveGliderBuild(trolleysController.GetCurrentCenterGliderNumber(), CurrentGliderBuild.instance.OnGetCurrentBuild());

			// refresh glider cockpit stats
			gliderStatsPanelController.RefreshStats(trolleysController.GetGliderCockpit(trolleysController.GetCurrentCenterGliderNumber()));

			return true;

		}
		return false;
	}

	/// <summary>
	/// Reverses a fit for the selected slot: it shows the placeholder, clears the slot in the
	/// build, returns the part to storage, saves the build, destroys the model and refreshes stats.
	/// An empty slot is left untouched.
	/// </summary>
	public void OnRemoveSelectedPartButtonClicked()
	{
		if (currentSelectedSlotGroup != GliderSlotGroup.None)
		{
			OnStopAnimatingSelectedSlot();

			GameObject currentGliderPart = CurrentGliderBuild.instance.OnGetGliderPartReference(currentSelectedSlotGroup, currentSelectedSlotNumber);
			if (currentGliderPart != null)
			{
				currentSelectedSlotTransform.GetChild(0).gameObject.SetActive(true);

				// Remove part model from glider cockpit
				CurrentGliderBuild.instance.OnRemoveGliderPart(currentSelectedSlotGroup, currentSelectedSlotNumber);
								
				// Add part to storage
				SaveGameController.instance.AddPartToEquipment(currentGliderPart.name, 1);

				// Save Glider Cockpit Configuration
				SaveGameController.instance.SaveGliderBuild(trolleysController.GetCurrentCenterGliderNumber(), CurrentGliderBuild.instance.OnGetCurrentBuild());

				// destroy current model
				GliderPart gliderPart = currentSelectedSlotTransform.GetComponentInChildren<GliderPart>();
				if (gliderPart != null)
				{
					Destroy(gliderPart.gameObject);
				}

				// Refresh
				gliderStatsPanelController.RefreshStats(trolleysController.GetGliderCockpit(trolleysController.GetCurrentCenterGliderNumber()));
				// The restarted pulse waits a frame, by which time the destroyed part is gone and
				// childCount is 1, so the placeholder's material pulses.
				StartCoroutine("OnAnimateSelectedSlot");
			}
		}
	}

	public bool IsGliderOnCenterTrolley()
	{
		return SaveGameController.instance.GetGliderBuild(trolleysController.GetCurrentCenterGliderNumber()) != null;
	}

	/// <summary>
	/// From the idle camera it loads the centre glider's saved build, exits the canvas and starts
	/// loading the level. From the build floor it saves the game, moves the camera and trolleys
	/// back to the top level and restores the starting fog, but does not start the level load;
	/// OnPlayPending starts it without these checks. In any other camera state only the editing is
	/// stopped.
	/// </summary>
	public void OnPlayWindowPlayButtonClicked()
	{
		if (wasPlayButtonClicked)
		{
			return;
		}

		OnStopEditingCurrentGlider();

		if (menuCamera.GetCurrentState() == CameraMenuStates.Idle)
		{
			if (SaveGameController.instance.GetGliderBuild(trolleysController.GetCurrentCenterGliderNumber()) != null)
			{
				CurrentGliderBuild.instance.OnSetCurrentBuild(SaveGameController.instance.GetGliderBuild(trolleysController.GetCurrentCenterGliderNumber()), SaveGameController.instance.GetGliderCockpit(trolleysController.GetCurrentCenterGliderNumber()));
			}

			mainMenuCanvas.OnCanvasExit(true);

			OnLoadGameLevelAsync();

			wasPlayButtonClicked = true;
		}
		else if (menuCamera.GetCurrentState() == CameraMenuStates.BuildFloorIdle)
		{
			SaveGameController.instance.SaveGameData();
			menuCamera.OnPlayFromBuildMenuButtonClicked();

			trolleysController.OnSwitchedToTopLevel();

			mainMenuCanvas.OnCanvasExit(false);

			wasPlayButtonClicked = true;
			// After 0.6 s, the fog shifts over 1.2 s back to the starting distances while keeping
			// its current colour.
			StartCoroutine(OnFogShift(1.2f, 0.6f, RenderSettings.fogColor, initFogStartDistance, initFogEndDistance));
		}
	}

	public void OnPlayPending()
	{
		OnLoadGameLevelAsync();
	}

	public void OnSelectButtonClicked()
	{
		if (menuCamera.GetCurrentState() == CameraMenuStates.BuildFloorIdle)
		{
			menuCamera.OnSelectButtonClicked();

			trolleysController.OnSwitchedToTopLevel();

			mainMenuCanvas.OnCanvasSelectEnter();

			OnStopEditingCurrentGlider();

			SaveGameController.instance.SaveGameData();
			
			StartCoroutine(OnFogShift(1.2f, 0.6f, RenderSettings.fogColor, initFogStartDistance, initFogEndDistance));
		}
	}

	/// <summary>
	/// Returns false only when the centre glider's cockpit is locked; in that case a dialog is
	/// shown and the canvas switches to selection. It also returns true when the camera is not
	/// idle, even though nothing changes then.
	/// </summary>
	public bool OnBuildButtonClicked()
	{
		if (menuCamera.GetCurrentState() == CameraMenuStates.Idle)
		{
			if (SaveGameController.instance.IsCockpitUnlocked(SaveGameController.instance.GetGliderCockpit(trolleysController.GetCurrentCenterGliderNumber())))
			{
				CurrentGliderBuild.instance.OnSetCurrentBuild(SaveGameController.instance.GetGliderBuild(trolleysController.GetCurrentCenterGliderNumber()), SaveGameController.instance.GetGliderCockpit(trolleysController.GetCurrentCenterGliderNumber()));
			}
			else
			{
				DialogWindowController dialogWindowController = UIHelper.CreateDialogWindow(SmartLocalization.LanguageManager.Instance.GetTextValue("Info.NeedSelectUnlockedGlider"));
				dialogWindowController.HideCloseButton();
				mainMenuCanvas.OnSelectButtonClicked();
				return false;
			}

			menuCamera.OnBuildButtonClicked();

			trolleysController.OnSwitchedToBottomLevel();

			mainMenuCanvas.OnCanvasBuildEnter();

			// Pulls the fog in to 5–14 units for the build floor.
			StartCoroutine(OnFogShift(1.2f, 0.6f, RenderSettings.fogColor, 5.0f, 14.0f));

			return true;
		}

		return true;
	}

	private void OnLoadGameLevelAsync()
	{
		// The coroutine is started before gameLevelLoader is assigned; this works because its
		// first read comes after a 0.5 s wait.
		StartCoroutine(LoadingScene());
		// The scene name comes from the "ProjectV.GameLevel" PlayerPrefs key.
		gameLevelLoader = SceneManager.LoadSceneAsync(PlayerPrefs.GetString("ProjectV.GameLevel"));
		// With activation held back, Unity stops progress at 0.9, which is why LoadingScene waits
		// for 0.899.
		gameLevelLoader.allowSceneActivation = false;
	}

	private IEnumerator LoadingScene()
	{
		for (int i = 0; i < gateObjects.Length; i++)
		{
			gateObjects[i].GetComponent<Animation>().Play("BramaLoopAnim");
		}

		yield return new WaitForSeconds(0.5f);

		while (gameLevelLoader.progress < 0.899f)
		{
			yield return null;
		}

		SoundManager.instance.PlayDoorMechanism();

		for (int i = 0; i < gateObjects.Length; i++)
		{
			gateObjects[i].GetComponent<Animation>().CrossFade("BramaOtwieraAnim");
		}

		// All gates are assumed to open in the time of the first gate's clip.
		float openingTime = gateObjects[0].GetComponent<Animation>()["BramaOtwieraAnim"].length;

		// The fog shift starts 0.35 s before the gates finish and lasts 0.45 s. For example, with
		// a 2.0 s opening it runs from 1.65 s to 2.1 s, ending with the openingTime + 0.1 wait
		// below.
		StartCoroutine(OnFogShift(0.45f, openingTime - 0.35f, finishFogColor, finishFogStartDistance, finishFogEndDistance));

		yield return new WaitForSeconds(openingTime + 0.1f);

		OnGameLevelLoaded();
	}

	/// <summary>
	/// Reads the starting fog after the delay, so it blends from whatever the fog is by then. The
	/// do-while runs one frame past shiftTime, so the clamped percent lands exactly on the targets.
	/// With shiftTime 0, positive time divided by zero is infinity and clamps to 1, which jumps
	/// straight to the target.
	/// </summary>
	private IEnumerator OnFogShift(float shiftTime, float delayTime, Color finishColor, float finishStartDistance, float finishEndDistance)
	{
		yield return new WaitForSeconds(delayTime);
		float currentTime = 0.0f;
		Color initColor = RenderSettings.fogColor;
		float initStartDistance = RenderSettings.fogStartDistance;
		float initEndDistance = RenderSettings.fogEndDistance;
		do
		{
			currentTime += Time.deltaTime;
			float percent = Mathf.Clamp01(currentTime / shiftTime);
			RenderSettings.fogColor = Color.Lerp(initColor, finishColor, percent);
			RenderSettings.fogStartDistance = Mathf.Lerp(initStartDistance, finishStartDistance, percent);
			RenderSettings.fogEndDistance = Mathf.Lerp(initEndDistance, finishEndDistance, percent);
			yield return null;
		}
		while (currentTime <= shiftTime);
	}

	private void OnGameLevelLoaded()
	{
		trolleysController.OnStartGlider();
		menuCamera.OnStartGlider();

	}

	public void OnActivateGameLevel()
	{
		// Requires an earlier OnLoadGameLevelAsync, since gameLevelLoader is only assigned there.
		gameLevelLoader.allowSceneActivation = true;
	}

	public void OnTopLevelGliderSwitched(bool toTheRight)
	{
		if (wasPlayButtonClicked)
		{
			return;
		}
		
		trolleysController.OnTopLevelGliderSwitched(toTheRight);

		// Uses gliderSelectPanelController without a null check, so
		// OnSetGliderSelectPanelController must have been called.
		gliderSelectPanelController.OnRefreshSelection();
		RecenterCurrentPilot();
		gliderStatsPanelController.RefreshStats(trolleysController.GetGliderCockpit(trolleysController.GetCurrentCenterGliderNumber()));

	}

	public void OnChangeGoldValue()
	{
		mainMenuCanvas.UpdateGoldValue();
	}

	public void OnChangeEnergyValue()
	{
		mainMenuCanvas.UpdateEnergyValue();
	}

	public void OnChangeScrapsValue()
	{
		mainMenuCanvas.UpdateScrapsValue();
	}

    /// <summary>
    /// Waits one frame, then moves the glider returned by ExcludeRenderCockpit to x = -50 and turns
    /// it to a fixed angle. A photo studio is placed 1 unit above it at z = 12. A 128-sized
    /// screenshot with alpha is taken, converted to base64 and uploaded as the profile avatar. The
    /// studio is destroyed and the cockpit is included again as soon as the upload is started,
    /// without waiting for its result.
    /// </summary>
    public IEnumerator SaveAvatar()
    {
        yield return null;

        GameObject glider = GetTrolleysController().ExcludeRenderCockpit(false);

        glider.transform.position = new Vector3(-50, glider.transform.position.y, glider.transform.position.z);
        glider.transform.rotation = Quaternion.Euler(new Vector3(17, -165, 0));

        photoStudio = Instantiate(photoStudioPrefab);
        photoStudio.transform.position = new Vector3(glider.transform.position.x, glider.transform.position.y + 1f, 12);

        screenshotService.StartTakeTexture2D((tex) => {

            string base64 = ImageHelper.Texture2DToBase64(tex);
            ProfilesManager.Initialize();
            ProfilesManager.Profile.DataAvatar.AvatarBase64 = base64;
            ProfilesManager.Profile.DataAvatar.Upload(this, (r) => {

            // Only a non-null upload response is logged; nothing else depends on the response.
            if (r != null)
            {
                Debug.LogFormat("ExampleProfileScene->UploadProfile: {0}", base64);
            }

            });

            Destroy(photoStudio);

            GetTrolleysController().IncludeRenderCockpit();

        }, ScreenshotService.ScreenshotType.AVATAR_WITH_ALPHA, 128);
    }
}
