/*
 * Drives the play window: it shows the selected country's symbol, name, postcard, progress
 * percentage and challenge list, slides the country selector in and out, and spins decorative
 * cogs. Awake picks the second country entry as the default, builds the UI, wires the chapter and
 * buy-panel events, then restores the country saved under "ProjectV.SelectedCountry".
 * SelectSpecificCountry is the shared path that resets the chapter, refreshes the views and saves
 * the choice. The play handlers write level, game type, chapter and challenge to PlayerPrefs
 * before notifying the main menu canvas. SelectNextCountry can queue an unlock animation and a
 * list scroll, which OnEnable plays and OnDisable clears.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class PlayWindowPanelController : MonoBehaviour {
    public MenuCountry[] menuCountries;
    public RectTransform countriesWindow;

    public RectTransform countrySymbolsButton;
    public Text countryNameText;
    public Text progressText;
    public RectTransform challengesListContent;
    public RectTransform countryListContent;
    public RectTransform challengeTemplate;

    public BuyResumingChapterPanel buyInfoPanel;
    public ChaptersMenuController chaptersMenu;
    public Button continueFromChapterButton;

    public RectTransform[] rotatingRightCogWheels;
    public RectTransform[] rotatingLeftCogWheels;

    public Text[] textsWithChapterNR;
    public Image postcard;
    public ScrollRect scrollRectCountries;
    
    private RectTransform[] generatedChallenges;
    /// <summary>
    /// Id of the shown country; it is matched against menuCountries entries and against the names
    /// of children under countrySymbolsButton and countryListContent.
    /// </summary>
    private string currentCountry;
    /// <summary>
    /// Index into the current country's menuChapters; reset to 0 on every country switch and
    /// written as the chapter number when play starts.
    /// </summary>
    private int currentSelectedChapter;

    private MainMenuCanvas mainMenuCanvas;
    
    private bool isCountrySelectWindowOpen;
    /// <summary>
    /// Unlock animation spawned under a country list item by SelectNextCountry; destroyed in
    /// OnDisable.
    /// </summary>
    private GameObject animationUnlock;
    /// <summary>
    /// Set by SelectNextCountry when the unlocked country is far down the list; OnEnable then
    /// starts AnimateList and OnDisable clears it.
    /// </summary>
    private bool needAnimateList;
    public Color disabledColor;

    private void Awake() {
        currentSelectedChapter = 0;
        // Index 1 is the default selection, so menuCountries needs at least two entries.
        currentCountry = menuCountries[1].countryName;
        postcard.sprite = menuCountries[1].postcard;
        
        isCountrySelectWindowOpen = true;
        // The flag is set before the slide starts because the coroutine reads it every frame; it
        // is started by name so OnCountrySelectButtonClicked can stop it by the same name.
        StartCoroutine("OnCountrySelectWindowAnimate");

        // The template stays inactive; OnRefreshChallengeList destroys only active children, so
        // the template survives each rebuild.
        challengeTemplate.gameObject.SetActive(false);

        OnRefreshCountry();
        OnRefreshChallengeList();

        CheckUnlockedCountries();
        
        chaptersMenu.RefreshChaptersMenu(currentCountry);
        chaptersMenu.OnSelectedChapter += OnChapterButtonClicked;

        buyInfoPanel.OnBuyResumingChapter += OnBuyCheckpoint;
        buyInfoPanel.OnGoToShopClick += OnGoToShopClick;
        
        string lastSelectedCountry = PlayerPrefs.GetString("ProjectV.SelectedCountry", string.Empty);
        // A non-empty saved id reselects that country, which runs the completion check again and
        // saves the id once more.
        if(lastSelectedCountry.CompareTo(string.Empty) == 1) {
            SelectSpecificCountry(lastSelectedCountry);
        }

        // Runs last so the percentage reflects any country restored above.
        CheckLevelProgress();
    }

    /// <summary>
    /// Progress is the furthest stage reached: chapters 0, 1 and 2 are checked in order, each later
    /// hit overriding the earlier one, and a completed country gives 100. E.g. chapters 0 and 1
    /// complete but not 2 gives 50; chapter 2 complete on its own gives 75.
    /// </summary>
    private void CheckLevelProgress() {
        int progress = 0;
        if(SaveGameController.instance.GetChapterComplete(currentCountry, 0)) {
            progress = 25;
        }
        if(SaveGameController.instance.GetChapterComplete(currentCountry, 1)) {
            progress = 50;
        }
        if(SaveGameController.instance.GetChapterComplete(currentCountry, 2)) {
            progress = 75;
        }
        if(SaveGameController.instance.IsCountryCompleted(currentCountry)) {
            progress = 100;
        }

        progressText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Info.LevelProgress").ToUpper() + ": " + progress.ToString() + "%";
    }

    public void OnSetMainCanvas(MainMenuCanvas canvas) {
        mainMenuCanvas = canvas;
    }

    public void OnRefreshCountry() {
        for(int i = 0; i < countrySymbolsButton.childCount; i++) {
            // Only the symbol child whose object name equals currentCountry stays visible.
            countrySymbolsButton.GetChild(i).gameObject.SetActive(string.Compare(countrySymbolsButton.GetChild(i).name, currentCountry) == 0);
        }

        for(int i = 0; i < countryListContent.childCount; i++) {
            GameObject currentItem = countryListContent.GetChild(i).gameObject;

            // Each list item's first child holds two state objects: child 0 is shown for
            // unselected countries, child 1 for the selected one.
            if(string.Compare(currentItem.name, currentCountry) == 0) {
                currentItem.transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
                currentItem.transform.GetChild(0).GetChild(1).gameObject.SetActive(true);
            }
            else{
                currentItem.transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
                currentItem.transform.GetChild(0).GetChild(1).gameObject.SetActive(false);
            }
        }

        // Removes the first run of digits from the id to form the localisation key, e.g.
        // "Country3" becomes "Country" and is looked up as "Country.Country".
        string countryName = currentCountry.Replace(Regex.Match(currentCountry, "\\d+").Value, string.Empty);
        countryNameText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Country." + countryName).ToUpper();
    }

    /// <summary>
    /// List item i acts as the lock slot for menuCountries[i + 1]: that country's image is tinted
    /// disabledColor and its lock child (index 2) shown unless menuCountries[i] is completed,
    /// otherwise it is tinted white and the lock hidden. Items at index menuCountries.Length - 1 or
    /// beyond are always drawn locked.
    /// </summary>
    private void CheckUnlockedCountries() {
        for (int i = 0; i < countryListContent.childCount; i++) {
            if (i < menuCountries.Length - 1) {
                Image img = countryListContent.Find(menuCountries[i + 1].countryName).GetChild(1).GetComponent<Image>();
                Color colToSet = img.color;

                if (!SaveGameController.instance.IsCountryCompleted(menuCountries[i].countryName)) {
                    countryListContent.Find(menuCountries[i + 1].countryName).GetChild(2).gameObject.SetActive(true);
                    colToSet = disabledColor;
                }
                else {
                    countryListContent.Find(menuCountries[i + 1].countryName).GetChild(2).gameObject.SetActive(false);
                    colToSet = Color.white;
                }
                img.color = colToSet;
            }
            else {
                Image img = countryListContent.GetChild(i).GetChild(1).GetComponent<Image>();
                img.color = disabledColor;

                countryListContent.GetChild(i).GetChild(2).gameObject.SetActive(true);
            }
        }
    }
    
    /// <summary>
    /// Rebuilds the challenge rows for the current country and chapter: active rows are destroyed,
    /// the template is cloned once per challenge and stacked downward by its own height, and the
    /// content is resized to fit. With no matching country the list is only cleared.
    /// </summary>
    private void OnRefreshChallengeList() {
        MenuChapter[] chapters = GetChaptersFromSpecificCountry(currentCountry);

        for(int i = 0; i < challengesListContent.transform.childCount; i++) {
            if(challengesListContent.GetChild(i).gameObject.activeSelf) {
                Destroy(challengesListContent.GetChild(i).gameObject);
            }
        }

        if(chapters != null) {
            MenuChallenge[] challenges = chapters[currentSelectedChapter].menuChallenges;
            for(int i = 0; i < challenges.Length; i++) {
                GameObject newChallenge = Instantiate(challengeTemplate.gameObject, challengesListContent.transform);
                // Row i sits at y = -i * template height, e.g. with a height of 80 the third row
                // (i = 2) is at -160.
                newChallenge.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -i * challengeTemplate.sizeDelta.y);
                newChallenge.transform.Find("ChallengeDesc").GetComponent<Text>().text = challenges[i].challengeDescription;
                // The row name carries its index; the click lambda reads it, and
                // OnChallengePlayButtonClicked parses it back with int.Parse.
                newChallenge.name = i.ToString();
                newChallenge.transform.Find("PlayButton").GetComponent<Button>().onClick.AddListener(() => OnChallengePlayButtonClicked(newChallenge.name));
                newChallenge.SetActive(true);
            }

            challengesListContent.sizeDelta = new Vector2(challengesListContent.sizeDelta.x, challenges.Length * challengeTemplate.sizeDelta.y);
            ScrollRect scrollRect = challengesListContent.transform.parent.parent.GetComponent<ScrollRect>();
            // Jumps to the bottom and then applies a velocity of 0.6 times the content height, so
            // the list glides on by inertia.
            scrollRect.verticalNormalizedPosition = 0f;
            scrollRect.velocity = new Vector2(0f, -challengesListContent.sizeDelta.y * 0.6f);
        }
    }
    
    /// <summary>
    /// Linear search by exact id; null means no match, which OnRefreshChallengeList treats as an
    /// empty list.
    /// </summary>
    private MenuChapter[] GetChaptersFromSpecificCountry(string country) {
        for(int i = 0; i < menuCountries.Length; i++) {
            if(string.Compare(country, menuCountries[i].countryName) == 0) {
                return menuCountries[i].menuChapters;
            }
        }

        return null;
    }

    private void Update() {
        for(int i = 0; i < rotatingLeftCogWheels.Length; i++) {
            // Cog i turns at 20 + 5 * i degrees per second, so the first turns at 20 and the third
            // at 30; left cogs decrease z and right cogs increase it, so the two sets spin in
            // opposite directions.
            rotatingLeftCogWheels[i].localEulerAngles = new Vector3(0f, 0f, rotatingLeftCogWheels[i].localEulerAngles.z - (i * 5f + 20f) * Time.deltaTime);
        }

        for(int i = 0; i < rotatingRightCogWheels.Length; i++) {
            rotatingRightCogWheels[i].localEulerAngles = new Vector3(0f, 0f, rotatingRightCogWheels[i].localEulerAngles.z + (i * 5f + 20f) * Time.deltaTime);
        }
    }

    public void OnClosePlaywWindowButtonClicked() {
        SoundManager.instance.PlayClick0();
        gameObject.SetActive(false);
    }

    public void OnCountrySelectButtonClicked() {
        // Stopping the running slide before flipping the flag restarts the 0.3 s animation toward
        // the new state, so rapid clicks don't leave two coroutines writing the position.
        StopCoroutine("OnCountrySelectWindowAnimate");
        isCountrySelectWindowOpen = !isCountrySelectWindowOpen;
        StartCoroutine("OnCountrySelectWindowAnimate");
    }

    /// <summary>
    /// Moves the window's y between -15 and 58 over 0.3 s on a squared ease, starting from the end
    /// position rather than the current one. E.g. halfway through opening, t = 0.25 and y = -15 +
    /// 73 * 0.25 = 3.25.
    /// </summary>
    private IEnumerator OnCountrySelectWindowAnimate() {
        float currentTime = 0f;
        float time = 0.3f;
        do {
            currentTime += Time.deltaTime;
            float percent = Mathf.Clamp01(currentTime / time);
            countriesWindow.anchoredPosition = new Vector2(countriesWindow.anchoredPosition.x, Mathf.Lerp(-15f, 58f, isCountrySelectWindowOpen ? percent * percent : 1f - percent * percent));
            yield return null;
        } while (currentTime < time);
    }
    
    public void OnCountryButtonClicked(GameObject countryButton) {
        SelectSpecificCountry(countryButton.name);
    }

    /// <summary>
    /// A country can be selected only when the previous entry is completed; otherwise a dialog is
    /// shown. On success it resets the chapter, refreshes symbol, name, challenges, chapters menu
    /// and postcard, and saves the id. An id not in the list shows the coming-soon dialog. Progress
    /// is refreshed and the click sound plays in every case.
    /// </summary>
    private void SelectSpecificCountry(string countryName) {
        bool isInList = false;
        for(int i = 0; i < menuCountries.Length; i++) {
            if(menuCountries[i].countryName.Equals(countryName)) {
                if (!SaveGameController.instance.IsCountryCompleted(menuCountries[i - 1].countryName)) {
                    UIHelper.CreateDialogWindow(SmartLocalization.LanguageManager.Instance.GetTextValue("Info.NeedToCompletePrevCountry")).HideCloseButton();
                }
                else {
                    currentSelectedChapter = 0;
                    currentCountry = countryName;

                    OnRefreshCountry();
                    OnRefreshChallengeList();

                    chaptersMenu.RefreshChaptersMenu(currentCountry);

                    postcard.sprite = menuCountries[i].postcard;

                    // Saved immediately so Awake can restore the selection the next time the panel
                    // loads.
                    PlayerPrefs.SetString("ProjectV.SelectedCountry", countryName);
                    PlayerPrefs.Save();
                }
                
                isInList = true;
            }
        }

        CheckLevelProgress();
        
        if(!isInList) {
            UIHelper.CreateDialogWindow(SmartLocalization.LanguageManager.Instance.GetTextValue("Info.CountryComingSoon")).HideCloseButton();
        }
        
        SoundManager.instance.PlayClick0();
    }

    /// <summary>
    /// Starts the main mode at chapter 0 whatever chapter is selected; the keys are written before
    /// the canvas is notified, and then the panel closes.
    /// </summary>
    public void OnPlayFromStartButtonClicked() {
        PlayerPrefs.SetString("ProjectV.GameLevel", currentCountry);
        PlayerPrefs.SetString("ProjectV.GameType", "Main");
        PlayerPrefs.SetInt("ProjectV.ChapterNumber", 0);

        mainMenuCanvas.OnPlayWindowPlayButtonClicked();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Like playing from the start but with the selected chapter; also reached from
    /// OnChapterButtonClicked for free chapters and from OnBuyCheckpoint after a purchase.
    /// </summary>
    public void OnContinueButtonClicked() {
        PlayerPrefs.SetString("ProjectV.GameLevel", currentCountry);
        PlayerPrefs.SetString("ProjectV.GameType", "Main");

        PlayerPrefs.SetInt("ProjectV.ChapterNumber", currentSelectedChapter);

        mainMenuCanvas.OnPlayWindowPlayButtonClicked();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Challenge mode also stores the challenge index, taken from the row name that was set to its
    /// index when the list was built.
    /// </summary>
    public void OnChallengePlayButtonClicked(string challengeNumber) {
        PlayerPrefs.SetString("ProjectV.GameLevel", currentCountry);
        PlayerPrefs.SetString("ProjectV.GameType", "Challenge");

        PlayerPrefs.SetInt("ProjectV.ChapterNumber", currentSelectedChapter);
        PlayerPrefs.SetInt("ProjectV.ChallengeNumber", int.Parse(challengeNumber));

        Debug.Log("Play-> " + currentCountry + " ,Chapter: " + currentSelectedChapter + " ,Challenge: " + challengeNumber);
        mainMenuCanvas.OnPlayWindowPlayButtonClicked();
        gameObject.SetActive(false);
    }
    
    /// <summary>
    /// A positive checkpoint price opens the buy panel for this country and chapter; a price of 0
    /// or less continues straight into the chapter.
    /// </summary>
    public void OnChapterButtonClicked(int chapterNumber) {
        currentSelectedChapter = chapterNumber;
        int checkpointPrice = XMLGameConfigReader.GetCheckpointPrice(currentCountry, currentSelectedChapter);
        if (checkpointPrice > 0) {
            buyInfoPanel.gameObject.SetActive(true);
            buyInfoPanel.gameObject.GetComponent<BuyResumingChapterPanel>().Init(currentCountry, currentSelectedChapter);
        }
        else {
            OnContinueButtonClicked();
        }
    }


    private void OnSelectedChapterMenu(int chapter) {
    }

    /// <summary>
    /// Finds the finished country and, unless it is the last entry, selects the next one. With the
    /// flag set, the LockAnimation prefab from Resources is spawned under that country's list item,
    /// and for index 3 or beyond the country list is set to scroll the next time the panel is
    /// enabled.
    /// </summary>
    public void SelectNextCountry(string finishedCountryName, bool showAnimationUnlockCountry) {
        for (int i = 0; i < menuCountries.Length; i++) {
            if (finishedCountryName.Equals(menuCountries[i].countryName) && i != menuCountries.Length - 1) {
                SelectSpecificCountry(menuCountries[i + 1].countryName);

                if (showAnimationUnlockCountry) {
                    animationUnlock = Instantiate(Resources.Load("UI/LockAnimation") as GameObject, 
                        countryListContent.Find(menuCountries[i + 1].countryName).GetChild(0), false);

                    if (i >= 3) {
                        needAnimateList = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Scrolls the country list from the top toward the middle: each second adds 0.05 plus sin(pi *
    /// position), so the scroll speeds up as it goes and stops once position reaches 0.5.
    /// </summary>
    IEnumerator AnimateList() {
        bool direction = false;
        float verticalPosition = 0f;

        while (verticalPosition < 0.5f) {
            verticalPosition = Mathf.Clamp01(verticalPosition + (0.05f + Mathf.Sin(Mathf.PI * verticalPosition)) * Time.deltaTime);
            scrollRectCountries.verticalNormalizedPosition = direction ? verticalPosition : 1f - verticalPosition;
            yield return null;
        }
        verticalPosition = 1f - verticalPosition;
    }

    private void OnBuyCheckpoint() {
        OnContinueButtonClicked();
    }

    /// <summary>
    /// Hides the buy panel, opens the shop on its currency section, closes this window with the
    /// click sound, then logs the screen.
    /// </summary>
    private void OnGoToShopClick() {
        buyInfoPanel.gameObject.SetActive(false);
        mainMenuCanvas.OpenShopOnSpecificPanel("currency");
        OnClosePlaywWindowButtonClicked();
        AnalyticsController.LogScreen("ShopPanelFromPlayPanel");
    }

    /// <summary>
    /// Clears any pending unlock animation and scroll, so they play only on the first enable after
    /// SelectNextCountry.
    /// </summary>
    void OnDisable() {
        if (animationUnlock != null) {
            Destroy(animationUnlock);
        }
        needAnimateList = false;
    }

    void OnEnable() {
        if (needAnimateList) {
            StartCoroutine(AnimateList());
        }
    }

    /// <summary>
    /// Maps 1 to 10 to Roman numerals and 11 to the infinity sign; any other value, including 0 and
    /// negatives, gives an empty string.
    /// </summary>
    public static string intToRoman(int number) {
        if (number == 1) {
            return "I";
        }
        if (number == 2) {
            return "II";
        }
        if (number == 3) {
            return "III";
        }
        if (number == 4) {
            return "IV";
        }
        if (number == 5) {
            return "V";
        }
        if (number == 6) {
            return "VI";
        }
        if (number == 7) {
            return "VII";
        }
        if (number == 8) {
            return "VIII";
        }
        if (number == 9) {
            return "IX";
        }
        if (number == 10) {
            return "X";
        }
        if (number == 11) {
            return "∞";
        }

        return string.Empty;
    }
}
