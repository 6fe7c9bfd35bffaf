/*
 * Shows a row of selection dots for the glider slots in the main menu, plus a lock overlay for the
 * glider the trolleys controller currently has in the centre. The next and previous buttons ask
 * the main menu controller to switch glider, then read the centred index and cockpit name again
 * and redraw the dots and the lock. Tapping the lock overlay opens a dialog that either says the
 * glider cannot be bought here or offers to unlock it for a configured price. That dialog calls
 * OnUnlockConfirmed by name through SendMessage, which spends saved gold or scrap and plays the
 * unlock effects.
 */
using UnityEngine;
using UnityEngine.UI;

using SmartLocalization;

public class GliderSelectPanelController : MonoBehaviour
{
    public Sprite dotEnabled;
    public Sprite dotDisabled;
    public Sprite dotLocked;
    public RectTransform dotTemplate;
    public RectTransform lockedSlot;

    private Image[] dotsArray;

    public MainMenuController mainMenuController;

    /// <summary>
    /// At least three dots are drawn, even when fewer gliders are saved.
    /// </summary>
    private int glidersCount;
    private int currentCenterGliderNumber;
    /// <summary>
    /// Cockpit of the centred glider. RefreshLock and the unlock flow read it, so it must be
    /// reloaded whenever currentCenterGliderNumber changes.
    /// </summary>
    private string currentCenterCockpitName;

    public ParticleSystem particlesGold;
    public ParticleSystem particlesSmoke;

    private void Start()
    {
        OnInitPanel();
    }

    private void OnInitPanel()
    {
        glidersCount = SaveGameController.instance.GetGlidersCount();
        glidersCount = glidersCount >= 3 ? glidersCount : 3;

        dotsArray = new Image[glidersCount];

        currentCenterGliderNumber = mainMenuController.GetTrolleysController().GetCurrentCenterGliderNumber();
        currentCenterCockpitName = SaveGameController.instance.GetGliderCockpit(currentCenterGliderNumber);

        // Centres the row on x = 0 with 30 px spacing. With 4 dots, center is 1.5 and the offsets
        // are -45, -15, 15 and 45.
        float center = glidersCount / 2.0f - 0.5f;
        for (int i = 0; i < glidersCount; i++)
        {
            // Copies of the template are parented under the SelectionDots child, and
            // worldPositionStays is false, so their anchored positions are local to that
            // container.
            dotsArray[i] = Instantiate(dotTemplate.gameObject, transform.Find("SelectionDots"), false).GetComponent<Image>();
            dotsArray[i].GetComponent<RectTransform>().anchoredPosition = new Vector2((i - center) * 30, 0);
            dotsArray[i].gameObject.SetActive(true);

            if(i == currentCenterGliderNumber)
            {
                dotsArray[i].sprite = dotEnabled;
            }
        }

        // Registers this panel with the menu controller before the first lock and dot refresh.
        mainMenuController.OnSetGliderSelectPanelController(this);
        RefreshLock();
        OnRefreshDots();
    }

    public void OnNextGliderButtonClicked()
    {
        // Ignores clicks while the menu camera is in transition, so the centred glider and the
        // dots cannot change partway through a camera move.
        if (mainMenuController.GetMenuCamera().GetCurrentState() == CameraMenuStates.InTransition) return;

        // false switches to the next glider; OnPreviousGliderButtonClicked passes true.
        mainMenuController.OnTopLevelGliderSwitched(false);
        OnRefreshSelection();
    }

    public void OnPreviousGliderButtonClicked()
    {
        if (mainMenuController.GetMenuCamera().GetCurrentState() == CameraMenuStates.InTransition) return;

        mainMenuController.OnTopLevelGliderSwitched(true);
        OnRefreshSelection();
    }

    public void OnRefreshSelection()
    {
        currentCenterGliderNumber = mainMenuController.GetTrolleysController().GetCurrentCenterGliderNumber();
        currentCenterCockpitName = SaveGameController.instance.GetGliderCockpit(currentCenterGliderNumber);
        OnRefreshDots();
        RefreshLock();
    }

    /// <summary>
    /// Shows the overlay only when the centred cockpit is locked. Names containing Volatus or
    /// Falcon hide the price, because OnLockedSlotButtonClicked does not offer a purchase for them.
    /// For other cockpits the price text is the amount, a space and the localized currency name, so
    /// a config of {"500", "GOLD"} shows 500 followed by the text of CURRENCY.GOLD.
    /// </summary>
    private void RefreshLock()
    {
        bool cockpitUnlocked = SaveGameController.instance.IsCockpitUnlocked(currentCenterCockpitName);
        if (cockpitUnlocked)
        {
            lockedSlot.gameObject.SetActive(false);
        } else
        {
            lockedSlot.gameObject.SetActive(true);
        }

        if(currentCenterCockpitName.Contains("Volatus") || currentCenterCockpitName.Contains("Falcon"))
        {
            lockedSlot.transform.Find("UnlockPrice").gameObject.SetActive(false);
        } else
        {
            lockedSlot.transform.Find("UnlockPrice").gameObject.SetActive(true);
            string[] unlockPrice = XMLGameConfigReader.GetCockpitUnlockPrice(currentCenterCockpitName);
            lockedSlot.transform.Find("UnlockPrice/PriceText").GetComponent<Text>().text = unlockPrice[0] + " " + LanguageManager.Instance.GetTextValue("CURRENCY."+ unlockPrice[1]);
        }
    }

    /// <summary>
    /// The centred dot always uses the enabled sprite, whatever its lock state. Every other dot
    /// shows disabled or locked depending on whether its cockpit is unlocked.
    /// </summary>
    public void OnRefreshDots()
    {
        for (int i = 0; i < glidersCount; i++)
        {
            string cockpitName = SaveGameController.instance.GetGliderCockpit(i);
            bool cockpitUnlocked = SaveGameController.instance.IsCockpitUnlocked(cockpitName);

            if (i == currentCenterGliderNumber)
            {
                dotsArray[i].sprite = dotEnabled;
            }
            else
            {
                dotsArray[i].sprite = cockpitUnlocked ? dotDisabled : dotLocked;
            }
        }
    }

    /// <summary>
    /// Three cases: Volatus and Falcon cockpits only get an info dialog, and any other cockpit gets
    /// a yes/no purchase dialog.
    /// </summary>
    public void OnLockedSlotButtonClicked()
    {
        SoundManager.instance.PlayClick0();

        if (currentCenterCockpitName.Contains("Volatus"))
        {
            DialogWindowController dWindow = UIHelper.CreateDialogWindow(LanguageManager.Instance.GetTextValue("Info.ThisGliderIsVolatus"));
            dWindow.HideCloseButton();
        }
        else if (currentCenterCockpitName.Contains("Falcon"))
        {
            DialogWindowController dWindow = UIHelper.CreateDialogWindow(LanguageManager.Instance.GetTextValue("Info.ThisGliderIsQROnly"));
            dWindow.HideCloseButton();
        } else {
            string[] unlockPrice = XMLGameConfigReader.GetCockpitUnlockPrice(currentCenterCockpitName);
            // Fills the {name}, {price} and {currency} placeholders of the localized question with
            // the localized cockpit name, the configured amount and the localized currency name.
            string message = LanguageManager.Instance.GetTextValue("Info.DoYouWantToUnlock")
                                                .Replace("{name}", LanguageManager.Instance.GetTextValue("COCKPIT." + currentCenterCockpitName))
                                                .Replace("{price}", unlockPrice[0])
                                                .Replace("{currency}", LanguageManager.Instance.GetTextValue("CURRENCY." + unlockPrice[1]));
            DialogWindowController dWindow = UIHelper.CreateDialogWindow(message);
            // Close and OK are hidden, so the dialog can only be dismissed with the positive or
            // negative button. Only the positive button has a callback, and it passes the cockpit
            // name as the SendMessage argument.
            dWindow.HideCloseButton();
            dWindow.HideOkButton();
            dWindow.ShowDialogButtons();
            dWindow.SetPositiveEvent(gameObject, "OnUnlockConfirmed");
            dWindow.SetMessagePositiveEventParam(currentCenterCockpitName);
        }
    }

    /// <summary>
    /// Reached through SendMessage from the dialog, although it is private. The price is read as an
    /// int and the currency as an ItemType name; int.Parse and Enum.Parse throw on text they cannot
    /// read. A currency other than GOLD or SCRAP leaves buy false and goes down the
    /// not-enough-funds path.
    /// </summary>
    private void OnUnlockConfirmed(string cockpitName)
    {
        string[] unlockPrice = XMLGameConfigReader.GetCockpitUnlockPrice(currentCenterCockpitName);
        int price = int.Parse(unlockPrice[0]);

        ItemType type = (ItemType)System.Enum.Parse(typeof(ItemType), unlockPrice[1]);

        bool buy = false;
        if (type == ItemType.GOLD)
        {
            // Example: with 300 gold and a price of 500 nothing is spent; with 600 gold, 100 is
            // saved and the gold display is updated.
            buy = SaveGameController.instance.GetGoldValue() >= price;
            if (buy)
            {
                SaveGameController.instance.SaveGoldValue(SaveGameController.instance.GetGoldValue() - price);
                mainMenuController.GetMainMenuCanvas().UpdateGoldValue();
            }

        } else if(type == ItemType.SCRAP)
        {
            buy = SaveGameController.instance.GetScrapValue() >= price;
            if (buy)
            {
                SaveGameController.instance.SaveScrapValue(SaveGameController.instance.GetScrapValue() - price);
                mainMenuController.GetMainMenuCanvas().UpdateScrapsValue();
            }
        }

        // Without enough funds, shows a notice and opens the shop on its currency panel; nothing
        // is unlocked.
        if (!buy)
        {
            DialogWindowController dWindow = UIHelper.CreateDialogWindow(LanguageManager.Instance.GetTextValue("Shop.NotEnoughFunds"));
            dWindow.HideCloseButton();
            mainMenuController.GetMainMenuCanvas().OpenShopOnSpecificPanel("currency");
            return;
        }

        // Unlocks and saves before the animation and effects play.
        SaveGameController.instance.UnlockNewCockpit(cockpitName);
        SaveGameController.instance.SaveGameData(false);

        mainMenuController.GetTrolleysController().ShowAnimationUnlock();

        SoundManager.instance.PlaySecretPickup();
        particlesGold.Play();
        particlesGold.GetComponent<TransformRotationAnimator>().StartAnimation();
        particlesSmoke.Play();

        // Reloads the centred glider so the lock overlay hides and its dot redraws with the
        // unlocked state.
        OnRefreshSelection();
    }
}
