/*
 * Runs an upgrade screen where the player picks a part from a shared toolbox, views its stat
 * charts, and spends resources to raise the part's fusion or evolution level. Init must run before
 * the panel is first enabled. It subscribes to the toolbox click and unlock events and fetches the
 * saved equipment dictionary, which every other method indexes by the selected part's code name.
 * Each change of selection refreshes three views in turn: fusion costs, evolution costs and stat
 * charts. The fusion and evolution buttons open confirm panels that overlay simulated next-level
 * stats on the charts; confirming deducts resources through the save controller, raises the level
 * on the equipment entry, redraws everything and saves.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

/// <summary>
/// Lives alongside the toolbox panel: OnEnable takes over the toolbox's snapping and list selector,
/// and OnDisable hands them back.
/// </summary>
public class UpgradePartsWindowPanel : MonoBehaviour
{
	/// <summary>
	/// Raises the part click and unlock events this panel reacts to, and supplies the selected
	/// button when no click has set one yet.
	/// </summary>
	public PartsToolboxPanelController partsToolboxPanelController;						// reference to the toolbox panel
	
	/// <summary>
	/// Set through OnSetMainMenuController. The confirm paths call it to refresh currency displays
	/// without a null check, so it must be assigned before any fusion or evolution succeeds.
	/// </summary>
	private MainMenuController mainMenuController;										// reference to the main menu interface

    /// <summary>
    /// Shown for as long as the panel is enabled and hidden again in OnDisable.
    /// </summary>
    public RectTransform pushedButtonImage;

    /// <summary>
    /// Cloned once for each evolution cost entry into the evolution scroll view's content.
    /// </summary>
    public GameObject partButtonTemplate;
	
	public GameObject upgradePanel;
	public GameObject currencyShopPanel;
	
	public GameObject fusionPanel;
	
	public GameObject fusionItemsCountInfo;
	public GameObject fusionPriceInfo;
	public GameObject fusionBtn;
	public GameObject fusionButtonsContainer;
	
	public GameObject evolutionPanel;

	/// <summary>
	/// Its content holds the generated cost entries, and the next and previous handlers drive its
	/// velocity directly.
	/// </summary>
	public ScrollRect evolutionCurrencyScrollView;
	
	public GameObject evolutionBtn;
	public GameObject evolutionButtonsContainer;
	
	public GameObject partInfoPanel;
    public GameObject partNamePanel;

    public GameObject listSelectorPrefab;
    private GameObject listSelector;

    public GameObject maxFusionLevelReachedInfo;
    public GameObject maxEvolutionLevelReachedInfo;

	public ParticleSystem particlesFusion;
    public ParticleSystem particlesEvolution;

    /// <summary>
    /// Set by UpdateEvolutionInfo, and true only when the player holds enough of every listed
    /// evolution cost. OnEvolutionConfirmClick trusts this flag instead of checking the costs
    /// again.
    /// </summary>
    private bool allowEvolution = true;
										
	/// <summary>
	/// Code name of the part on display. It is the key into the equipment dictionary and the part
	/// catalog, the suffix of the localization key "PART." + name, and the Resources path of the
	/// part's prefab.
	/// </summary>
	private string selectedPart;										// the last shop button pressed
	/// <summary>
	/// Stays null when the selection came from PlayerPrefs rather than a click, and the confirm
	/// handlers then ask the toolbox for its selected button.
	/// </summary>
	private GameObject selectedPartButton;

	private float tempPartsScrollX;
	
	/// <summary>
	/// Saved equipment keyed by part code name. Each entry carries the count, fusion level and
	/// evolution level that the update and confirm methods read and write.
	/// </summary>
	Dictionary<string, EquipmentPart> equipment;
	
	/// <summary>
	/// Wires the toolbox event handlers and loads the equipment. It must come before the first
	/// OnEnable, because OnEnable indexes equipment straight away.
	/// </summary>
	public void Init()
	{
		partsToolboxPanelController.OnToolboxPartButtonClickedEvent += OnToolboxPartButtonClicked;
        partsToolboxPanelController.buyPartInfoPanel.OnPartUnlockedEvent += OnPartUnlockedFromPartsToolboxPanel;

        equipment = SaveGameController.instance.GetEquipment();
	}

	void Start() {
    }

	public void OnSetMainMenuController(MainMenuController newController)
	{
		mainMenuController = newController;	
	}
	
	void OnEnable()
	{
        pushedButtonImage.gameObject.SetActive(true);

        // Falls back to the first equipment key when no selection is stored. First throws on an
        // empty dictionary, so equipment needs at least one entry before this panel opens.
        selectedPart = PlayerPrefs.GetString("ProjectV.CurrentSelectedPartCodeName", equipment.First().Key);

        UpdateFusionInfo();
		UpdateEvolutionInfo();
		UpdatePartInfo();
		
		// The toolbar stays snapped with its list selector on for as long as this panel is
		// visible, and OnDisable turns both off.
		partsToolboxPanelController.SetPartsToolbarSnapped(true);
		partsToolboxPanelController.SetListSelectorEnabled(true);

        partsToolboxPanelController.OnRefreshPartScrollView(true);

        AnalyticsController.LogScreen ("UpgradePanel");
    }
	
	/// <summary>
	/// Undoes OnEnable. The null checks let it run when references are unassigned or already
	/// destroyed, since Unity's == treats destroyed objects as null. It also asks the main menu to
	/// refresh its glider parts.
	/// </summary>
	void OnDisable()
	{
        if (pushedButtonImage != null)
        {
            pushedButtonImage.gameObject.SetActive (false);
        }
		
		if(mainMenuController!=null)
			mainMenuController.RefreshGliderParts ();
		
		if(partsToolboxPanelController!=null)
		{
			partsToolboxPanelController.SetPartsToolbarSnapped (false);
			partsToolboxPanelController.SetListSelectorEnabled (false);
		}

		ClearSimulationCharts();
	}
	
	/// <summary>
	/// The handler stays subscribed while the panel is hidden, so the activeInHierarchy guard stops
	/// a hidden panel from changing its selection.
	/// </summary>
	public void OnToolboxPartButtonClicked(GameObject partButton)
	{
		if(!gameObject.activeInHierarchy)
			return;
		
		selectedPart = partButton.name;
		selectedPartButton = partButton;
		
		UpdateFusionInfo();
		UpdateEvolutionInfo();
		UpdatePartInfo();

		ClearSimulationCharts();
		
		// Closing both confirm panels means a new selection never keeps a preview built for the
		// previous part. Each cancel also clears the simulation charts.
		OnFusionCancelClick();
		OnEvolutionCancelClick ();
	}
    #region Sounds
    public void PlayButtonClickSound()
    {
        SoundManager.instance.PlayClick0();
    }
    #endregion
    /// <summary>
    /// Fills the name, the stars and up to four stat rows. Boosts show power, fuel and durability,
    /// plus radius only for impulsable boosts; every other category shows aerodynamics, lift,
    /// durability and steering. Each chart gets the configured statistic for its key, the part's
    /// base factor and its current value. When showUpgradeStatsAnimation is set, the charts play
    /// their upgrade animation and get no new data.
    /// </summary>
    public void UpdatePartInfo(bool showUpgradeStatsAnimation = false)
    {
        partNamePanel.transform.Find("PartName").GetComponent<Text>().text = LanguageManager.Instance.GetTextValue("PART." + selectedPart).ToUpper();

        // Loads the part prefab from Resources/GliderParts by code name, so every selectable part
        // needs a prefab there that carries a GliderPart component.
        var gliderPart = (Resources.Load("GliderParts/"+selectedPart) as GameObject).GetComponent<GliderPart>();

        // The part's category from the catalog picks the stat layout, and it is compared against
        // the enum member's name as a string.
        string partCategory = XMLGliderReader.GetAllParts() [selectedPart];

        if (partCategory.Equals (PartCategories.Boosts.ToString())){

            BoostBaseController boost = gliderPart.gameObject.GetComponent<BoostBaseController>();   

            partInfoPanel.transform.Find("Stat1/StatLabelTf").GetComponent<Text>().text = LanguageManager.Instance.GetTextValue ("Stats.Power");
            partInfoPanel.transform.Find("Stat2/StatLabelTf").GetComponent<Text>().text = LanguageManager.Instance.GetTextValue ("Stats.Fuel");
            partInfoPanel.transform.Find("Stat3/StatLabelTf").GetComponent<Text>().text = LanguageManager.Instance.GetTextValue ("Stats.Durability");

            if (showUpgradeStatsAnimation)
            {
                partInfoPanel.transform.Find("Stat1/Chart").GetComponent<ChartStatsController>().ShowUpgradeAnimation();
                partInfoPanel.transform.Find("Stat2/Chart").GetComponent<ChartStatsController>().ShowUpgradeAnimation();
                partInfoPanel.transform.Find("Stat3/Chart").GetComponent<ChartStatsController>().ShowUpgradeAnimation();
            }
            else
            {
                Debug.Log (XMLGameConfigReader.GetPartStatistics ()["power"] + " " + boost.GetBoostPower () + " " + boost.Power);
                partInfoPanel.transform.Find("Stat1/Chart").GetComponent<ChartStatsController>().SetData(XMLGameConfigReader.GetPartStatistics () ["power"], boost.GetBoostPower (), boost.Power); 
                partInfoPanel.transform.Find("Stat2/Chart").GetComponent<ChartStatsController>().SetData(XMLGameConfigReader.GetPartStatistics () ["fuel"], boost.GetBoostFuel (), boost.Fuel); 
                partInfoPanel.transform.Find("Stat3/Chart").GetComponent<ChartStatsController>().SetData(XMLGameConfigReader.GetPartStatistics () ["durability"], gliderPart.GetDurabilityBaseFactor (), gliderPart.Durability); 
            }

            // Only impulsable boosts have a field radius, so the fourth row is shown for them and
            // hidden for other boosts.
            if (boost as BoostImpulsableController != null) 
            {
                var boostImpulsable = boost as BoostImpulsableController;

                partInfoPanel.transform.Find("Stat4/StatLabelTf").GetComponent<Text>().text = LanguageManager.Instance.GetTextValue ("Stats.Radius");
                if (showUpgradeStatsAnimation)
                {
                    partInfoPanel.transform.Find("Stat4/Chart").GetComponent<ChartStatsController>().ShowUpgradeAnimation();
                }
                else
                {
                    partInfoPanel.transform.Find("Stat4/Chart").GetComponent<ChartStatsController>().SetData(XMLGameConfigReader.GetPartStatistics () ["fieldRadius"], boostImpulsable.GetFieldRadius (), boostImpulsable.Radius); 
                }

                partInfoPanel.transform.Find("Stat4").gameObject.SetActive(true);    
            }
            else
            {
                partInfoPanel.transform.Find("Stat4").gameObject.SetActive(false);   
            }
        }
        else 
        {
            partInfoPanel.transform.Find("Stat1/StatLabelTf").GetComponent<Text>().text = LanguageManager.Instance.GetTextValue ("Stats.Aerodynamics");
            partInfoPanel.transform.Find("Stat2/StatLabelTf").GetComponent<Text>().text = LanguageManager.Instance.GetTextValue ("Stats.LiftForce");
            partInfoPanel.transform.Find("Stat3/StatLabelTf").GetComponent<Text>().text = LanguageManager.Instance.GetTextValue ("Stats.Durability");
            partInfoPanel.transform.Find("Stat4/StatLabelTf").GetComponent<Text>().text = LanguageManager.Instance.GetTextValue ("Stats.Steering");
            // Non-boost parts always use the fourth row, so it is enabled again here in case a
            // boost selected earlier hid it.
            partInfoPanel.transform.Find("Stat4").gameObject.SetActive (true);

            if (showUpgradeStatsAnimation)
            {
                partInfoPanel.transform.Find("Stat1/Chart").GetComponent<ChartStatsController>().ShowUpgradeAnimation();
                partInfoPanel.transform.Find("Stat2/Chart").GetComponent<ChartStatsController>().ShowUpgradeAnimation();
                partInfoPanel.transform.Find("Stat3/Chart").GetComponent<ChartStatsController>().ShowUpgradeAnimation();
                partInfoPanel.transform.Find("Stat4/Chart").GetComponent<ChartStatsController>().ShowUpgradeAnimation();
            }
            else
            {
                partInfoPanel.transform.Find("Stat1/Chart").GetComponent<ChartStatsController>().SetData(XMLGameConfigReader.GetPartStatistics () ["aerodynamics"], gliderPart.GetAerodynamicsBaseFactor(), gliderPart.Aerodynamics);       
                partInfoPanel.transform.Find("Stat2/Chart").GetComponent<ChartStatsController>().SetData(XMLGameConfigReader.GetPartStatistics () ["liftForce"],  gliderPart.GetLiftBaseFactor(), gliderPart.Lift);       
                partInfoPanel.transform.Find("Stat3/Chart").GetComponent<ChartStatsController>().SetData(XMLGameConfigReader.GetPartStatistics () ["durability"], gliderPart.GetDurabilityBaseFactor(), gliderPart.Durability);       
                partInfoPanel.transform.Find("Stat4/Chart").GetComponent<ChartStatsController>().SetData(XMLGameConfigReader.GetPartStatistics () ["steering"], gliderPart.GetSteeringBaseFactor(), gliderPart.Steering);                        
            }
        }
		
		// A part with no saved entry shows zero stars; otherwise its fusion level is passed, so a
		// part at fusion level 2 passes 2.
		var currentPart = SaveGameController.instance.GetEquipmentPart(selectedPart);

        UIHelper.OnSetStarsUI(partNamePanel.transform.Find("Stars"), currentPart==null?0:currentPart.PartFusionLevel);
    }
	
	#region Fusion Panel

	/// <summary>
	/// Opens the fusion confirm buttons and closes any open evolution preview. It then overlays the
	/// stats the part would have at fusion level + 1 with its evolution unchanged: fusion 2 and
	/// evolution 0 are simulated as (3, 0).
	/// </summary>
	public void OnFusionClick()
	{
		fusionBtn.GetComponent<UIScaleAnimator>().StartAnimation();
		fusionButtonsContainer.GetComponent<UIScaleAnimator>().StartAnimation();
		fusionButtonsContainer.GetComponent<UIAlphaAnimator>().StartAnimation();
		
		OnEvolutionCancelClick();
		
		var gliderPart = (Resources.Load("GliderParts/"+selectedPart) as GameObject).GetComponent<GliderPart>();

        string partCategory = XMLGliderReader.GetAllParts() [selectedPart];

        // Follows the same boost and non-boost split as UpdatePartInfo, so each preview lands on
        // the row that shows that stat. Boosts that are not impulsable get no fourth simulation
        // because their fourth row is hidden.
        if (partCategory.Equals (PartCategories.Boosts.ToString())){

            BoostBaseController boost = gliderPart.gameObject.GetComponent<BoostBaseController>();   
            partInfoPanel.transform.Find("Stat1/Chart").GetComponent<ChartStatsController>().SetSimulation(XMLGameConfigReader.GetPartStatistics () ["power"],  boost.GetSimulatedPower(equipment [selectedPart].PartFusionLevel + 1, equipment [selectedPart].PartEvolutionLevel)); 
            partInfoPanel.transform.Find("Stat2/Chart").GetComponent<ChartStatsController>().SetSimulation(XMLGameConfigReader.GetPartStatistics () ["fuel"],  boost.GetSimulatedFuel(equipment [selectedPart].PartFusionLevel + 1, equipment [selectedPart].PartEvolutionLevel)); 
            partInfoPanel.transform.Find("Stat3/Chart").GetComponent<ChartStatsController>().SetSimulation(XMLGameConfigReader.GetPartStatistics () ["durability"], gliderPart.GetSimulationDurability(equipment [selectedPart].PartFusionLevel + 1, equipment [selectedPart].PartEvolutionLevel)); 
                
            if (boost as BoostImpulsableController != null) 
            {
                var boostImpulsable = boost as BoostImpulsableController;
                partInfoPanel.transform.Find("Stat4/Chart").GetComponent<ChartStatsController>().SetSimulation(XMLGameConfigReader.GetPartStatistics () ["fieldRadius"],  boostImpulsable.GetSimulatedRadius(equipment [selectedPart].PartFusionLevel + 1, equipment [selectedPart].PartEvolutionLevel)); 
            }
        }
        else 
        {
            partInfoPanel.transform.Find("Stat1/Chart").GetComponent<ChartStatsController>().SetSimulation(XMLGameConfigReader.GetPartStatistics () ["aerodynamics"],  gliderPart.GetSimulationAerodynamics(equipment [selectedPart].PartFusionLevel + 1, equipment [selectedPart].PartEvolutionLevel));       
            partInfoPanel.transform.Find("Stat2/Chart").GetComponent<ChartStatsController>().SetSimulation(XMLGameConfigReader.GetPartStatistics () ["liftForce"],   gliderPart.GetSimulationLiftForce(equipment [selectedPart].PartFusionLevel + 1, equipment [selectedPart].PartEvolutionLevel));       
            partInfoPanel.transform.Find("Stat3/Chart").GetComponent<ChartStatsController>().SetSimulation(XMLGameConfigReader.GetPartStatistics () ["durability"],  gliderPart.GetSimulationDurability(equipment [selectedPart].PartFusionLevel + 1, equipment [selectedPart].PartEvolutionLevel));       
            partInfoPanel.transform.Find("Stat4/Chart").GetComponent<ChartStatsController>().SetSimulation(XMLGameConfigReader.GetPartStatistics () ["steering"],  gliderPart.GetSimulationSteering(equipment [selectedPart].PartFusionLevel + 1, equipment [selectedPart].PartEvolutionLevel));                        
        }
	}
	
	/// <summary>
	/// Checks the part count and gold against the fusion cost at the current level before spending
	/// anything. Example: the cost is 3 parts and 500 gold and the player holds 4 parts and 800
	/// gold. The check passes, gold is saved as 300, 3 copies are removed, one is added back and
	/// the fusion level rises by one.
	/// </summary>
	public void OnFusionConfirmClick()
	{
		var fusionCount = XMLGliderReader.GetFusionUpgradeItemCount(selectedPart, equipment[selectedPart].PartFusionLevel);
		var partsCount =  equipment[selectedPart].Count;
		
		var goldPrice = XMLGliderReader.GetFusionUpgradePrice (selectedPart, equipment [selectedPart].PartFusionLevel);
		var playerGold = SaveGameController.instance.GetGoldValue ();
		
		if(partsCount >= fusionCount && playerGold >= goldPrice)
		{
			// Both cost lookups still see the level before fusion, because the increment below
			// comes afterwards, so the player pays exactly what the check above compared.
			SaveGameController.instance.SaveGoldValue(SaveGameController.instance.GetGoldValue() - XMLGliderReader.GetFusionUpgradePrice(selectedPart, equipment [selectedPart].PartFusionLevel));
			SaveGameController.instance.RemovePartFromEquipment(selectedPart, XMLGliderReader.GetFusionUpgradeItemCount(selectedPart, equipment [selectedPart].PartFusionLevel));
			
			// One copy of the part is added back after the fused copies are removed.
			SaveGameController.instance.AddPartToEquipment(selectedPart, 1);
			// Raised only after all deductions, because every cost lookup above keys on the old
			// level.
			equipment[selectedPart].PartFusionLevel = equipment[selectedPart].PartFusionLevel + 1;
			
			// Refreshes in this order: fusion costs for the new level, animated charts, then
			// evolution costs, which depend on the fusion level. After that it updates the toolbox
			// list and the gold display and saves.
			UpdateFusionInfo();
			UpdatePartInfo(true);
			UpdateEvolutionInfo();
			partsToolboxPanelController.OnRefreshPartScrollView(true);
			mainMenuController.OnChangeGoldValue();
			SaveGameController.instance.SaveGameData(false);

			fusionBtn.GetComponent<UIScaleAnimator>().StartReverseAnimation();
            fusionButtonsContainer.GetComponent<UIScaleAnimator>().StartReverseAnimation();
            fusionButtonsContainer.GetComponent<UIAlphaAnimator>().StartReverseAnimation();

            // A selection restored from PlayerPrefs has no clicked button, so the toolbox's
            // selected button is used to restyle it.
            if(selectedPartButton == null)
                selectedPartButton = partsToolboxPanelController.GetSelectedButton ();

            UIHelper.SetEvolutionUILook (selectedPartButton, selectedPartButton.name);

            SoundManager.instance.PlaySecretPickup ();

			particlesFusion.Play(true);
		}
		else
		{
			// Shows a notice when parts or gold fall short and closes the fusion panel without
			// changing anything.
			var dialogWindow = UIHelper.CreateDialogWindow(LanguageManager.Instance.GetTextValue("Info.NotEnoughResourcesFusion"));
			dialogWindow.HideCloseButton();

            OnFusionCancelClick();
		}	
	}
	
	/// <summary>
	/// Plays the fusion panel's reverse animations and removes the preview overlay from all charts.
	/// </summary>
	public void OnFusionCancelClick()
	{
		fusionBtn.GetComponent<UIScaleAnimator>().StartReverseAnimation();
        fusionButtonsContainer.GetComponent<UIScaleAnimator>().StartReverseAnimation();
        fusionButtonsContainer.GetComponent<UIAlphaAnimator>().StartReverseAnimation();
		
		ClearSimulationCharts();
	}

    /// <summary>
    /// Shows the cost rows while the fusion level is below the catalog maximum for this part. At
    /// the maximum it greys out the button, hides and blanks both cost rows along with their check
    /// icons, and shows the max-level notice.
    /// </summary>
    void UpdateFusionInfo()
    {
        if(equipment[selectedPart].PartFusionLevel < XMLGliderReader.GetMaxFusion(selectedPart))
        {
            fusionPanel.SetActive(true);
            fusionPriceInfo.SetActive(true);
            fusionItemsCountInfo.SetActive(true);

            maxFusionLevelReachedInfo.SetActive(false);

            //fusion items info
            int fusionCount = XMLGliderReader.GetFusionUpgradeItemCount(selectedPart, equipment[selectedPart].PartFusionLevel);
            int partsCount = equipment[selectedPart].Count;

            // The singular label is used only when exactly one part is required; zero or several
            // use the plural label.
            if(fusionCount == 1)
            {
                fusionItemsCountInfo.transform.Find("PartNameText").GetComponent<Text>().text = fusionCount + " " + LanguageManager.Instance.GetTextValue("CURRENCY.ONE_PART");
            }
            else
            {
                fusionItemsCountInfo.transform.Find("PartNameText").GetComponent<Text>().text = fusionCount + " " + LanguageManager.Instance.GetTextValue("CURRENCY.PART");
            }

            // The check icon marks a requirement as met. The fusion button stays enabled either
            // way, and OnFusionConfirmClick makes the real check.
            if (partsCount >= fusionCount)
            {
                fusionItemsCountInfo.transform.Find("CheckIcon").gameObject.SetActive(true);
            }
            else 
            {
                fusionItemsCountInfo.transform.Find("CheckIcon").gameObject.SetActive(false);
            }

            // The parts cost uses the part's own image, styled to its evolution look.
            UIHelper.SwapSymbol(fusionItemsCountInfo.transform.transform, "Symbol", "GliderPartImages/"+selectedPart);
            UIHelper.SetEvolutionUILook (fusionItemsCountInfo, selectedPart);

            //fusion price info
            UIHelper.SwapSymbol(fusionPriceInfo.transform, "Symbol", "OtherImages/"+"gold");

            // Price for fusing from the current level; it changes once the level rises.
            long goldPrice = XMLGliderReader.GetFusionUpgradePrice(selectedPart, equipment [selectedPart].PartFusionLevel);
            long playerGold = SaveGameController.instance.GetGoldValue();

            fusionPriceInfo.transform.Find("PartNameText").GetComponent<Text>().text = goldPrice + " " + LanguageManager.Instance.GetTextValue("CURRENCY.GOLD");

            if (playerGold >= goldPrice)
            {
                fusionPriceInfo.transform.Find("CheckIcon").gameObject.SetActive(true);
            }
            else 
            {
                fusionPriceInfo.transform.Find("CheckIcon").gameObject.SetActive(false);
            }

            // Enabled whenever the part is below its maximum, whether or not the player can afford
            // the cost.
            ChangeButtonState(fusionBtn, true);
        }
        else
        {
            ChangeButtonState(fusionBtn, false);
            fusionPriceInfo.SetActive(false);
            fusionItemsCountInfo.SetActive(false);

            maxFusionLevelReachedInfo.SetActive(true);

            fusionItemsCountInfo.transform.Find("CheckIcon").gameObject.SetActive(false);
            fusionItemsCountInfo.transform.Find("PartNameText").GetComponent<Text>().text = string.Empty;

            fusionPriceInfo.transform.Find("CheckIcon").gameObject.SetActive(false);
            fusionPriceInfo.transform.Find("PartNameText").GetComponent<Text>().text = string.Empty;
        }
    }
	
	#endregion

	#region Evolution Panel

    /// <summary>
    /// Mirrors OnFusionClick for evolution. It previews stats at evolution + 1 with fusion level 0,
    /// which matches the fusion reset made on confirm: fusion 3 and evolution 0 are simulated as
    /// (0, 1).
    /// </summary>
    public void OnEvolutionClick()
    {
        evolutionBtn.GetComponent<UIScaleAnimator>().StartAnimation();
        evolutionButtonsContainer.GetComponent<UIScaleAnimator>().StartAnimation();
        evolutionButtonsContainer.GetComponent<UIAlphaAnimator>().StartAnimation();

        OnFusionCancelClick();

        var gliderPart = (Resources.Load("GliderParts/" + selectedPart) as GameObject).GetComponent<GliderPart>();

        string partCategory = XMLGliderReader.GetAllParts() [selectedPart];

        if (partCategory.Equals (PartCategories.Boosts.ToString())){

            BoostBaseController boost = gliderPart.gameObject.GetComponent<BoostBaseController>();   
            partInfoPanel.transform.Find ("Stat1/Chart").GetComponent<ChartStatsController> ().SetSimulation (XMLGameConfigReader.GetPartStatistics () ["power"], boost.GetSimulatedPower (0, equipment [selectedPart].PartEvolutionLevel + 1));
            partInfoPanel.transform.Find ("Stat2/Chart").GetComponent<ChartStatsController> ().SetSimulation (XMLGameConfigReader.GetPartStatistics () ["fuel"], boost.GetSimulatedFuel (0, equipment [selectedPart].PartEvolutionLevel + 1));
            partInfoPanel.transform.Find ("Stat3/Chart").GetComponent<ChartStatsController> ().SetSimulation (XMLGameConfigReader.GetPartStatistics () ["durability"], gliderPart.GetSimulationDurability (0, equipment [selectedPart].PartEvolutionLevel + 1));

            if (boost as BoostImpulsableController != null) {
                var boostImpulsable = boost as BoostImpulsableController;
                partInfoPanel.transform.Find ("Stat4/Chart").GetComponent<ChartStatsController> ().SetSimulation (XMLGameConfigReader.GetPartStatistics () ["fieldRadius"], boostImpulsable.GetSimulatedRadius (0, equipment [selectedPart].PartEvolutionLevel + 1)); 
            }
        }
        else 
        {
            partInfoPanel.transform.Find("Stat1/Chart").GetComponent<ChartStatsController>().SetSimulation(XMLGameConfigReader.GetPartStatistics () ["aerodynamics"],  gliderPart.GetSimulationAerodynamics(0, equipment [selectedPart].PartEvolutionLevel + 1));       
            partInfoPanel.transform.Find("Stat2/Chart").GetComponent<ChartStatsController>().SetSimulation(XMLGameConfigReader.GetPartStatistics () ["liftForce"],   gliderPart.GetSimulationLiftForce(0, equipment [selectedPart].PartEvolutionLevel + 1));       
            partInfoPanel.transform.Find("Stat3/Chart").GetComponent<ChartStatsController>().SetSimulation(XMLGameConfigReader.GetPartStatistics () ["durability"],  gliderPart.GetSimulationDurability(0, equipment [selectedPart].PartEvolutionLevel + 1));       
            partInfoPanel.transform.Find("Stat4/Chart").GetComponent<ChartStatsController>().SetSimulation(XMLGameConfigReader.GetPartStatistics () ["steering"],  gliderPart.GetSimulationSteering(0, equipment [selectedPart].PartEvolutionLevel + 1));                        
        }
    }

    /// <summary>
    /// Spends each listed cost when allowEvolution is set. The list is fetched with the same levels
    /// UpdateEvolutionInfo used to set the flag. Gold, energy and scrap are subtracted and their
    /// displays refreshed. Each part cost removes that many of the named part and adds one copy of
    /// the selected part. Item types other than these four are skipped.
    /// </summary>
    public void OnEvolutionConfirmClick()
    {
        #region CheckForEvolutions
        if (allowEvolution)
        {
            var evolutionPrices = XMLGliderReader.GetEvolutionPrices(selectedPart, equipment[selectedPart].PartFusionLevel, equipment[selectedPart].PartEvolutionLevel);

            for (int i = 0; i < evolutionPrices.Count; i++)
            {
                ItemController item = evolutionPrices[i];

                if (item.type == ItemType.GOLD)
                {                           
                    SaveGameController.instance.SaveGoldValue(SaveGameController.instance.GetGoldValue() - item.Value);
                    mainMenuController.OnChangeGoldValue();
                }
                else if (item.type == ItemType.ENERGY)
                {
                    SaveGameController.instance.SaveEnergyValue(SaveGameController.instance.GetEnergyValue() - item.Value);
                    mainMenuController.OnChangeEnergyValue();
                }
                else if (item.type == ItemType.SCRAP)
                {
                    SaveGameController.instance.SaveScrapValue(SaveGameController.instance.GetScrapValue() - item.Value);
                    mainMenuController.OnChangeScrapsValue();
                }
                else if (item.type == ItemType.PART)
                {
                    // The part count is a long, so it is cast to int for the removal call.
                    SaveGameController.instance.RemovePartFromEquipment(item.ItemName, (int)item.Value);
                    SaveGameController.instance.AddPartToEquipment(selectedPart, 1);
                }
            }

            // Fusion resets to 0 and evolution rises by one before the refresh, so the update
            // methods read the new levels. With evolution now at 1, UpdateEvolutionInfo switches
            // to the max-level state.
            equipment[selectedPart].PartFusionLevel = 0;

            equipment[selectedPart].PartEvolutionLevel = equipment[selectedPart].PartEvolutionLevel + 1;

            UpdateFusionInfo();
            UpdatePartInfo(true);
            UpdateEvolutionInfo();
            partsToolboxPanelController.OnRefreshPartScrollView(true);
            SaveGameController.instance.SaveGameData(false);

            evolutionBtn.GetComponent<UIScaleAnimator>().StartReverseAnimation();
            evolutionButtonsContainer.GetComponent<UIScaleAnimator>().StartReverseAnimation();
            evolutionButtonsContainer.GetComponent<UIAlphaAnimator>().StartReverseAnimation();

            // Same fallback as in the fusion path when the selection did not come from a click.
            if(selectedPartButton == null)
                selectedPartButton = partsToolboxPanelController.GetSelectedButton ();
            
            UIHelper.SetEvolutionUILook (selectedPartButton, selectedPartButton.name);

            SoundManager.instance.PlaySecretPickup ();

            particlesEvolution.Play(true);
        }
        else
        {
            // Reached when the last UpdateEvolutionInfo found any cost unmet; it shows a notice
            // and closes the evolution panel.
            var dialogWindow = UIHelper.CreateDialogWindow(LanguageManager.Instance.GetTextValue("Info.NotEnoughResourcesEvolution"));
            dialogWindow.HideCloseButton();

            OnEvolutionCancelClick();
        }
        #endregion								
    }

    /// <summary>
    /// Plays the evolution panel's reverse animations and removes the preview overlay from all
    /// charts.
    /// </summary>
    public void OnEvolutionCancelClick()
    {
        evolutionBtn.GetComponent<UIScaleAnimator>().StartReverseAnimation();
        evolutionButtonsContainer.GetComponent<UIScaleAnimator>().StartReverseAnimation();
        evolutionButtonsContainer.GetComponent<UIAlphaAnimator>().StartReverseAnimation();
        
        ClearSimulationCharts();
    }

    void UpdateEvolutionInfo()
    {
        // Evolution is offered only at level 0; level 1 or above shows the max-level notice. Each
        // call rebuilds the cost list from scratch and sets allowEvolution.
        if(equipment[selectedPart].PartEvolutionLevel < 1)
        {            
            evolutionPanel.SetActive(true);
            maxEvolutionLevelReachedInfo.SetActive(false);

            int itemPosition = 0;

            foreach(Transform child in evolutionCurrencyScrollView.content.transform)
            {
                // Destroy takes effect at the end of the frame, so the old entries still sit under
                // the content while new ones are added. The layout therefore counts with
                // itemPosition rather than the child count.
                GameObject.Destroy(child.gameObject);
            }

            // Reset before the loop so that a single unmet cost clears it for the whole list.
            this.allowEvolution = true;

            var evolutionPrices = XMLGliderReader.GetEvolutionPrices(selectedPart, equipment[selectedPart].PartFusionLevel, equipment[selectedPart].PartEvolutionLevel);

            for(int i=0; i<evolutionPrices.Count; i++)
            {                
                ItemController item = evolutionPrices[i];

                var go = Instantiate(partButtonTemplate, evolutionCurrencyScrollView.content.transform, false);
                // Entries are placed 130 units apart starting at x = 25, so three costs sit at 25,
                // 155 and 285.
                go.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(25 + itemPosition*130,0,0);
                go.transform.Find("FrontPlate").localScale = new Vector3(1.06f,1f,1f);

                // Part costs show the part's image in its evolution look; currency costs hide the
                // stars and show the currency icon.
                if (item.type == ItemType.PART)
                {
                    UIHelper.SwapSymbol(go.transform, "Symbol", "GliderPartImages/"+item.ItemName);
                    UIHelper.SetEvolutionUILook (go, item.ItemName);
                }
                else
                {
                    UIHelper.HideStars (go);
                    UIHelper.SwapSymbol(go.transform, "Symbol", "OtherImages/"+item.ItemName);
                }

                long requiredValue = item.Value;
                // Stays 0 for any type not handled below, so such a cost counts as met only when
                // its value is 0 or less.
                long playerReserve = 0;

                if (item.type == ItemType.PART){
                    playerReserve = equipment[item.ItemName].Count;
                }
                else if (item.type == ItemType.GOLD)
                {
                    playerReserve = SaveGameController.instance.GetGoldValue();
                }
                else if (item.type == ItemType.ENERGY)
                {
                    playerReserve = SaveGameController.instance.GetEnergyValue();
                }
                else if (item.type == ItemType.SCRAP)
                {
                    playerReserve = SaveGameController.instance.GetScrapValue ();
                }

                // An entry the player can afford gets a check icon, and any shortfall blocks the
                // evolution.
                if (playerReserve >= requiredValue )
                {
                    go.transform.Find("CheckIcon").gameObject.SetActive(true);
                }
                else 
                {
                    this.allowEvolution = false;
                }                 

                // The label key is "CURRENCY." plus the item type's name; a part cost of exactly
                // one switches to the singular label below.
                go.transform.Find("PartNameText").GetComponent<Text>().text = requiredValue + " " + LanguageManager.Instance.GetTextValue("CURRENCY." + item.type);
                SwapFonts.SwapFontsOnSpecificComponent(go.transform.Find("PartNameText").gameObject,0.8f);
                
                if (item.type == ItemType.PART && requiredValue==1){
                    go.transform.Find("PartNameText").GetComponent<Text>().text = requiredValue+" "+LanguageManager.Instance.GetTextValue("CURRENCY.ONE_PART");
                }

                // The size is set after the font swap, so it overrides whatever the swap applied.
                go.transform.Find("PartNameText").GetComponent<Text>().fontSize = 50;

                go.transform.Find("Count").gameObject.SetActive(false);

                itemPosition++;
            }

            // Sizes the content to fit every entry, so three costs give 3 * 130 + 25 = 415 units
            // of width.
            evolutionCurrencyScrollView.content.sizeDelta = new Vector2(itemPosition * 130 + 25, evolutionCurrencyScrollView.content.sizeDelta.y);

            // Unlike the fusion button, this button is enabled only when every evolution cost is
            // affordable.
            ChangeButtonState(evolutionBtn, allowEvolution);
        }
        else
        {
            ChangeButtonState(evolutionBtn, false);

            // Old entries are removed so that no cost list stays behind the max-level notice.
            foreach(Transform child in evolutionCurrencyScrollView.content.transform)
            {
                GameObject.Destroy(child.gameObject);
            }

            maxEvolutionLevelReachedInfo.SetActive(true);
        }		
    }

    /// <summary>
    /// Holding the button scrolls the content left at 300 units per second to reveal later entries,
    /// and releasing it stops the motion.
    /// </summary>
    public void OnNextEvolutionButtonClicked(bool bDown)
    {
        if(bDown)
        {
            evolutionCurrencyScrollView.velocity = new Vector2(-300,0);
        }
        else 
        {
            evolutionCurrencyScrollView.velocity = Vector2.zero;
        }
    }

    /// <summary>
    /// Holding the button scrolls the content right to reveal earlier entries, and releasing it
    /// stops the motion.
    /// </summary>
    public void OnPrevEvolutionButtonClicked(bool bDown)
    {
        if (bDown)
        {
            evolutionCurrencyScrollView.velocity = new Vector2(300,0);
        }
        else 
        {
            evolutionCurrencyScrollView.velocity = Vector2.zero;
        }
    }
	#endregion

    /// <summary>
    /// Disables only the Button component, so the button stays visible while ignoring clicks, and
    /// tints its Image mid-grey; enabling restores white. The object needs both an Image and a
    /// Button component.
    /// </summary>
    void ChangeButtonState(GameObject button, bool enable)
    {
        Color color = button.GetComponent<Image>().color;

        if (enable)
        {
            color = Color.white;
            button.GetComponent<Button>().enabled = true;
        }
        else
        {
            color = new Color(0.5f, 0.5f, 0.5f);
            button.GetComponent<Button>().enabled = false;
        }

        button.GetComponent<Image>().color = color;
    }

    /// <summary>
    /// Swaps the upgrade view for the currency shop, keeping exactly one of the two active.
    /// </summary>
    public void OnChangeWindowToPackages()
    {				
		upgradePanel.SetActive(false);
		currencyShopPanel.SetActive(true);
    }

    /// <summary>
    /// Swaps back from the currency shop to the upgrade view.
    /// </summary>
    public void OnChangeWindowToPartsInfo()
    {				
		upgradePanel.SetActive(true);
		currencyShopPanel.SetActive(false);
    }

	/// <summary>
	/// Clears the simulated overlay on all four charts, including the fourth chart while its row is
	/// hidden.
	/// </summary>
	void ClearSimulationCharts()
	{
        partInfoPanel.transform.Find("Stat1/Chart").GetComponent<ChartStatsController>().CleanSimulation();
		partInfoPanel.transform.Find("Stat2/Chart").GetComponent<ChartStatsController>().CleanSimulation();
		partInfoPanel.transform.Find("Stat3/Chart").GetComponent<ChartStatsController>().CleanSimulation();
		partInfoPanel.transform.Find("Stat4/Chart").GetComponent<ChartStatsController>().CleanSimulation();
	}

    /// <summary>
    /// Selects a part that was just unlocked in the toolbox and refreshes all three views. Unlike
    /// the click handler, it neither checks whether the panel is active nor closes an open confirm
    /// panel.
    /// </summary>
    void OnPartUnlockedFromPartsToolboxPanel(ItemType currencyUsed, GameObject part)
    {
        selectedPart = part.name;
        selectedPartButton = part;

        UpdateFusionInfo();
        UpdateEvolutionInfo();
        UpdatePartInfo();

    }
}
