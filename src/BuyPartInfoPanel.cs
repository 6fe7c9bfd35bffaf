/*
 * Confirmation panel for unlocking a glider part. ShowInfoUnlockPart fills a localized prompt with
 * the part's name, price and currency from XMLGliderReader and draws its stat charts.
 * SetPositiveEvent stores the part and an optional receiver and message name, and the positive
 * button later acts on them. On confirm, OnUnlockConfirmed deducts gold or scrap through
 * SaveGameController, adds the part to the equipment, saves, notifies the receiver and
 * OnPartUnlockedEvent, and shows a result dialog; if funds are short it raises OnOpenShopEvent
 * instead. The stored part is set only by SetPositiveEvent, so SetPositiveEvent must run before
 * the positive button is clicked.
 */
using SmartLocalization;
using System;
using UnityEngine;
using UnityEngine.UI;

public class BuyPartInfoPanel : MonoBehaviour
{
    public Text infoText;
    public GameObject partInfoPanel;

    /// <summary>
    /// Receiver and method name given to SetPositiveEvent; both must be non-null for a SendMessage
    /// to be sent after an unlock or a buy request.
    /// </summary>
    private GameObject messageReciever;
    private string message;
    /// <summary>
    /// Part acted on by OnPositiveClick; only SetPositiveEvent assigns it, ShowInfoUnlockPart does
    /// not.
    /// </summary>
    private GameObject requestPart;
    /// <summary>
    /// Chooses the positive button's path: once ShowInfoUnlockPart sets it, clicks go to
    /// OnUnlockConfirmed, otherwise to OnWantToBuyClicked.
    /// </summary>
    private bool isUnlockRequest;

    public delegate void OnOpenShopDelegate(string partName);
    public event OnOpenShopDelegate OnOpenShopEvent;

    public delegate void OnPartUnlockedDelegate(ItemType currencyUsed, GameObject part);
    public event OnPartUnlockedDelegate OnPartUnlockedEvent;

    void Start()
    {

    }

    void Update()
    {

    }

    public void SetPositiveEvent(GameObject messageReciever, string message, GameObject part)
    {
        this.messageReciever = messageReciever;
        this.message = message;
        requestPart = part;
    }

    /// <summary>
    /// Passes the part name straight to OnOpenShopEvent listeners and leaves the panel's visibility
    /// unchanged.
    /// </summary>
    public void ShowInfoBuyMore(GameObject part)
    {
        if (OnOpenShopEvent != null)
        {
            OnOpenShopEvent(part.name);
        }
    }

    public void ShowInfoUnlockPart(GameObject part)
    {
        gameObject.SetActive(true);

        // The lookup returns the amount at index 0 and the currency name at index 1, and the
        // currency name also builds the localization key; for example, a part priced "500" in
        // "GOLD" fills {price} with 500 and {currency} with the text for CURRENCY.GOLD.
        string[] unlockPrice = XMLGliderReader.GetPartUnlockPrice(part.name);
        string info = LanguageManager.Instance.GetTextValue("Info.DoYouWantToUnlock");
        string infoResult = info.Replace("{name}", LanguageManager.Instance.GetTextValue("PART." + part.name)).Replace("{price}", unlockPrice[0]).Replace("{currency}", LanguageManager.Instance.GetTextValue("CURRENCY." + unlockPrice[1]));
        infoText.text = infoResult;


        isUnlockRequest = true;
        UpdatePartInfo(part);
    }

    /// <summary>
    /// Uses requestPart, which only SetPositiveEvent stores, so that call must come first.
    /// </summary>
    public void OnPositiveClick()
    {
        SoundManager.instance.PlayClick0();

        if (isUnlockRequest)
        {
            OnUnlockConfirmed(requestPart);
        }
        else
        {
            OnWantToBuyClicked(requestPart);
        }
    }

    public void OnNegativeClick()
    {
        SoundManager.instance.PlayClick0();
        gameObject.SetActive(false);
    }

    private void OnUnlockConfirmed(GameObject part)
    {
        // The price is read again rather than kept from ShowInfoUnlockPart; int.Parse and
        // Enum.Parse throw if the amount is not an integer or the currency is not an ItemType
        // name.
        string[] unlockPrice = XMLGliderReader.GetPartUnlockPrice(part.name);
        int price = int.Parse(unlockPrice[0]);
        ItemType type = (ItemType)Enum.Parse(typeof(ItemType), unlockPrice[1]);

        // Only the GOLD and SCRAP branches can set this to true; any other currency leaves it
        // false and takes the not-enough-funds path.
        bool canUnlock = false;
        if (type == ItemType.GOLD)
        {
            // Equality is enough: with 300 gold and a price of 300 the unlock goes through and the
            // saved gold becomes 0.
            canUnlock = SaveGameController.instance.GetGoldValue() >= price;
            if (canUnlock)
            {
                SaveGameController.instance.SaveGoldValue(SaveGameController.instance.GetGoldValue() - price);
            }
        }


        if (type == ItemType.SCRAP)
        {
            canUnlock = SaveGameController.instance.GetScrapValue() >= price;
            if (canUnlock)
            {
                SaveGameController.instance.SaveScrapValue(SaveGameController.instance.GetScrapValue() - price);
            }
        }

        // On short funds nothing is saved and the panel stays open; the dialog is shown, then shop
        // listeners get the part name.
        if (!canUnlock)
        {
            DialogWindowController dialog = UIHelper.CreateDialogWindow(LanguageManager.Instance.GetTextValue("Shop.NotEnoughFunds"));
            dialog.HideCloseButton();
            if (OnOpenShopEvent != null)
            {
                OnOpenShopEvent(part.name);
            }
        }
        else
        {
            // Adds one unit of the part and writes the game data before any listener is notified.
            SaveGameController.instance.AddPartToEquipment(part.name, 1);
            SaveGameController.instance.SaveGameData(false);

            if (messageReciever != null && message != null)
            {
                // Sends the stored message with requestPart as its argument; DontRequireReceiver
                // keeps a receiver without that method from raising an error.
                messageReciever.SendMessage(message, requestPart, SendMessageOptions.DontRequireReceiver);
            }

            if (OnPartUnlockedEvent != null)
            {
                OnPartUnlockedEvent(type, part);
            }

            gameObject.SetActive(false);
            DialogWindowController dialog = UIHelper.CreateDialogWindow(LanguageManager.Instance.GetTextValue("Shop.ItemUnlocked").Replace("{name}", LanguageManager.Instance.GetTextValue("PART." + part.name)));
            dialog.HideCloseButton();

        }
    }

    /// <summary>
    /// Buy path: notifies the stored receiver and the shop listeners and closes the panel, without
    /// touching currency or equipment.
    /// </summary>
    private void OnWantToBuyClicked(GameObject part)
    {

        if (messageReciever != null && message != null)
        {
            messageReciever.SendMessage(message, requestPart, SendMessageOptions.DontRequireReceiver);
        }

        if (OnOpenShopEvent != null)
        {
            OnOpenShopEvent(part.name);
        }

        gameObject.SetActive(false);
    }

    /// <summary>
    /// Loads the part prefab by name and fills the stat rows; each chart gets the configured
    /// statistics entry for its stat key, the part's base-factor getter result and the matching
    /// property value.
    /// </summary>
    public void UpdatePartInfo(GameObject part)
    {

        // If no prefab of that name exists under Resources/GliderParts, the as-cast yields null
        // and GetComponent throws a NullReferenceException.
        GliderPart gliderPart = (Resources.Load("GliderParts/" + part.name) as GameObject).GetComponent<GliderPart>();

        // Maps the part name to its category name; Boosts show power, fuel and durability, and
        // every other category shows aerodynamics, lift, durability and steering.
        if (XMLGliderReader.GetAllParts()[part.name].Equals(PartCategories.Boosts.ToString()))
        {

            // boost
            BoostBaseController boost = gliderPart.gameObject.GetComponent<BoostBaseController>();

            // update stats labels
            partInfoPanel.transform.Find("Stat1/StatLabelTf").GetComponent<Text>().text = LanguageManager.Instance.GetTextValue("Stats.Power");
            partInfoPanel.transform.Find("Stat2/StatLabelTf").GetComponent<Text>().text = LanguageManager.Instance.GetTextValue("Stats.Fuel");
            partInfoPanel.transform.Find("Stat3/StatLabelTf").GetComponent<Text>().text = LanguageManager.Instance.GetTextValue("Stats.Durability");

            partInfoPanel.transform.Find("Stat1/Chart").GetComponent<ChartStatsController>().SetData(XMLGameConfigReader.GetPartStatistics()["power"], boost.GetBoostPower(), boost.Power);
            partInfoPanel.transform.Find("Stat2/Chart").GetComponent<ChartStatsController>().SetData(XMLGameConfigReader.GetPartStatistics()["fuel"], boost.GetBoostFuel(), boost.Fuel);
            partInfoPanel.transform.Find("Stat3/Chart").GetComponent<ChartStatsController>().SetData(XMLGameConfigReader.GetPartStatistics()["durability"], gliderPart.GetDurabilityBaseFactor(), gliderPart.Durability);

            // Only impulsable boosts have a radius, so Stat4 is filled and shown for them; the
            // else branch hides it because the row may still be active from an earlier part.
            if (boost as BoostImpulsableController != null)
            {
                BoostImpulsableController boostImpulsable = boost as BoostImpulsableController;
                partInfoPanel.transform.Find("Stat4/StatLabelTf").GetComponent<Text>().text = LanguageManager.Instance.GetTextValue("Stats.Radius");
                partInfoPanel.transform.Find("Stat4/Chart").GetComponent<ChartStatsController>().SetData(XMLGameConfigReader.GetPartStatistics()["fieldRadius"], boostImpulsable.GetFieldRadius(), boostImpulsable.Radius);
                partInfoPanel.transform.Find("Stat4").gameObject.SetActive(true);
            }
            else
            {
                partInfoPanel.transform.Find("Stat4").gameObject.SetActive(false);
            }
        }
        else
        {

            // update stats labels
            partInfoPanel.transform.Find("Stat1/StatLabelTf").GetComponent<Text>().text = LanguageManager.Instance.GetTextValue("Stats.Aerodynamics");
            partInfoPanel.transform.Find("Stat2/StatLabelTf").GetComponent<Text>().text = LanguageManager.Instance.GetTextValue("Stats.LiftForce");
            partInfoPanel.transform.Find("Stat3/StatLabelTf").GetComponent<Text>().text = LanguageManager.Instance.GetTextValue("Stats.Durability");
            partInfoPanel.transform.Find("Stat4/StatLabelTf").GetComponent<Text>().text = LanguageManager.Instance.GetTextValue("Stats.Steering");
            // Re-enables Stat4, which a previously shown boost without a radius may have hidden.
            partInfoPanel.transform.Find("Stat4").gameObject.SetActive(true);


            // part
            partInfoPanel.transform.Find("Stat1/Chart").GetComponent<ChartStatsController>().SetData(XMLGameConfigReader.GetPartStatistics()["aerodynamics"], gliderPart.GetAerodynamicsBaseFactor(), gliderPart.Aerodynamics);
            partInfoPanel.transform.Find("Stat2/Chart").GetComponent<ChartStatsController>().SetData(XMLGameConfigReader.GetPartStatistics()["liftForce"], gliderPart.GetLiftBaseFactor(), gliderPart.Lift);
            partInfoPanel.transform.Find("Stat3/Chart").GetComponent<ChartStatsController>().SetData(XMLGameConfigReader.GetPartStatistics()["durability"], gliderPart.GetDurabilityBaseFactor(), gliderPart.Durability);
            partInfoPanel.transform.Find("Stat4/Chart").GetComponent<ChartStatsController>().SetData(XMLGameConfigReader.GetPartStatistics()["steering"], gliderPart.GetSteeringBaseFactor(), gliderPart.Steering);
        }

    }
}
