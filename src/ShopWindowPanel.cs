/*
 * Runs the in-game shop screen: it builds two scroll lists from the game config's shop items, one
 * for currency packs and one for offers tied to the selected glider part, and handles buying from
 * them. Init must run before the panel is enabled, because it subscribes to the parts toolbox
 * events, loads the equipment dictionary that OnEnable reads and starts the store with this
 * GameObject as receiver. Real-money packs go through the store and end in OnPackPurchased or the
 * error and cancel handlers. In-game purchases open a confirm dialog whose answer reaches
 * OnBuyInternConfirmed. Both paths update SaveGameController, notify MainMenuController and
 * refresh the toolbox.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Soomla;
using Soomla.Store;
using SmartLocalization;


public class ShopWindowPanel : MonoBehaviour
{
    public PartsToolboxPanelController partsToolboxPanelController;
    private MainMenuController mainMenuController;

    [Header("GameObjects")]
    public RectTransform pushedButtonImage;
    public ScrollRect currenciesScroll;
    public ScrollRect partsScroll;
    public GameObject shopItemTemplate;
    public GameObject waitforPurchaseLayer;
    public ParticleSystem particlesGold;

    /// <summary>
    /// Code name of the part whose offers fill the parts list; it is loaded from PlayerPrefs on
    /// enable and replaced by toolbox events.
    /// </summary>
    private string selectedPart;
    private float tempPartsScrollX;
    PartCategories currentCategory;
    /// <summary>
    /// Filled in Init; OnEnable uses its first key as the fallback part, so it must be non-null and
    /// non-empty by then or First() throws.
    /// </summary>
    Dictionary<string, EquipmentPart> equipment;


    public void Init()
    {
        partsToolboxPanelController.OnToolboxPartButtonClickedEvent += OnToolboxPartButtonClicked;
        partsToolboxPanelController.buyPartInfoPanel.OnOpenShopEvent += OnOpenShopFromPartsToolboxPanel;
        partsToolboxPanelController.buyPartInfoPanel.OnPartUnlockedEvent += OnPartUnlockedFromPartsToolboxPanel;

        equipment = SaveGameController.instance.GetEquipment();

        // The store is initialised before this GameObject is registered as the receiver of its
        // purchase callbacks.
        Soomla.Store.Store.instance.Init();
        Soomla.Store.Store.instance.OnSetReceiver(this.gameObject);
    }

    // Use this for initialization
    void Start()
    {
        // Unity runs OnEnable before Start, so on first activation OnEnable rebuilds the parts
        // list and then this call rebuilds both lists.
        OnShopInit();
    }

    private void OnEnable()
    {
        // turn on the guiding box for highlighted selected part
        this.pushedButtonImage.gameObject.SetActive(true);

		selectedPart = PlayerPrefs.GetString ("ProjectV.CurrentSelectedPartCodeName",equipment.First().Key);
		currentCategory = (PartCategories)PlayerPrefs.GetInt ("ProjectV.CurrentSelectedCategory",0);

        partsToolboxPanelController.SetPartsToolbarSnapped(true);
        partsToolboxPanelController.SetListSelectorEnabled(true);

        // The toolbox view is refreshed for the restored selection, then only the parts list is
        // rebuilt; the currency list keeps what Start built.
        partsToolboxPanelController.OnRefreshPartScrollView(true);
        OnRefreshScrollLists(true);
    }

	public void OnSetMainMenuController(MainMenuController newController)
	{
		this.mainMenuController = newController;
	}

	private void OnShopInit ()
	{
		this.OnRefreshScrollLists(false);
	}

	private void OnRefreshScrollLists(bool refreshOnlyRightList = false)
	{
		OnRemoveAllElementsFromScroll(this.partsScroll);
        if (!refreshOnlyRightList)
			OnRemoveAllElementsFromScroll(this.currenciesScroll);

		Dictionary<int,string[]> itemList = XMLGameConfigReader.GetShopItems();
		
		int currencyListSize = 0;
		int partsListSize = 0;
		// Entries are read by key 0 to Count-1, so the config keys must be contiguous from zero or
		// the lookup throws. Field 0 picks the list, 1 is "extern" or "intern", 2 is the item id,
		// and intern rows add required currency, amount, gained currency and amount in 3 to 6.
		for(int i=0; i<itemList.Count; i++)
		{
            bool isCurrency = itemList[i][0].CompareTo("L") == 0;
            string shopItemType = itemList[i][1];
            string itemID = itemList[i][2];
            bool isPartItem = itemID.Contains("part");

            // On a parts-only refresh the currency rows are skipped, since their list was not
            // cleared.
            if (refreshOnlyRightList && isCurrency)
                continue;

			GameObject shopItem = Instantiate(this.shopItemTemplate, 
			                                              (!isCurrency)?this.partsScroll.content.transform:this.currenciesScroll.content.transform, 
			                                              false);
						
			if(isCurrency)
			{
				// Items sit in two columns 163 apart and rows 140 apart; the fourth item (index 3)
				// lands in column 1, row 1, at (212, -200).
				shopItem.GetComponent<RectTransform>().anchoredPosition = new Vector2(49 + (currencyListSize%2)*163, -60 - Mathf.FloorToInt(currencyListSize/2)*140);
				currencyListSize++;
			}
			else
			{
				shopItem.GetComponent<RectTransform>().anchoredPosition = new Vector2(49 + (partsListSize%2)*163, -60 - Mathf.FloorToInt(partsListSize/2)*140);
				partsListSize++;
			}
			
			// "extern" rows are real-money packs looked up in the store catalogue; "intern" rows
			// are paid in in-game currency.
			if(shopItemType.CompareTo("extern") == 0)
			{
				//VirtualCurrencyPack model
				VirtualCurrencyPack item = (VirtualCurrencyPack)StoreInfo.GetItemByItemId(itemID);
				
				UIHelper.SwapSymbol(shopItem.transform, "Symbol","ShopImages/"+itemID);
				
				shopItem.transform.Find("ItemNameText").GetComponent<Text>().text = item.CurrencyAmount + " " + LanguageManager.Instance.GetTextValue("CURRENCY." + item.CurrencyItemId);
                SwapFonts.SwapFontsOnSpecificComponent(shopItem.transform.Find("ItemNameText").gameObject, 0.8f, string.Empty);

				string price = Store.instance.GetPackPriceAndCurrency(itemID);
				// The store's localised price is used when it returns text; otherwise the
				// catalogue price is parsed and shown with two decimals and a dollar sign, e.g.
				// "0.99" becomes "0.99$".
				shopItem.transform.Find("BuyButton").GetChild(0).GetComponent<Text>().text = (price.Length > 0)?price:string.Format("{0:0.00}$", float.Parse(item.PurchaseType.GetPrice()));
				// itemID is declared inside the loop, so each button's lambda keeps its own id.
				shopItem.transform.Find("BuyButton").GetComponent<Button>().onClick.AddListener(() => {OnBuyExternButtonClicked(itemID);});
				
			}
			else if(shopItemType.CompareTo("intern") == 0)
			{
				ItemType currencyRequired = (ItemType)Enum.Parse(typeof(ItemType),itemList[i][3]);
				int amountRequired = int.Parse(itemList[i][4]);
				ItemType currencyGained = (ItemType)Enum.Parse(typeof(ItemType),itemList[i][5]);
				int amountGained = int.Parse(itemList[i][6]);

                if (isPartItem)
                {
                    // For part offers the config cost is overridden by the part's one-piece price
                    // and currency. With a piece price of 20, an offer of 5 parts costs 20 * 4 =
                    // 80 and an offer of 1 costs 20.
                    string[] gliderPart = XMLGliderReader.GetPartOnePiecePrice(selectedPart);
                    currencyRequired = (ItemType)Enum.Parse(typeof(ItemType), gliderPart[1]);
                    amountRequired = int.Parse(gliderPart[0]) * ((amountGained > 1) ? (amountGained - 1) : 1);
                }


                UIHelper.SwapSymbol(shopItem.transform, "Symbol", (!isPartItem)?("ShopImages/"+itemID):("GliderPartImages/" + selectedPart));

                string gainedItemName = (LanguageManager.Instance.GetTextValue("CURRENCY." + itemList[i][5]));
                // A single part gets its own singular label instead of the generic currency name.
                if (itemList[i][5] == ItemType.PART.ToString() && amountGained == 1)
                {
                    gainedItemName = LanguageManager.Instance.GetTextValue("CURRENCY.ONE_PART");
                }

				shopItem.transform.Find("ItemNameText").GetComponent<Text>().text = amountGained.ToString() + " " + gainedItemName;
                SwapFonts.SwapFontsOnSpecificComponent(shopItem.transform.Find("ItemNameText").gameObject, 0.8f, string.Empty);
                // The trailing spaces leave room in the label for the currency icon placed below.
                shopItem.transform.Find("BuyButton").GetChild(0).GetComponent<Text>().text = amountRequired + "     ";
				if(currencyRequired == ItemType.GOLD)
				{
					// Child 2 of the buy button holds the currency icons in the order gold, scrap,
					// energy; the one matching the cost is switched on.
					shopItem.transform.Find("BuyButton").GetChild(2).GetChild(0).gameObject.SetActive(true);
				}
				else if(currencyRequired == ItemType.SCRAP)
				{
					shopItem.transform.Find("BuyButton").GetChild(2).GetChild(1).gameObject.SetActive(true);
				}
				else if(currencyRequired == ItemType.ENERGY)
				{
					shopItem.transform.Find("BuyButton").GetChild(2).GetChild(2).gameObject.SetActive(true);
				}
				// set the placing of the image
				shopItem.transform.Find("BuyButton").GetChild(2).GetComponent<RectTransform>().anchoredPosition = new Vector2(
					CalcTextSize(amountRequired),
					shopItem.transform.Find("BuyButton").GetChild(2).GetComponent<RectTransform>().anchoredPosition.y);

				// The lambda captures the per-iteration values, so each button buys exactly the
				// offer it shows.
				shopItem.transform.Find("BuyButton").GetComponent<Button>().onClick.AddListener(() => {OnBuyInternButtonClicked(itemID, currencyRequired, amountRequired, currencyGained, amountGained);});

                if (currencyGained == ItemType.PART)
                {
                    UIHelper.SetEvolutionUILook(shopItem, selectedPart);
                }
                else
                {
                    UIHelper.HideStars(shopItem);
                }
			}
		}

        if (!refreshOnlyRightList)
    		currenciesScroll.content.sizeDelta = new Vector2(currenciesScroll.content.sizeDelta.x, 40 + Mathf.FloorToInt((currencyListSize+1)/2)*150);

		partsScroll.content.sizeDelta = new Vector2(partsScroll.content.sizeDelta.x, 40 + Mathf.FloorToInt((partsListSize+1)/2)*150);

	}
	
	/// <summary>
	/// Destroy takes effect at the end of the frame, so childCount stays fixed during the loop and
	/// every old child is removed, though they stay in the hierarchy alongside the new items until
	/// then.
	/// </summary>
	private void OnRemoveAllElementsFromScroll(ScrollRect scrollToClear)
	{
		for(int i=0; i<scrollToClear.content.transform.childCount; i++)
			Destroy(scrollToClear.content.transform.GetChild(i).gameObject);
	}
	
	private void OnBuyExternButtonClicked(string itemID)
	{
        // play sound !
        SoundManager.instance.PlayClick2();

        // The blocking layer stays up until one of the store callbacks below turns it off.
        this.waitforPurchaseLayer.SetActive(true);
		Store.instance.PurchasePack(itemID);
	}

	private void OnBuyInternButtonClicked(string itemID, ItemType currencyRequired, int amountRequired, ItemType currencyGained, int amountGained)
	{
        // play sound !
        SoundManager.instance.PlayClick2();

        DialogWindowController dialog = new DialogWindowController();

        bool enoughFunds = false;
        // Only gold and scrap balances are checked; any other required currency leaves enoughFunds
        // false and shows the not-enough-funds dialog.
        switch (currencyRequired)
        {
            case ItemType.GOLD:
                {
                    enoughFunds = (SaveGameController.instance.GetGoldValue() >= amountRequired);
                    break;
                }
            case ItemType.SCRAP:
                {
                    enoughFunds = (SaveGameController.instance.GetScrapValue() >= amountRequired);
                    break;
                }
        }

        if (enoughFunds)
		{
			string gainedItem = string.Empty;
            switch (currencyGained)
            {
                case ItemType.PART:
                    {
                        gainedItem = LanguageManager.Instance.GetTextValue("PART." + selectedPart);
                        break;
                    }
                default:
                    {
                        gainedItem = LanguageManager.Instance.GetTextValue("CURRENCY." + currencyGained);
                        break;
                    }
            }
            // The confirmation text is filled by replacing the {value}, {name}, {price} and
            // {currency} placeholders in the localised template.
            dialog = UIHelper.CreateDialogWindow(LanguageManager.Instance.GetTextValue("Info.DoYouWantToBuyMore").Replace("{value}",amountGained.ToString()).Replace("{name}",gainedItem).Replace("{price}",amountRequired.ToString()).Replace("{currency}",LanguageManager.Instance.GetTextValue("CURRENCY." + currencyRequired)));
			// The dialog is given this GameObject and the method name, so OnBuyInternConfirmed is
			// reached by name rather than by a direct call.
			dialog.SetMessageEvent(this.gameObject,"OnBuyInternConfirmed");
			// Index 0 holds the single cost entry and index 1 the single reward entry, the layout
			// OnBuyInternConfirmed reads.
			Dictionary<ItemType, int>[] requiredAndGained = new Dictionary<ItemType, int>[2] {new Dictionary<ItemType, int>(), new Dictionary<ItemType, int>()};
			requiredAndGained[0].Add(currencyRequired, amountRequired);
			requiredAndGained[1].Add(currencyGained, amountGained);
			dialog.SetMessageEventParam(requiredAndGained);
		}
		else
		{
			dialog = UIHelper.CreateDialogWindow(LanguageManager.Instance.GetTextValue("Shop.NotEnoughFunds"));
			dialog.HideCloseButton();
		}



	}

	/// <summary>
	/// Runs after the player confirms. Scrap is checked before gold for the cost, and the reward is
	/// credited only for energy or a part, which goes to selectedPart as it is at confirmation
	/// time.
	/// </summary>
	private void OnBuyInternConfirmed(Dictionary<ItemType, int>[] requiredAndGained)
	{
		ItemType wantedItem = ItemType.PART;
		int wantedItemValue = 0;
		// GET THE BILL
		if(requiredAndGained[0].ContainsKey(ItemType.SCRAP))
		{
			SaveGameController.instance.SaveScrapValue(SaveGameController.instance.GetScrapValue() - requiredAndGained[0][ItemType.SCRAP]);
			// MainMenuController is found by object name and told by message to redraw the changed
			// balance.
			GameObject.Find("MainMenuController").SendMessage("OnChangeScrapsValue");
		}
		else if(requiredAndGained[0].ContainsKey(ItemType.GOLD))
		{
			SaveGameController.instance.SaveGoldValue(SaveGameController.instance.GetGoldValue() - requiredAndGained[0][ItemType.GOLD]);
			GameObject.Find("MainMenuController").SendMessage("OnChangeGoldValue");
		}
		
		// SET GOODS
		if(requiredAndGained[1].ContainsKey(ItemType.ENERGY))
		{
			wantedItem = ItemType.ENERGY;
			wantedItemValue = requiredAndGained[1][wantedItem];
            
			SaveGameController.instance.SaveEnergyValue(SaveGameController.instance.GetEnergyValue() + wantedItemValue);
			GameObject.Find("MainMenuController").SendMessage("OnChangeEnergyValue");
		}
		else if(requiredAndGained[1].ContainsKey(ItemType.PART))
		{
			wantedItem = ItemType.PART;
			wantedItemValue = requiredAndGained[1][wantedItem];
			SaveGameController.instance.AddPartToEquipment(selectedPart, wantedItemValue);
		}


                            
		// The toolbox is refreshed so new part counts show, then the save is written once after
		// all balance changes.
		this.partsToolboxPanelController.OnRefreshPartScrollView();
		SaveGameController.instance.SaveGameData();
        string itemTextName = LanguageManager.Instance.GetTextValue("CURRENCY." + wantedItem);
        if (wantedItem == ItemType.PART && wantedItemValue == 1)
            itemTextName = LanguageManager.Instance.GetTextValue("CURRENCY.ONE_PART");

        DialogWindowController dialog = UIHelper.CreateDialogWindow(LanguageManager.Instance.GetTextValue("Shop.Congratulations").Replace("{value}", wantedItemValue.ToString()).Replace("{name}",itemTextName));
		dialog.HideCloseButton();
		this.particlesGold.Play();
	}

	/// <summary>
	/// Private and with no caller in this class, so it is reached by name on the GameObject that
	/// Init registered as the store's receiver. It credits the pack's amount to gold or scrap by
	/// matching the currency id.
	/// </summary>
	private void OnPackPurchased(string itemID)
	{
		this.waitforPurchaseLayer.SetActive(false);

		VirtualCurrencyPack model = (VirtualCurrencyPack)StoreInfo.GetItemByItemId(itemID);
		if(model.CurrencyItemId.Contains("GOLD"))
		{
			SaveGameController.instance.SaveGoldValue(SaveGameController.instance.GetGoldValue() + model.CurrencyAmount);
			GameObject.Find("MainMenuController").SendMessage("OnChangeGoldValue");
		}
		else if(model.CurrencyItemId.Contains("SCRAP"))
		{
			SaveGameController.instance.SaveScrapValue(SaveGameController.instance.GetScrapValue() + model.CurrencyAmount);
			GameObject.Find("MainMenuController").SendMessage("OnChangeScrapsValue");
		}

		
		partsToolboxPanelController.OnRefreshPartScrollView();
		SaveGameController.instance.SaveGameData();
		
		DialogWindowController dialog = UIHelper.CreateDialogWindow(LanguageManager.Instance.GetTextValue("Shop.Congratulations").Replace("{value}",model.CurrencyAmount.ToString()).Replace("{name}",LanguageManager.Instance.GetTextValue("CURRENCY." + model.CurrencyItemId)));
		dialog.HideCloseButton();

		this.particlesGold.Play();
		this.particlesGold.GetComponent<TransformRotationAnimator>().StartAnimation();
	}

	/// <summary>
	/// Like the cancel handler below, it clears the blocking layer so the shop becomes usable
	/// again.
	/// </summary>
	private void OnUnexpectedError()
	{
		this.waitforPurchaseLayer.SetActive(false);
		DialogWindowController dialog = UIHelper.CreateDialogWindow(LanguageManager.Instance.GetTextValue("Shop.UnexpectedError"));
		dialog.HideCloseButton();
	}

	private void OnPurchaseCancelled()
	{
		this.waitforPurchaseLayer.SetActive(false);
		DialogWindowController dialog = UIHelper.CreateDialogWindow(LanguageManager.Instance.GetTextValue("Shop.PurchaseCancelled"));
		dialog.HideCloseButton();
	}

	private void OnDisable()
	{
		// Unity's boolean check on objects is false for destroyed ones, which guards against
		// teardown when the panel is disabled while the scene unloads.
		if(this.pushedButtonImage)
			// turn off the guiding box for highlighted selected part
			this.pushedButtonImage.gameObject.SetActive(false);
		
		if(this.mainMenuController)
			this.mainMenuController.RefreshGliderParts();

        if (this.partsToolboxPanelController)
        {
            this.partsToolboxPanelController.SetPartsToolbarSnapped(false);
            this.partsToolboxPanelController.SetListSelectorEnabled(false);
        }
	}

    public void OnToolboxPartButtonClicked(GameObject partButton)
    {
        // The toolbox event also fires while the shop is hidden; those clicks are ignored.
        if (!gameObject.activeInHierarchy) return;

        selectedPart = partButton.name;

        OnRefreshScrollLists(true);
    }

    private void OnOpenShopFromPartsToolboxPanel(string partName)
    {
        selectedPart = partName;
        OnRefreshScrollLists(true);
    }

    private void OnPartUnlockedFromPartsToolboxPanel(ItemType currencyUsed, GameObject part)
    {
        selectedPart = part.name;
        OnRefreshScrollLists(true);
    }

	/// <summary>
	/// Estimates the pixel width of the price text by summing a fixed width per digit, used to
	/// place the currency icon after the number. For 150 it returns 11 + 13 + 10 = 34; characters
	/// that are not digits add nothing.
	/// </summary>
	private int CalcTextSize(int price)
	{
		int length = 0;
		string priceString = price.ToString();
		for(int i=0; i<priceString.Length; i++)
		{
			if(priceString[i].ToString().CompareTo("0") == 0)
				length+=10;
			else if(priceString[i].ToString().CompareTo("1") == 0)
				length+=11;
			else if(priceString[i].ToString().CompareTo("2") == 0)
				length+=12;
			else if(priceString[i].ToString().CompareTo("3") == 0)
				length+=12;
			else if(priceString[i].ToString().CompareTo("4") == 0)
				length+=12;
			else if(priceString[i].ToString().CompareTo("5") == 0)
				length+=13;
			else if(priceString[i].ToString().CompareTo("6") == 0)
				length+=12;
			else if(priceString[i].ToString().CompareTo("7") == 0)
				length+=11;
			else if(priceString[i].ToString().CompareTo("8") == 0)
				length+=13;
			else if(priceString[i].ToString().CompareTo("9") == 0)
				length+=12;
		}

		return length;
	}
}
