/*
 * Builds and drives a toolbox of part buttons, one horizontal scroll view per PartCategories
 * value. Awake caches the panel positions, loads equipment from SaveGameController and restores
 * the last selected part and category from PlayerPrefs. OnInitPartScrollViews then creates a
 * button for each part that XMLGliderReader lists, marking it as owned with a count, owned with
 * none left, or locked. Clicks go through OnToolboxPartButtonClicked, which either selects the
 * part and raises OnToolboxPartButtonClickedEvent or opens the buy or unlock panels. The
 * isInitializing flag silences sounds and animations while building. The snapped flag gates both
 * selector placement and LateUpdate's pinning of the panels.
 */
using SmartLocalization;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PartsToolboxPanelController : MonoBehaviour {

    public delegate void OnToolboxPartButtonClickedDelegate(GameObject partButton);
    public event OnToolboxPartButtonClickedDelegate OnToolboxPartButtonClickedEvent;

    public RectTransform[] categoryScrollViews;
    public RectTransform[] categoryButtons;
    public RectTransform[] categoryEnabledSymbols;
    public RectTransform categorySelectWindow;

    public RectTransform steamParticlesScreenPivot;
    public ParticleSystem steamParticles;

    public RectTransform categoriesGear;
    public GameObject partButtonTemplate;
    public BuyPartInfoPanel buyPartInfoPanel;
    public GameObject listSelectorPrefab;
    public ParticleSystem goldParticles;
    public ParticleSystem particlesUnlock;

    private GameObject listSelector;
    private GameObject selectedPartButton;

    public Text currentCategoryText;
    string selectedPart;
    PartCategories currentCategory;
    bool isCategoriesWindowOpen;

    bool isPartsToolboxSnappedToScreen;
    Vector2 initPartsPanelPosition, initCategoriesPanelPosition;
    RectTransform partsPanel, categoriesPanel;

    Dictionary<string, EquipmentPart> equipment;

    bool isInitializing;

    // Use this for initialization
    void Awake() {
        isPartsToolboxSnappedToScreen = false;

        // Child order matters: child 0 must be the parts panel and child 1 the categories panel.
        partsPanel = transform.GetChild(0).GetComponent<RectTransform>();
        categoriesPanel = transform.GetChild(1).GetComponent<RectTransform>();

        // Kept so LateUpdate can pin both panels back to these positions while the toolbox is
        // snapped.
        initPartsPanelPosition = partsPanel.anchoredPosition;
        initCategoriesPanelPosition = categoriesPanel.anchoredPosition;

        equipment = SaveGameController.instance.GetEquipment();
        // Requires a non-empty equipment dictionary, because First() throws on an empty one.
        selectedPart = PlayerPrefs.GetString("ProjectV.CurrentSelectedPartCodeName", equipment.First().Key);
        currentCategory = (PartCategories)PlayerPrefs.GetInt("ProjectV.CurrentSelectedCategory", 0);

        OnInitPartScrollViews();
    }

    void OnInitPartScrollViews() {
        isInitializing = true;

        // The index i serves as the PartCategories value and as the index into
        // categoryScrollViews, categoryButtons and categoryEnabledSymbols. Those arrays must
        // therefore follow enum order and have at least this many entries.
        int noOfCategories = Enum.GetValues(typeof(PartCategories)).Length;
        Dictionary<string, EquipmentPart> equipment = SaveGameController.instance.GetEquipment();

        for(int i = 0; i < noOfCategories; i++) {
            ScrollRect scrollView = categoryScrollViews[i].GetComponent<ScrollRect>();
            UIHelper.RemoveAllItemsInScrollContent(scrollView);
            string categoryName = ((PartCategories)i).ToString();

            //Fill with Equipment part buttons from XML
            Dictionary<string, string> partsInCategoryFromXML = XMLGliderReader.GetAllPartsFromCategory(categoryName);
            // Narrows the saved equipment to the parts listed for this category; saved entries
            // missing from the XML are ignored.
            Dictionary<string, EquipmentPart> savedPartsFromCategory = equipment.Where(x => partsInCategoryFromXML.ContainsKey(x.Key)).ToDictionary(x => x.Key, x => x.Value);
            int noOfParts = 0;
            foreach(string partName in partsInCategoryFromXML.Keys) {
                GameObject partButton = Instantiate(partButtonTemplate, scrollView.content.transform, false);
                // Buttons are spaced 165 units apart, starting at x = 40. For example, the third
                // part (noOfParts = 2) sits at x = 370.
                partButton.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(40 + noOfParts * 165, 0, 0);

                GameObject symbol = UIHelper.SwapSymbol(partButton.transform, "Symbol", "GliderPartImages/" + partName);
                partButton.name = partName;

                partButton.transform.Find("PartNameText").GetComponent<Text>().text = LanguageManager.Instance.GetTextValue("PART." + partName);
                SwapFonts.SwapFontsOnSpecificComponent(partButton.transform.Find("PartNameText").gameObject, 0.8f, string.Empty);

                // The value -1 is a sentinel for a part absent from saved equipment (locked). Zero
                // means owned with none left, shown with the plus icon. A positive value is shown
                // as a number.
                int count = savedPartsFromCategory.ContainsKey(partName) ? savedPartsFromCategory[partName].Count : -1;
                if(count > 0) {
                    partButton.transform.Find("Count/CountText").GetComponent<Text>().text = (count).ToString();

                } else if(count == 0) {
                    partButton.transform.Find("PlusIcon").gameObject.SetActive(true);
                    partButton.transform.Find("Count").gameObject.SetActive(false);
                } else if(count == -1) {
                    partButton.transform.Find("UnlockIcon").gameObject.SetActive(true);
                    partButton.transform.Find("Count").gameObject.SetActive(false);
                }

                Button button = partButton.GetComponent<Button>();
                button.targetGraphic = symbol.GetComponent<Image>();
                // partButton is declared inside the loop body, so each closure captures its own
                // button and passes itself to the click handler.
                button.onClick.AddListener(() => {
                    OnToolboxPartButtonClicked(partButton);
                });

                UIHelper.SetEvolutionUILook(partButton, partName);
                // When the persisted selected part is found, its category becomes the visible one,
                // overriding the category read from PlayerPrefs. If no part matches,
                // OnCategoryChanged is never called here.
                if(partName.CompareTo(selectedPart) == 0) {
                    selectedPartButton = partButton;
                    // Awake clears the snapped flag before this runs, so SetSelector returns at
                    // once during initialization. The selector is placed on a later refresh or
                    // click instead.
                    SetSelector(scrollView.content.transform, partButton.GetComponent<RectTransform>().anchoredPosition3D.x - 20);
                    OnCategoryChanged(i);
                }

                noOfParts++;
            }
            // Content width covers every button plus the leading offset. For example, 4 parts give
            // 4 * 165 + 40 = 700.
            scrollView.content.sizeDelta = new Vector2(noOfParts * 165 + 40, scrollView.content.sizeDelta.y);
        }

        // Clearing the flag lets later category changes play their click sound, gear spin and
        // steam particles.
        isInitializing = false;
    }

    /// <summary>
    /// Besides gating selector placement, this flag makes LateUpdate hold both panels at their
    /// initial anchored positions.
    /// </summary>
    public void SetPartsToolbarSnapped(bool isSnapped) {
        isPartsToolboxSnappedToScreen = isSnapped;
    }

    /// <summary>
    /// Does nothing until SetSelector has created the selector.
    /// </summary>
    public void SetListSelectorEnabled(bool isEnabled) {
        if(listSelector != null) {
            listSelector.SetActive(isEnabled);
        }
    }

    /// <summary>
    /// A call with no arguments binds to this overload rather than the bool one with a default, so
    /// the selector is repositioned.
    /// </summary>
    public void OnRefreshPartScrollView() {
        OnRefreshPartScrollView(true);
    }

    public void OnRefreshPartScrollView(bool setSelector = false) {
        OnRefreshPartScrollView((int)currentCategory, setSelector);
    }

    /// <summary>
    /// Updates only the buttons already in the content; nothing is created or removed. Unlike
    /// initialization, it checks the full equipment dictionary. Each branch sets all three
    /// indicators, because a part's state can change between refreshes.
    /// </summary>
    public void OnRefreshPartScrollView(int categoryNumber, bool setSelector = false) {
        Dictionary<string, EquipmentPart> equipment = SaveGameController.instance.GetEquipment();
        ScrollRect scrollView = categoryScrollViews[categoryNumber].GetComponent<ScrollRect>();

        for(int i = 0; i < scrollView.content.transform.childCount; i++) {
            GameObject partObject = scrollView.content.transform.GetChild(i).gameObject;

            // Skips children without a count label, such as the list selector that SetSelector
            // inserts as the first child.
            if(partObject.transform.Find("Count/CountText") != null) {
                int count = equipment.ContainsKey(partObject.name) ? equipment[partObject.name].Count : -1;
                if(count > 0) {
                    partObject.transform.Find("Count/CountText").GetComponent<Text>().text = (count).ToString();
                    partObject.transform.Find("Count").gameObject.SetActive(true);
                    partObject.transform.Find("UnlockIcon").gameObject.SetActive(false);
                    partObject.transform.Find("PlusIcon").gameObject.SetActive(false);
                } else if(count == 0) {
                    partObject.transform.Find("PlusIcon").gameObject.SetActive(true);
                    partObject.transform.Find("Count").gameObject.SetActive(false);
                    partObject.transform.Find("UnlockIcon").gameObject.SetActive(false);
                } else if(count == -1) {
                    partObject.transform.Find("UnlockIcon").gameObject.SetActive(true);
                    partObject.transform.Find("PlusIcon").gameObject.SetActive(false);
                    partObject.transform.Find("Count").gameObject.SetActive(false);
                }

                UIHelper.SetEvolutionUILook(partObject, partObject.name);
            }

            // The selector is moved only on request and only for the button whose name matches the
            // selected part exactly.
            if(setSelector && partObject.name.CompareTo(selectedPart) == 0) {
                SetSelector(scrollView.content.transform, partObject.GetComponent<RectTransform>().anchoredPosition3D.x - 20);
            }
        }
    }

    /// <summary>
    /// Steps one category forward for a positive direction and backward otherwise, so zero also
    /// counts as backward, wrapping at both ends. With four categories, 3 forward gives 0 and 0
    /// backward gives 3.
    /// </summary>
    public void OnCategoryChanged(float direction) {
        int noOfCategories = Enum.GetValues(typeof(PartCategories)).Length;
        int changeToCategoryNumber = (int)currentCategory;
        if(direction > 0) {
            changeToCategoryNumber = ((changeToCategoryNumber + 1) % noOfCategories);
        } else {
            if(changeToCategoryNumber == 0) {
                changeToCategoryNumber = noOfCategories - 1;
            } else {
                changeToCategoryNumber--;
            }
        }
        // The int argument binds to the int overload, so no further wrapping happens.
        OnCategoryChanged(changeToCategoryNumber);
    }

    /// <summary>
    /// Shows only the chosen category's scroll view, button and enabled symbol, and hides all
    /// others. The chosen view's counts are refreshed without moving the selector.
    /// </summary>
    public void OnCategoryChanged(int changeToCategoryNR) {
        currentCategory = (PartCategories)changeToCategoryNR;
        for(int i = 0; i < categoryScrollViews.Length; i++) {
            if(i == changeToCategoryNR) {
                OnRefreshPartScrollView(changeToCategoryNR, false);
                categoryScrollViews[i].gameObject.SetActive(true);
                ScrollRect scroll = categoryScrollViews[i].gameObject.GetComponent<ScrollRect>();
                // Resets the view to its left edge, then starts it moving at half the width of the
                // scroll view's first child.
                scroll.horizontalNormalizedPosition = 0;
                scroll.velocity = new Vector2(scroll.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta.x * .5f, 0);
                categoryButtons[i].gameObject.SetActive(true);
                categoryEnabledSymbols[i].gameObject.SetActive(true);
            } else {
                categoryScrollViews[i].gameObject.SetActive(false);
                categoryButtons[i].gameObject.SetActive(false);
                categoryEnabledSymbols[i].gameObject.SetActive(false);
            }
        }

        // Looks up the localized label under the key "CATEGORY." plus the enum name.
        currentCategoryText.text = LanguageManager.Instance.GetTextValue("CATEGORY." + currentCategory.ToString());

        if(!isInitializing) {
            SoundManager.instance.PlayClick1();
            // Started by name, so it can be stopped by name later; a new spin starts each time
            // without stopping a running one.
            StartCoroutine("OnAnimateCategoryGear");
            PlaySteamParticles();
        }
    }

    public void OnCategoryButtonClicked() {
        SoundManager.instance.PlayClick0();
        // Stopping by name only works because the coroutine is also started by string. Halting the
        // running animation before toggling means only one animation drives the window.
        StopCoroutine("OnCategorySelectWindowAnimate");
        isCategoriesWindowOpen = !isCategoriesWindowOpen;
        StartCoroutine("OnCategorySelectWindowAnimate");
    }

    /// <summary>
    /// Moves and resizes the window with a squared ease. Opening runs y from -100.8 to 43 and
    /// height from 162 to 265; closing uses 1 - p² to go back. At 0.15 s while opening, p = 0.5
    /// gives t = 0.25, so y ≈ -64.85 and height = 187.75. The do-while applies at least one frame.
    /// </summary>
    IEnumerator OnCategorySelectWindowAnimate() {
        float currentTime = 0;
        float time = .3f;
        do {
            currentTime += Time.deltaTime;
            float percent = Mathf.Clamp01(currentTime / time);
            categorySelectWindow.anchoredPosition = new Vector2(categorySelectWindow.anchoredPosition.x, Mathf.Lerp(-100.8f, 43, isCategoriesWindowOpen ? percent * percent : (1 - percent * percent)));
            categorySelectWindow.sizeDelta = new Vector2(categorySelectWindow.sizeDelta.x, Mathf.Lerp(162, 265, isCategoriesWindowOpen ? percent * percent : (1 - percent * percent)));
            yield return null;
        } while(currentTime < time);
    }

    public void OnToolboxPartButtonClicked(GameObject part) {
        SoundManager.instance.PlayClick0();
        Dictionary<string, EquipmentPart> equipment = SaveGameController.instance.GetEquipment();
        // Uses the same -1 sentinel for parts missing from saved equipment.
        int count = equipment.ContainsKey(part.name) ? equipment[part.name].Count : -1;

        if(count >= 0) {
            if(count > 0) {
                RefreshClickedPart(part);

                // The null check covers the case where no handler is subscribed.
                if(OnToolboxPartButtonClickedEvent != null) {
                    OnToolboxPartButtonClickedEvent(part);
                }
                
            } else //count is = 0
              {
                buyPartInfoPanel.ShowInfoBuyMore(part);
                RefreshClickedPart(part);
                
            }
        } else if(count == -1) {
            // Locked parts whose names contain "Volatus", or contain "Falcon" but not "FalconB",
            // only get an info dialog with its close button hidden. All others get the unlock
            // panel.
            if(part.name.Contains("Volatus")) {
                DialogWindowController unlockPartDialogWindow = UIHelper.CreateDialogWindow(LanguageManager.Instance.GetTextValue("Info.ThisPartIsVolatus"));
                unlockPartDialogWindow.HideCloseButton();
            } else if(part.name.Contains("Falcon") && !part.name.Contains("FalconB")) {
                DialogWindowController unlockPartDialogWindow = UIHelper.CreateDialogWindow(SmartLocalization.LanguageManager.Instance.GetTextValue("Info.ThisPartIsQROnly"));
                unlockPartDialogWindow.HideCloseButton();
            } else {
                buyPartInfoPanel.ShowInfoUnlockPart(part);
                // Registers this object's OnUnlockConfirmed by name, with the part as its
                // argument, as the panel's positive action.
                buyPartInfoPanel.SetPositiveEvent(gameObject, "OnUnlockConfirmed", part);
            }
        }
    }

    /// <summary>
    /// After an unlock, selects the part and refreshes the current category so counts and icons
    /// reflect the new state. Then plays the unlock effects with the gold particles 0.1 units right
    /// of the button.
    /// </summary>
    void OnUnlockConfirmed(GameObject part) {
        RefreshClickedPart(part);
        OnRefreshPartScrollView(true);
        SoundManager.instance.PlaySecretPickup();

        goldParticles.transform.position = part.transform.position + new Vector3(0.1f, 0, 0);
        goldParticles.GetComponent<TransformRotationAnimator>().StartAnimation();
        goldParticles.Play();
        particlesUnlock.Play();
        particlesUnlock.GetComponent<TransformRotationAnimator>().StartAnimation();
    }

    /// <summary>
    /// Writes the keys that Awake reads back, so the selection survives a restart. The saved
    /// category is whichever is current, not necessarily the one holding the part.
    /// </summary>
    void RefreshClickedPart(GameObject part) {
        selectedPart = part.name;
        selectedPartButton = part;
        PlayerPrefs.SetString("ProjectV.CurrentSelectedPartCodeName", selectedPart);
        PlayerPrefs.SetInt("ProjectV.CurrentSelectedCategory", (int)currentCategory);

        // Uses the same 20-unit left offset as initialization and refresh; the part's parent is
        // the scroll content.
        SetSelector(part.transform.parent, part.GetComponent<RectTransform>().anchoredPosition3D.x - 20);
    }

    /// <summary>
    /// Created once on first use, then re-parented to whichever content it should mark. Becoming
    /// the first sibling makes the UI draw it behind the buttons. Only x is set; y keeps its
    /// current value.
    /// </summary>
    void SetSelector(Transform parent, float posX) {
        if(!isPartsToolboxSnappedToScreen) {
            return;
        }
        if(listSelector == null) {
            listSelector = Instantiate(listSelectorPrefab, parent, false);
        }
        listSelector.transform.SetParent(parent);
        listSelector.transform.SetSiblingIndex(0);
        listSelector.GetComponent<RectTransform>().anchoredPosition = new Vector2(posX, listSelector.GetComponent<RectTransform>().anchoredPosition.y);
    }

    /// <summary>
    /// Returns the selected button in the toolbox
    /// </summary>
    public GameObject GetSelectedButton() {
        return selectedPartButton;
    }

    IEnumerator OnAnimateCategoryGear() {
        float currentTime = 0;
        float time = .25f;
        // Snaps the start angle to the nearest multiple of 90 so an interrupted spin still ends
        // aligned. For example, 268° rounds to 270° and ends at 180°.
        float initRotation = Mathf.Round(categoriesGear.localEulerAngles.z / 90) * 90;
        while(currentTime < time) {
            currentTime += Time.deltaTime;
            float percent = currentTime / time;
            // Mathf.Lerp clamps its factor, so a final frame past the duration ends exactly 90°
            // lower.
            categoriesGear.localEulerAngles = new Vector3(0, 0, initRotation - Mathf.Lerp(0, 90, percent * percent));
            yield return null;
        }

    }

    void PlaySteamParticles() {
        Rect screenSpaceRect = RectTransformCameraSpaceToScreenSpace(steamParticlesScreenPivot);
        // Takes the center of the rect that RectTransformCameraSpaceToScreenSpace returns and
        // converts it to a world point 5 units in front of the main camera.
        Vector3 worldPos = Camera.main.ScreenToWorldPoint(new Vector3(screenSpaceRect.center.x, screenSpaceRect.center.y, 5));
        steamParticles.transform.position = worldPos;
        steamParticles.transform.eulerAngles = steamParticlesScreenPivot.transform.eulerAngles;
        steamParticles.Play();
    }

    /// <summary>
    /// Shifts the world position by pivot times scaled size to get the lower-left corner. With
    /// pivot (0.5, 0.5), size 200×100 and position (400, 300), the result is x = 300, y = 250.
    /// </summary>
    public static Rect RectTransformToScreenSpace(RectTransform transform) {
        Vector2 size = Vector2.Scale(transform.rect.size, transform.lossyScale);
        Rect rect = new Rect(transform.position.x, transform.position.y, size.x, size.y);
        rect.x -= (transform.pivot.x * size.x);
        rect.y -= (transform.pivot.y * size.y);
        return rect;
    }

    /// <summary>
    /// The origin is the screen point of the transform's position, with no pivot shift. The size is
    /// the rect scaled by lossyScale.
    /// </summary>
    public static Rect RectTransformCameraSpaceToScreenSpace(RectTransform transform) {
        Vector2 size = Vector2.Scale(transform.rect.size, transform.lossyScale);
        Vector2 position = Camera.main.WorldToScreenPoint(transform.position);
        return new Rect(position.x, position.y, size.x, size.y);
    }

    /// <summary>
    /// LateUpdate runs after the frame's Update calls, so pinning here overrides any earlier
    /// movement of the panels while they are snapped.
    /// </summary>
    private void LateUpdate() {
        if(isPartsToolboxSnappedToScreen) {
            partsPanel.anchoredPosition = initPartsPanelPosition;
            categoriesPanel.anchoredPosition = initCategoriesPanelPosition;
        }
    }
}
