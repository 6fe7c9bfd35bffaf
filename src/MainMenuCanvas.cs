/// \brief Main Menu Canvas controller
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

/// <summary>
/// Main menu UI controller. It forwards button clicks to MainMenuController, switches which side
/// panel is visible, and mirrors the gold, scraps and energy counters from SaveGameController.
/// </summary>
public class MainMenuCanvas : MonoBehaviour 
{
#region MemberData
	public PartsToolboxPanelController partsToolboxPanelController;
	public GameObject partButtonTemplate;

	public RectTransform alwaysRotatingBigGear1, alwaysRotatingBigGear2, categoriesGear;
	public RectTransform steamParticlesScreenPivot;
	public ParticleSystem steamParticles;
	public Text currentCategoryText, coinsText, energyText, timeForNextEnergyText, scrapsText;
    public Image timeForNextEnergyProgress;
    public GameObject nextEnergyProgress;

    // Bottom menu panels
    public RectTransform[]  categoryScrollViews;
	public RectTransform[] 	categoryButtons, categoryEnabledSymbols;
	public RectTransform 	categorySelectWindow;
    public RectTransform optionsPanel;
    public RectTransform playWindowPanel;
    public RectTransform shopWindowPanel;
    public RectTransform upgradeWindowPanel;
    public RectTransform adventureClubWindowPanel;
    public RectTransform characterSelectorPanel;
    public RectTransform selectPushedButtonImage;
    public RectTransform buildPushedButtonImage;
    public Button removeSelectedPartButton;
    public RectTransform characterEmily, characterLawrence, characterUlula;
    public UIAlphaAnimator blackCover;

	// Controllers
	private MainMenuController 	mainMenuController;
	private Animator 			animator;

	// States
	private bool 				isMenuInBuildMode, isCategoriesWindowOpen, isCategoriesPanelDragging;
	private bool 				isCategoriesPanelRotating, isCategoriesPanelPointerDown;
	private Vector3 			categoriesPanelInitPointerPosition, categoriesPanelPointerDragDistance;
	private float 				screenDiagonalFactor;
	private PartCategories 		currentCategory = PartCategories.Big_Wings;

	// Currency
    public const string SHOP_PANEL_CURRENCY = "currency";
    public const string SHOP_PANEL_UPGRADE = "upgrade";

    /// <summary>
    /// Indexed by (int)EMenuPanels and sized by the enum's value count. The Select and Build slots
    /// stay null, since those modes show a pushed-button image rather than a panel.
    /// </summary>
    private RectTransform[] menuPanels;
    private EMenuPanels currentMenuPanel;

#endregion
#region MonoBehaviorMethods
	// Use this for initialization
	void Awake() 
	{
        // Cache admob
        AdmobController.RequestInterstitial();

		// Load controllers
		playWindowPanel.GetComponent<PlayWindowPanelController>().OnSetMainCanvas(this);

		// Initialize the animator
		animator = GetComponent<Animator>();

		// Initialize the UI attributes
		isCategoriesWindowOpen = isCategoriesPanelDragging = isCategoriesPanelPointerDown = isCategoriesPanelRotating = isMenuInBuildMode = false;
		screenDiagonalFactor = (float)Screen.width / (float) Screen.height;
		currentCategory = PartCategories.Big_Wings;

        // Set TimeBonus Controller
        TimeBonusController.instance.OnAccumulatedEnergyValueChanged += OnAccumulatedEnergyValueChanged;
        TimeBonusController.instance.OnRequiredTimeForNextEnergyPointChanged += OnRequiredTimeForNextEnergyPointChanged;
        TimeBonusController.instance.OnDisposeAccumulatedEnergy();

		// Gold
		UpdateGoldValue();
		UpdateEnergyValue();
        UpdateScrapsValue();


        menuPanels = new RectTransform[System.Enum.GetValues(typeof(EMenuPanels)).Length];
        menuPanels[(int)EMenuPanels.Menu_Select] = null;
        menuPanels[(int)EMenuPanels.Menu_Build] = null;
        menuPanels[(int)EMenuPanels.Menu_Shop] = shopWindowPanel;
        menuPanels[(int)EMenuPanels.Menu_Club] = adventureClubWindowPanel;
        menuPanels[(int)EMenuPanels.Menu_Upgrade] = upgradeWindowPanel;
        menuPanels[(int)EMenuPanels.Menu_Options] = optionsPanel;

        currentMenuPanel = EMenuPanels.Menu_Select;

        // Character
        characterSelectorPanel.GetComponent<CharacterSelectorController>().OnCharacterSelected += OnCharacterSelected;

        // Init gacha listener
        TimeBonusController.instance.OnGachaFinished += OnGachaFinished;

        // The saved character is applied at once, so the right figure shows before any selection
        // event fires.
        OnCharacterSelected(SaveGameController.instance.GetSelectedGameCharacter());

        // Toolbox parts
        partsToolboxPanelController.OnToolboxPartButtonClickedEvent += OnToolboxPartButtonClicked;
        partsToolboxPanelController.buyPartInfoPanel.OnOpenShopEvent += OnOpenShopFromPartsToolboxPanel;
        partsToolboxPanelController.buyPartInfoPanel.OnPartUnlockedEvent += OnPartUnlockedFromPartsToolboxPanel;

        // Black cover effect
        blackCover.SetMessageComplete(gameObject, "OnBlackCoverFinish");

        // Init windows
        shopWindowPanel.GetComponent<ShopWindowPanel>().Init();
        upgradeWindowPanel.GetComponent<UpgradePartsWindowPanel>().Init();
	}

    public void OnRefreshToolBox()
    {
        partsToolboxPanelController.OnRefreshPartScrollView();
    }

	// Update is called once per frame
	void Update() 
    {
		// The gears turn only in build mode, at 30 and 25 degrees per second in opposite
		// directions.
		if (isMenuInBuildMode)
		{
			alwaysRotatingBigGear1.localEulerAngles = new Vector3(0, 0, alwaysRotatingBigGear1.localEulerAngles.z - 30 * Time.deltaTime);
			alwaysRotatingBigGear2.localEulerAngles = new Vector3(0, 0, alwaysRotatingBigGear2.localEulerAngles.z + 25 * Time.deltaTime);
		}
	}
#endregion
#region MetodsOfLogic
    /// <summary>
    /// Must run after Awake, because CheckPrefsData reaches mainMenuController and the animator,
    /// and the build path uses both.
    /// </summary>
    public void OnSetMainMenuController(MainMenuController controller)
    {
        mainMenuController = controller;
		transform.Find("OptionsPanel").GetComponent<OptionsController>().OnSetOptions();

        // Some code from old loadmenu manager
        CheckPrefsData();
    }
#endregion
#region PanelCallbacks
    public void OnCanvasExit(bool fromSelectMenu)
	{
        if (fromSelectMenu)
            animator.CrossFadeInFixedTime("SelectCanvasExit", 0.2f); 
        else
            animator.CrossFadeInFixedTime("BuildCanvasExit", 0.2f); 
	}

	public void OnCanvasBuildEnter()
	{
        isMenuInBuildMode = true;
        // Entering build mode hides the remove-part button; OnToolboxPartButtonClicked shows it
        // again once a part is installed.
        OnRemoveSelectedPartButtonSetActive(false);
		animator.CrossFadeInFixedTime("MenuBuildEnter", 0.2f);
    }

    public void OnCanvasSelectEnter()
    {
        isMenuInBuildMode = false;
        animator.CrossFadeInFixedTime("MenuBuildExit", 0.2f);
    }

    /// <summary>
    /// Does nothing if the panel is already current. Otherwise it hides the old panel, or its
    /// pushed-button image for Select and Build, and shows the new one the same way. Going from
    /// Shop to Build turns shopWindowPanel off and buildPushedButtonImage on.
    /// </summary>
    private void SwitchToMenuPanel(EMenuPanels newPanel)
    {
        if (currentMenuPanel == newPanel) return;

        if (menuPanels[(int)currentMenuPanel] != null)
        {
            menuPanels[(int)currentMenuPanel].gameObject.SetActive(false);
        }
        else if (currentMenuPanel == EMenuPanels.Menu_Select)
        {
            selectPushedButtonImage.gameObject.SetActive(false);
        }
        else if (currentMenuPanel == EMenuPanels.Menu_Build)
        {
            buildPushedButtonImage.gameObject.SetActive(false);
        }
        
        if (menuPanels[(int)newPanel] != null)
        {
            menuPanels[(int)newPanel].gameObject.SetActive(true);
        }
        else if (newPanel == EMenuPanels.Menu_Select)
        {
            selectPushedButtonImage.gameObject.SetActive(true);
        }
        else if (newPanel == EMenuPanels.Menu_Build)
        {
            buildPushedButtonImage.gameObject.SetActive(true);
        }

        currentMenuPanel = newPanel;
    }

    private void OnOpenShopFromPartsToolboxPanel(string partName)
    {
        SwitchToMenuPanel(EMenuPanels.Menu_Shop);
    }

    private void OnPartUnlockedFromPartsToolboxPanel(ItemType currencyUsed, GameObject part)
    {
        // Only the counter for the currency actually spent is refreshed; any other ItemType
        // changes nothing.
        if (currencyUsed == ItemType.GOLD)
        {
            UpdateGoldValue();
        }
        else if (currencyUsed == ItemType.SCRAP)
        {
            UpdateScrapsValue();
        }
    }

	// Called when the item is clicked
	public void OnPlayButtonClicked()
	{
        SoundManager.instance.PlayClick0();

        // Looks up the cockpit of the glider now in the centre. If it is locked, an info dialog
        // opens, the view returns to the Select panel and the play window never opens.
        bool cockpitIsUnlocked = SaveGameController.instance.IsCockpitUnlocked(
            SaveGameController.instance.GetGliderCockpit(mainMenuController.trolleysController.GetCurrentCenterGliderNumber()));

        if (!cockpitIsUnlocked)
        {
            DialogWindowController dialog = UIHelper.CreateDialogWindow(LanguageManager.Instance.GetTextValue("Info.NeedSelectUnlockedGlider"));
            dialog.HideCloseButton();
            SwitchToMenuPanel(EMenuPanels.Menu_Select);
            return;
        }

		// Activate play window
		playWindowPanel.gameObject.SetActive(true);
        AnalyticsController.LogScreen("PlayPanel");

        // Show ads
        if (SaveGameController.instance.IsMainTutorialFinished())
        {
            // Interstitials are shown only after the main tutorial; Awake has already requested
            // one.
            AdmobController.ShowInterstitial();
        }
	}

    public void OnPlayWindowPlayButtonClicked()
    {
        // The current side panel and the play window are closed before control passes to
        // MainMenuController.
        if (menuPanels[(int)currentMenuPanel] != null)
        {
            menuPanels[(int)currentMenuPanel].gameObject.SetActive(false);
        }
        playWindowPanel.gameObject.SetActive(false);
        mainMenuController.OnPlayWindowPlayButtonClicked();
    }

	// Called when the options button is clicked
	public void OnOptionsButtonClicked()
	{
        SoundManager.instance.PlayClick0();
        SwitchToMenuPanel(EMenuPanels.Menu_Options);
        AnalyticsController.LogScreen("OptionsPanel");
	}

    // Called when the shop button is clicked
    public void OnShopButtonClicked()
    {
        SoundManager.instance.PlayClick0();
        SwitchToMenuPanel(EMenuPanels.Menu_Shop);
        AnalyticsController.LogScreen("ShopPanelFromMainMenu");
    }

    // Called when the upgrade button is clicked
    public void OnUpgradeButtonClicked()
    {
        SoundManager.instance.PlayClick0();
        SwitchToMenuPanel(EMenuPanels.Menu_Upgrade);
    }

    public void OpenShopOnSpecificPanel(string panelName)
    {
        // A case-sensitive comparison; any name other than the two constants leaves the panel
        // unchanged.
        if (string.Compare(panelName, SHOP_PANEL_UPGRADE) == 0)
        {
            SwitchToMenuPanel(EMenuPanels.Menu_Upgrade);
        }
        else if (string.Compare(panelName, SHOP_PANEL_CURRENCY) == 0)
        {
            SwitchToMenuPanel(EMenuPanels.Menu_Shop);
        }
    }

    // Callend when club button is clicked
    public void OnAdventureClubButtonClicked()
    {
        SoundManager.instance.PlayClick0();
        SwitchToMenuPanel(EMenuPanels.Menu_Club);
    }

    // Called when the character button is clicked
    public void OnCharacterButtonClicked()
    {
        SoundManager.instance.PlayClick0();
        characterSelectorPanel.gameObject.SetActive(true);
    }

    // Called when a new game character is selected
    private void OnCharacterSelected(GameCharacter character)
    {
        // Exactly one character figure is left active, and any value other than the first two
        // cases shows the third figure.
        switch (character)
        {
            case GameCharacter.Emily:
                characterEmily.gameObject.SetActive(true);
                characterLawrence.gameObject.SetActive(false);
                characterUlula.gameObject.SetActive(false);
                break;
            case GameCharacter.Lawrence:
                characterEmily.gameObject.SetActive(false);
                characterLawrence.gameObject.SetActive(true);
                characterUlula.gameObject.SetActive(false);
                break;
            default:
                characterEmily.gameObject.SetActive(false);
                characterLawrence.gameObject.SetActive(false);
                characterUlula.gameObject.SetActive(true);
                break;
        }
    }

	// Callend when a toolbox part button is clicked
	public void OnToolboxPartButtonClicked(GameObject partButton)
	{
        // Parts can be installed only from the Build panel, and locked parts are ignored. When the
        // controller accepts the part, the remove button appears and the scroll view is refreshed.
        if (currentMenuPanel != EMenuPanels.Menu_Build)
            return;

		bool isUnlocked = SaveGameController.instance.IsPartInEquipment(partButton.name);

		if (isUnlocked)
		{
			bool canInstall = mainMenuController.OnToolboxPartButtonClicked(partButton.name);

			if (canInstall)
			{
                OnRemoveSelectedPartButtonSetActive(true);
				partsToolboxPanelController.OnRefreshPartScrollView();
			}			
		}

	}

    //Called when the select button is clicked
    public void OnSelectButtonClicked()
    {
        // Clicks are ignored while the camera is between states, so a new animation request cannot
        // cut into a running one.
        if (mainMenuController.GetMenuCamera().GetCurrentState() == CameraMenuStates.InTransition)
            return;
        
        SoundManager.instance.PlayClick0();
        mainMenuController.OnSelectButtonClicked();
        SwitchToMenuPanel(EMenuPanels.Menu_Select);
    }

	// Called when the build button is clicked
	public void OnBuildButtonClicked()
	{
		SoundManager.instance.PlayClick0();
        OnBuildButtonClickedCore();
	}

    /// <summary>
    /// Split from OnBuildButtonClicked so CheckPrefsData can enter build mode without the click
    /// sound.
    /// </summary>
    private void OnBuildButtonClickedCore()
    {      
		if (mainMenuController.GetMenuCamera().GetCurrentState() == CameraMenuStates.InTransition)
			return;

		// When the controller returns false, the panel stays as it is and nothing is logged.
		bool startCameraAnimations = mainMenuController.OnBuildButtonClicked(); // Don't start animations until glider hasn't selected, or build will fail.

		if (!startCameraAnimations)
			return;

		SwitchToMenuPanel(EMenuPanels.Menu_Build);
        AnalyticsController.LogScreen("BuildPanel");
    }

    public void OnRemoveSelectedPartButtonSetActive(bool isActive)
    {
        removeSelectedPartButton.gameObject.SetActive(isActive);
    }

    // Called when player wants to remove selected part
    public void OnRemoveSelectedPartButtonClicked()
    {
        SoundManager.instance.PlayClick0();
        removeSelectedPartButton.gameObject.SetActive(false);
        mainMenuController.OnRemoveSelectedPartButtonClicked();
        partsToolboxPanelController.OnRefreshPartScrollView();
    }
#endregion
#region PlayerEvents
	public void UpdateGoldValue()
	{
		coinsText.text = SaveGameController.instance.GetGoldValue().ToString();
	}

    private void OnAccumulatedEnergyValueChanged()
    {
        UpdateEnergyValue();
    }

    private void OnRequiredTimeForNextEnergyPointChanged(string timeLeft, float progress)
    {
        timeForNextEnergyText.text = timeLeft;
        timeForNextEnergyProgress.fillAmount = progress;
    }

    private void OnDestroy()
    {
        // The singleton may already be gone when the scene is torn down, so unsubscribing is
        // skipped in that case.
        if (TimeBonusController.instance != null)
        {
            TimeBonusController.instance.OnAccumulatedEnergyValueChanged -= OnAccumulatedEnergyValueChanged;
            TimeBonusController.instance.OnRequiredTimeForNextEnergyPointChanged -= OnRequiredTimeForNextEnergyPointChanged;
            TimeBonusController.instance.OnGachaFinished -= OnGachaFinished;
        }
    }

    public void UpdateEnergyValue()
    {
        // Shows "current/max". At 3/5 the refill progress stays visible, and at 5/5 or above it is
        // hidden.
        energyText.text = SaveGameController.instance.GetEnergyValue().ToString() + "/" + SaveGameController.instance.GetMaxEnergyValue().ToString();
        if (SaveGameController.instance.GetEnergyValue() >= SaveGameController.instance.GetMaxEnergyValue())
            nextEnergyProgress.gameObject.SetActive(false);
        else
            nextEnergyProgress.gameObject.SetActive(true);

        TimeBonusController.instance.CheckWorkingState();
    }

	public void UpdateScrapsValue()
	{
		scrapsText.text = SaveGameController.instance.GetScrapValue().ToString();
	}

    /// <summary>
    /// Consumes one-shot requests that were left in PlayerPrefs before this scene loaded. The
    /// CompareTo(string.Empty) &gt; 0 tests are true for any non-empty value.
    /// </summary>
    private void CheckPrefsData()
    {
        // We save all data at the begin of the game
        SaveGameController.instance.SaveGameData(false);

        // We try to advance to the new country. If we are on the last one, we just display a message
        if (PlayerPrefs.GetString("ProjectV.CountryCompleted", string.Empty).CompareTo(string.Empty) > 0)
        {
            bool newCountryUnlocked = PlayerPrefs.GetInt("ProjectV.CountryUnlocked", 0) != 0;
            playWindowPanel.GetComponent<PlayWindowPanelController>().SelectNextCountry(PlayerPrefs.GetString("ProjectV.CountryCompleted"), newCountryUnlocked);
        }

        if (PlayerPrefs.GetInt("ProjectV.SetBuildGliderState", 0) == 1)
        {
            // The flag is cleared first. The canvas animator then jumps to the end of CanvasInit,
            // and Update(0) applies that pose at once, before build mode is entered without a
            // click sound.
            PlayerPrefs.SetInt("ProjectV.SetBuildGliderState", 0);
            animator.PlayInFixedTime("CanvasInit", 0, 1.0f);
            animator.Update(0);
            OnBuildButtonClickedCore();
        }

        if (PlayerPrefs.GetString("ProjectV.OpenShopWindow", string.Empty).CompareTo(string.Empty) > 0)
        {
            OpenShopOnSpecificPanel(PlayerPrefs.GetString("ProjectV.OpenShopWindow"));
            AnalyticsController.LogScreen("ShopPanelFromGameplayLevel");
        }

        if (PlayerPrefs.GetInt("ProjectV.OpenAdvantureClub", 0) == 1)
        {
            SwitchToMenuPanel(EMenuPanels.Menu_Club);
        }

        if (PlayerPrefs.GetInt("ProjectV.RateApp", 0) == 1)
        {
            PlayerPrefs.SetInt("ProjectV.RateApp", 0);
            DisplayRateWindow();
        }

        // Prefs clear
        PlayerPrefs.SetString("ProjectV.CountryCompleted", string.Empty);
        PlayerPrefs.SetInt("ProjectV.CountryUnlocked", 0);
        PlayerPrefs.SetString("ProjectV.OpenShopWindow", string.Empty);
        PlayerPrefs.SetInt("ProjectV.OpenAdvantureClub", 0);
        PlayerPrefs.Save();
    }

    private void DisplayRateWindow()
    {
        // The dialogs call back by method name on this GameObject: a positive answer leads to
        // OnLikeGame and then OnRateGame, and a negative one leads to OnDislikeGame and then
        // SendEmail, so renaming those methods breaks the chain.
        DialogWindowController dialog = UIHelper.CreateDialogWindow(LanguageManager.Instance.GetTextValue("Rate.Ask"));
        dialog.HideCloseButton();
        dialog.HideOkButton();
        dialog.ShowDialogButtons();
        dialog.SetPositiveEvent(this.gameObject, "OnLikeGame");
        dialog.SetNegativeEvent(this.gameObject, "OnDislikeGame");
    }

    private void OnLikeGame()
    {
        DialogWindowController dialog = UIHelper.CreateDialogWindow(LanguageManager.Instance.GetTextValue("Rate.Positive"));
        dialog.HideCloseButton();
        dialog.HideOkButton();
        dialog.ShowDialogButtons();
        dialog.SetPositiveEvent(this.gameObject, "OnRateGame");        
    }

    private void OnDislikeGame()
    {
        DialogWindowController dialog = UIHelper.CreateDialogWindow(LanguageManager.Instance.GetTextValue("Rate.Negative"));
        dialog.HideCloseButton();
        dialog.HideOkButton();
        dialog.ShowDialogButtons();
        dialog.SetPositiveEvent(this.gameObject, "SendEmail");
    }

    private void SendEmail()
    {
        string email = "support@skygame.example";
        // EscapeURL encodes spaces as "+", which a mailto subject would show literally, so they
        // are turned into %20.
        string subject = WWW.EscapeURL("Torroto: Sky Explorers Feedback").Replace("+", "%20");
        Application.OpenURL("mailto:" + email + "?subject=" + subject);
    }

    private void OnRateGame()
    {
        // The rated flag is set before the save so that it is included in the saved data.
        SaveGameController.instance.SetGameRated();

        // For sure we save this because the aplication will close
        SaveGameController.instance.SaveGameData(false);

        Application.OpenURL("https://play.google.com/store/apps/details?id=YOUR_APP_PACKAGE_ID");
    }

    #region GachaPart
    private void OnGachaFinished(string data)
    {
        // The reminder is shown at most once, because the flag is saved before the check. If the
        // postcard view is already open, the dialog is skipped but the flag still counts as used.
        if (PlayerPrefs.GetInt("ProjectV.RemindAboutGachaRewards", 0) == 0)
        {
            PlayerPrefs.SetInt("ProjectV.RemindAboutGachaRewards", 1);
            PlayerPrefs.Save();

            if (!adventureClubWindowPanel.GetComponent<AdventureClubWindowPanel>().postcardController.gameObject.activeInHierarchy)
            {
                DialogWindowController dialog = UIHelper.CreateDialogWindow(LanguageManager.Instance.GetTextValue("Info.GachaRewardRemind"));
                dialog.SetMessageEvent(this.gameObject, "OnOpenPostcardWindow");
            }
        }
    }

    private void OnOpenPostcardWindow()
    {
        // Switches to the club panel first, then opens the postcard for the country stored with
        // the gacha reward.
        SwitchToMenuPanel(EMenuPanels.Menu_Club);
        adventureClubWindowPanel.GetComponent<AdventureClubWindowPanel>().OpenPostcardWindow(SaveGameController.instance.GetGachaRewardCountry());
    }
    #endregion
    #region BlackCoverFinish
    private void OnBlackCoverFinish()
    {
        // Runs once the fade registered in Awake completes; removing the cover object ends the
        // effect.
        Destroy(blackCover.gameObject);
    }
    #endregion
#endregion

} // Class MainMenuCanvas
