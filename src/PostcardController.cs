/*
 * Shows a country's postcard with the rewards it offers and runs a timed reward delivery: the
 * player starts it, TimeBonusController reports the remaining time and progress, and the player
 * then collects. ShowCard picks the image, puts the panel in its idle or in-progress state from
 * the saved reward state, and fills the scroll list. One saved reward country is tracked; when it
 * differs from the shown country, the timer is hidden and the info text names that country
 * instead. Timer events are subscribed in OnEnable and removed in OnDisable.
 */
using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Torroto;

public class PostcardController : MonoBehaviour {
    /// <summary>
    /// Pairs a country id with its postcard sprite; ids are compared exactly with the country
    /// passed to ShowCard.
    /// </summary>
    [System.Serializable]
    public class Postcard {
        public string countryName;
        public Sprite image;
    }

    public ScrollRect scrollView;
    public GameObject rewardItemPrefab;
    public GachaRewardController gachaRewardController;

    public Image postcardImage;
    public Postcard[] postcards;

    public Text gachaInfoText;
    public Text timeText;
    public Text titleText;

    public Button startGachaButton;
    public Button collectButton;

    public Slider timeProgress;

    /// <summary>
    /// Country passed to the last ShowCard call; its digit-stripped form is compared with the saved
    /// reward country.
    /// </summary>
    private string selectedCountry;

    private void Awake() {
    }

    public void ShowCard(string country, Reward[] rewards) {
        // Activating first runs OnEnable, so the timer handlers are subscribed before the UI is
        // set up.
        gameObject.SetActive(true);

        selectedCountry = country;

        bool isInList = false;
        // If several entries match, the last one wins; with no match the last postcard in the
        // array is the fallback.
        for(int i = 0; i < postcards.Length; i++) {
            if(postcards[i].countryName.Equals(country)) {
                postcardImage.sprite = postcards[i].image;
                isInList = true;
            }
        }

        if (!isInList) {
            postcardImage.sprite = postcards[postcards.Length - 1].image;
        }

        // A delivery in progress shows the timer and a collect button that stays disabled until
        // OnGachaFinished; otherwise the start button and the collect text are shown.
        if (SaveGameController.instance.GetGachaRewardEnable()) {
            titleText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Info.DeliverTime");
            timeProgress.gameObject.SetActive(true);
            timeText.gameObject.SetActive(true);
            collectButton.gameObject.SetActive(true);
            collectButton.interactable = false;
            startGachaButton.gameObject.SetActive(false);
        }

        else {
            gachaInfoText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Info.CollectRewards");
            titleText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Info.Rewards");

            timeProgress.gameObject.SetActive(false);
            timeText.gameObject.SetActive(false);
            collectButton.gameObject.SetActive(false);
            startGachaButton.gameObject.SetActive(true);
        }

        string selectedCountryName = GetCountryName(selectedCountry);
        // Countries are compared with digits removed, so ids that differ only in their number
        // count as the same country.
        if (SaveGameController.instance.GetGachaRewardCountry() != null && !SaveGameController.instance.GetGachaRewardCountry().Equals(string.Empty)) {
            if (selectedCountryName.Equals(GetCountryName(SaveGameController.instance.GetGachaRewardCountry()))) {
                gachaInfoText.gameObject.SetActive(false);
            }
            else {
                gachaInfoText.gameObject.SetActive(true);
                timeProgress.gameObject.SetActive(false);
                timeText.gameObject.SetActive(false);
            }
        }

        DisplayRewardsAvailable(rewards);
    }

    /// <summary>
    /// Clears the list, then adds one display-only row per reward anchored top-left at x 25 and y =
    /// -100 * i - 50, scaled to 0.8, with a localised name, count, symbol, and either evolution
    /// stars or hidden stars. E.g. the third reward (i = 2) sits at y -250. Content height becomes
    /// 100 per reward, then the scroll animation starts after 0.5 s.
    /// </summary>
    private void DisplayRewardsAvailable(Reward[] rewards) {
        ResetScrollView();

        int height = 100;
        int shift = 50;

        for (int i = 0; i < rewards.Length; i++) {
            GameObject newReward = Instantiate(rewardItemPrefab, scrollView.content, false);

            newReward.GetComponent<RectTransform>().anchorMin = new Vector2(0f, 1f);
            newReward.GetComponent<RectTransform>().anchorMax = new Vector2(0f, 1f);
            newReward.GetComponent<RectTransform>().anchoredPosition = new Vector2(25f, i * -height - shift);
            newReward.GetComponent<RectTransform>().localScale = new Vector2(0.8f, 0.8f);

            // The localisation key is the item type, a dot, and the item's name.
            newReward.transform.Find("PartNameText").GetComponent<Text>().text = SmartLocalization.LanguageManager.Instance.GetTextValue(rewards[i].item.GetComponent<ItemControllerComponent>().item.type.ToString() + "." + rewards[i].item.name);
            newReward.transform.Find("Count/CountText").GetComponent<Text>().text = rewards[i].value.ToString();
            newReward.GetComponent<Button>().enabled = false;

            SwapFonts.SwapFontsOnSpecificComponent(newReward.transform.Find("PartNameText").gameObject, 0.8f, string.Empty);
            SwapFonts.SwapFontsOnSpecificComponent(newReward.transform.Find("Count/CountText").gameObject, 0.8f, string.Empty);

            UIHelper.SwapSymbol(newReward.transform, "Symbol", rewards[i].item);

            if (rewards[i].item.GetComponent<ItemControllerComponent>().item.type == ItemType.CHARACTER_EVOLUTION) {
                UIHelper.SetEvolutionUILook(newReward, rewards[i].item.name);
            }
            else {
                UIHelper.HideStars(newReward);
            }
        }

        scrollView.content.sizeDelta = new Vector2(scrollView.content.sizeDelta.x, rewards.Length * height);
        StartCoroutine("AnimateList", 0.5f);
    }

    private void RemoveAllItemsInScrollContent() {
        // Destroy takes effect at the end of the frame, so removed rows still exist during the
        // rest of this frame.
        foreach (Transform child in scrollView.content) {
            GameObject.Destroy(child.gameObject);
        }
    }

    private void ResetScrollView() {
        RemoveAllItemsInScrollContent();

        scrollView.content.sizeDelta = new Vector2(scrollView.content.sizeDelta.x, 0f);
        scrollView.content.anchoredPosition = new Vector2(0f, 0f);

        // Stopped by name, which matches how DisplayRewardsAvailable starts it, so an earlier
        // animation doesn't keep moving the new list.
        StopCoroutine("AnimateList");
    }

    /// <summary>
    /// After the delay, scrolls from the top to the bottom: each second adds 0.1 plus sin(pi *
    /// position), fastest in the middle, and stops once position reaches 0.99.
    /// </summary>
    IEnumerator AnimateList(float delay) {
        yield return new WaitForSeconds(delay);
        bool direction = false;
        float verticalPosition = 0f;

        while (verticalPosition < 0.99f) {
            verticalPosition = Mathf.Clamp01(verticalPosition + (0.1f + Mathf.Sin(Mathf.PI * verticalPosition)) * Time.deltaTime);
            scrollView.verticalNormalizedPosition = direction ? verticalPosition : 1f - verticalPosition;
            yield return null;
        }
        direction = !direction;
        verticalPosition = 1f - verticalPosition;
    }

    /// <summary>
    /// Called by the timer on each change: for the country being delivered it updates the slider
    /// and time text; otherwise it puts the busy country's localised name in place of {country} and
    /// appends the delivery time.
    /// </summary>
    private void OnGachaRewardTimeChange(string timeLeft, float progress) {
        string selectedCountryName = GetCountryName(selectedCountry);

        if(selectedCountryName.Equals(GetCountryName(SaveGameController.instance.GetGachaRewardCountry()))) {
            timeProgress.value = progress;
            timeText.text = timeLeft;
        }
        else {
            gachaInfoText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Info.BusyGachaReward")
                .Replace("{country}", SmartLocalization.LanguageManager.Instance.GetTextValue("Country." + GetCountryName(SaveGameController.instance.GetGachaRewardCountry()))) +
                        SmartLocalization.LanguageManager.Instance.GetTextValue("Info.DeliveryTime") + " " + timeLeft;
        }
    }

    /// <summary>
    /// Removes the first run of digits wherever it occurs, e.g. "Country2" becomes "Country".
    /// </summary>
    private string GetCountryName(string countryCode) {
        return countryCode.Replace(Regex.Match(countryCode, "\\d+").Value, string.Empty);
    }

    /// <summary>
    /// Raised when the delivery finishes: the timer gives way to the ready text and an enabled
    /// collect button.
    /// </summary>
    private void OnGachaFinished(string country) {
        timeText.gameObject.SetActive(false);
        timeProgress.gameObject.SetActive(false);
        gachaInfoText.gameObject.SetActive(true);

        gachaInfoText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Info.RewardsReady");
        titleText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Info.Ready");

        collectButton.gameObject.SetActive(true);
        collectButton.interactable = true;
    }

    /// <summary>
    /// Starts the timer and saves the reward state with this country before switching the UI to
    /// waiting; collect stays disabled until OnGachaFinished.
    /// </summary>
    public void OnStartGachaClicked() {
        SoundManager.instance.PlayClick0();

        startGachaButton.gameObject.SetActive(false);
        TimeBonusController.instance.EnableGachaTime();

        SaveGameController.instance.SetGachaRewardEnable(true, selectedCountry);
        SaveGameController.instance.SaveGameData(false);

        titleText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Info.DeliverTime");
        gachaInfoText.gameObject.SetActive(false);

        timeText.gameObject.SetActive(true);
        timeProgress.gameObject.SetActive(true);

        collectButton.gameObject.SetActive(true);
        collectButton.interactable = false;
    }

    /// <summary>
    /// Passes the saved reward country, not the displayed one, to the reward controller, then
    /// returns the panel to its start state and resets the reminder flag in PlayerPrefs.
    /// </summary>
    public void OnCollectRewardsClicked() {
        SoundManager.instance.PlayClick0();

        gachaRewardController.OnGachaFinished(SaveGameController.instance.GetGachaRewardCountry());

        collectButton.gameObject.SetActive(false);
        startGachaButton.gameObject.SetActive(true);
        startGachaButton.interactable = true;

        gachaInfoText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Info.CollectRewards");
        titleText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Info.Rewards");

        gachaInfoText.gameObject.SetActive(true);

        PlayerPrefs.SetInt("ProjectV.RemindAboutGachaRewards", 0);
        PlayerPrefs.Save();
    }

    private void OnDisable() {
        TimeBonusController.instance.OnRequiredTimeForGachaChanged -= OnGachaRewardTimeChange;
        TimeBonusController.instance.OnGachaFinished -= OnGachaFinished;
    }

    /// <summary>
    /// Paired with OnDisable so the timer handlers are registered only while the panel is active.
    /// </summary>
    private void OnEnable() {
        TimeBonusController.instance.OnRequiredTimeForGachaChanged += OnGachaRewardTimeChange;
        TimeBonusController.instance.OnGachaFinished += OnGachaFinished;
    }

    public void OnCloseClicked() {
        SoundManager.instance.PlayClick0();
        gameObject.SetActive(false);
    }
}
