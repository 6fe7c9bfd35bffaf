/*
 * Chapter selection menu for one country. At Start each button is wired to report its index, and a
 * chapter is accepted only if it is the first or the chapter before it is complete in the save
 * data. RefreshChaptersMenu records the country, optionally pulsing the current chapter's button.
 * CheckUnlockedChapters then sets each button's children, the gold chain fill and the cup from
 * SaveGameController. Accepted choices go out through OnSelectedChapter.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChaptersMenuController : MonoBehaviour
{
    public delegate void OnSelectedChapterDelegate(int id);
    public event OnSelectedChapterDelegate OnSelectedChapter;

    public Transform[] chapterButtons;
    public Image goldChain;

    public GameObject cup;

    private int currentChapter = 0;

    private string currentCountry;
    /// <summary>
    /// Gold chain fill for each button index whose previous chapter is complete; button i reads
    /// chainValues[i].
    /// </summary>
    private float[] chainValues = new float[] { 0, 0.25f, 0.5f, 0.75f };


    void Start()
    {
        InitButtons();
    }

    void InitButtons()
    {
        for (int i = 0; i < chapterButtons.Length; i++)
        {
            // Copy of the loop index, so each listener captures its own value instead of the
            // shared for-loop variable.
            int currentIndex = i;
            GameObject go = chapterButtons[i].gameObject;
            go.GetComponent<Button>().onClick.AddListener(() => OnChapterButtonClicked(currentIndex));
        }
    }

    public void RefreshChaptersMenu(string currentCountry, int currentChapter, bool needSelectChapter)
    {
        this.currentCountry = currentCountry;
        this.currentChapter = currentChapter;


        for (int i = 0; i < chapterButtons.Length; i++)
        {
            chapterButtons[i].GetComponent<UIScaleAnimator>().StopAnimation();
        }

        // All animations were stopped above, so at most the button at currentChapter pulses.
        if (needSelectChapter)
        {
            chapterButtons[currentChapter].GetComponent<UIScaleAnimator>().StartAnimation();
        }

        CheckUnlockedChapters();
    }

    public void RefreshChaptersMenu(string country)
    {
        this.currentCountry = country;

        CheckUnlockedChapters();
    }

    private void OnChapterButtonClicked(int chapter)
    {
        // With no subscriber the click does nothing, not even the click sound.
        if (OnSelectedChapter != null)
        {
            SoundManager.instance.PlayClick2();

            bool isComplete = SaveGameController.instance.GetChapterComplete(currentCountry, chapter - 1);

            // Chapter 0 is always allowed; chapter 2 needs chapter 1 complete, otherwise a dialog
            // asks the player to finish the previous chapter.
            if (isComplete || chapter == 0)
            {
                OnSelectedChapter(chapter);
            }
            else
            {
                DialogWindowController controller = UIHelper.CreateDialogWindow(SmartLocalization.LanguageManager.Instance.GetTextValue("Info.NeedToCompletePrevChapter"));
                controller.HideCloseButton();
            }
        }
    }

    private void CheckUnlockedChapters()
    {
        // Starts at 1 because button 0 is never locked; with nothing complete the chain shows chainValues[0],
        // each complete chapter overwrites the fill, so with chapters 0 and 1 complete it ends at chainValues[2] = 0.5.
        goldChain.fillAmount = chainValues[0];
        for (int i = 1; i < chapterButtons.Length; i++)
        {
            int checkIndex = i - 1;
            bool isComplete = SaveGameController.instance.GetChapterComplete(currentCountry, checkIndex);
            if (isComplete)
            {
                // Unlocked buttons show children 0 and 1 and hide child 2; locked buttons do the
                // reverse.
                chapterButtons[i].GetChild(0).gameObject.SetActive(true);
                chapterButtons[i].GetChild(1).gameObject.SetActive(true);
                chapterButtons[i].GetChild(2).gameObject.SetActive(false);
                goldChain.fillAmount = chainValues[i];
            }
            else
            {
                chapterButtons[i].GetChild(0).gameObject.SetActive(false);
                chapterButtons[i].GetChild(1).gameObject.SetActive(false);
                chapterButtons[i].GetChild(2).gameObject.SetActive(true);
            }
        }

        // A completed country overrides the per-chapter fill with a full chain and shows the cup
        // when one is assigned.
        if (SaveGameController.instance.IsCountryCompleted(currentCountry))
        {
            goldChain.fillAmount = 1;
            if (cup != null)
            {
                cup.SetActive(true);
            }
        }
        else
        {
            if (cup != null)
            {
                cup.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Disables the Button components so clicks stop while the buttons stay visible; nothing here
    /// re-enables them.
    /// </summary>
    public void LockButtons()
    {
        for (int i = 0; i < chapterButtons.Length; i++)
        {
            GameObject go = chapterButtons[i].gameObject;
            go.GetComponent<Button>().enabled = false;
        }
    }

}
