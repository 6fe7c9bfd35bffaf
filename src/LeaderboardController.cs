/*
 * Leaderboard panel. Each time it is enabled it clears the list and asks the remote service for
 * the player's rank, then downloads the top 50 entries and builds one row per entry, loading each
 * avatar asynchronously. A player ranked below 50 gets a separate row filled from the local
 * profile; otherwise the list scrolls toward the player's position. Update shows an error when a
 * download has not answered within waitTime seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

[System.Serializable]
public class UserRankCollection
{
    public UserRank[] ranking;
}

[System.Serializable]
public class UserRank
{
    public string cid;
    public string name;
    public string score;
}

public class LeaderboardController : MonoBehaviour
{
    /// <summary>
    /// Length of the scroll animation in AnimateList.
    /// </summary>
    private readonly float timeInSeconds = 2f;
    /// <summary>
    /// Row height in pixels. Rows are stacked downward at multiples of it, and the content height
    /// is computed from it.
    /// </summary>
    private readonly int ITEM_SIZE = 100;
    private readonly int RANKING_LIMIT = 50;

    public ScrollRect scrollView;
    public GameObject rankItemPrefab;
    public Sprite defaultAvatar;
    public GameObject playerRank;
    public Text infoText;

    public long userPosition;
    public GameObject detailLine;
    /// <summary>
    /// Reset in OnEnable so the scroll animation plays again each time the panel opens.
    /// </summary>
    private float currentAnimationTime = 0.0f;
    private int rankingSize;
    public float elapsedTime = 0.0f;
    /// <summary>
    /// One flag shared by both downloads. Each download sets it, its callback clears it, and Update
    /// times it out.
    /// </summary>
    public bool isDownloading = false;
    public float waitTime = 10.0f;

    void Start()
    {

    }

    /// <summary>
    /// Resets the UI first, then starts the chain DownloadUserPosition, DownloadRanking,
    /// DisplayRanking.
    /// </summary>
    void OnEnable()
    {
        currentAnimationTime = 0.0f;
        infoText.text = LanguageManager.Instance.GetTextValue("Info.LoadingRanking");
        infoText.gameObject.SetActive(true);
        playerRank.SetActive(false);
        detailLine.SetActive(true);
        ResetScrollView();
        DownloadUserPosition();
    }

    private void DownloadUserPosition()
    {
        elapsedTime = 0.0f;
        isDownloading = true;

        ProfilesManager.Initialize();
        // A null response is an error. The string name of NetworkReachability.NotReachable means
        // the device is offline. Any other response is parsed as the player's rank.
        DataRemote.Instance().DownloadUserPosition(ProfilesManager.Profile.DataUser.cid, (string res) => {
            isDownloading = false;
            if (res != null)
            {
                if (res.Equals(NetworkReachability.NotReachable.ToString()))
                {
                    DialogWindowController dialog = UIHelper.CreateDialogWindow(LanguageManager.Instance.GetTextValue("Info.CheckInternet"));
                    dialog.HideCloseButton();
                    infoText.text = LanguageManager.Instance.GetTextValue("Info.CheckInternet");
                }
                else
                {
                    // The try also covers the call to DownloadRanking, so an exception from either
                    // step shows the same error dialog.
                    try
                    {
                        userPosition = long.Parse(res);
                        DownloadRanking();
                    }
                    catch (System.Exception)
                    {
                        DialogWindowController dWindow = UIHelper.CreateDialogWindow(LanguageManager.Instance.GetTextValue("Info.ErrorLoadingRanking"));
                        dWindow.HideCloseButton();
                    }
                }
            }
            else
            {
                DialogWindowController dWindow = UIHelper.CreateDialogWindow(LanguageManager.Instance.GetTextValue("Info.ErrorLoadingRanking"));
                dWindow.HideCloseButton();
            }
        });
    }

    private void DownloadRanking()
    {
        elapsedTime = 0.0f;
        isDownloading = true;
        // Requests page 1 with up to RANKING_LIMIT entries.
        DataRemote.Instance().DownloadLeaderboard(1, RANKING_LIMIT, (string res) => {
            isDownloading = false;
            if (res != null)
            {
                Debug.Log("downloaded ranking");
                try
                {
                    infoText.gameObject.SetActive(false);
                    // JsonUtility cannot parse a top-level JSON array, so the response is wrapped
                    // in an object whose field matches UserRankCollection.ranking.
                    string jsonString = "{\"ranking\":" + res + "}";
                    UserRankCollection collection = JsonUtility.FromJson<UserRankCollection>(jsonString);
                    DisplayRanking(collection.ranking);
                }
                catch (System.Exception)
                {
                    DialogWindowController dWindow = UIHelper.CreateDialogWindow(LanguageManager.Instance.GetTextValue("Info.ErrorLoadingRanking"));
                    dWindow.HideCloseButton();
                }
            }
            else
            {
                DialogWindowController dWindow = UIHelper.CreateDialogWindow(LanguageManager.Instance.GetTextValue("Info.ErrorLoadingRanking"));
                dWindow.HideCloseButton();
            }
        });
    }

    private void DisplayRanking(UserRank[] ranking)
    {
        for (int i = 0; i < ranking.Length; i++)
        {
            GameObject rankItem = Instantiate(rankItemPrefab, scrollView.content, false);
            // Row i sits at y = -i * 100, so the third row (i = 2) is at -200.
            rankItem.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, i * -ITEM_SIZE);
            // The rank shown is the list index plus one, not a value from the response.
            rankItem.transform.Find("tfPosition").GetComponent<Text>().text = (i + 1).ToString() + ".";
            rankItem.transform.Find("tfName").GetComponent<Text>().text = ranking[i].name;
            rankItem.transform.Find("tfScore").GetComponent<Text>().text = ranking[i].score;
            // Even rows hide their background, which gives alternating shading.
            if (i % 2 == 0)
            {
                rankItem.transform.Find("bg").gameObject.SetActive(false);
            }
            // When the player's own entry is in the list, it is highlighted, the viewport height
            // is set to 584, the list scrolls to the top and the detail line is hidden.
            if (ProfilesManager.Profile.DataUser.cid == ranking[i].cid)
            {
                rankItem.transform.Find("userSelector").gameObject.SetActive(true);
                scrollView.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(scrollView.gameObject.GetComponent<RectTransform>().sizeDelta.x, 584);
                scrollView.content.anchoredPosition = new Vector2(0, 0);
                detailLine.SetActive(false);
            }
            DownloadAvatar(ranking[i].cid, rankItem.transform.Find("Avatar").GetComponent<Image>());
        }
        // Content height is rows times 100, so 50 rows give 5000.
        scrollView.content.sizeDelta = new Vector2(scrollView.content.sizeDelta.x, ranking.Length * ITEM_SIZE);

        // A rank past the limit shows the player's own row, with name, score and avatar taken from
        // the local profile. Otherwise the row count is stored and AnimateList starts after a 0.5
        // s delay.
        if (userPosition > RANKING_LIMIT)
        {
            playerRank.SetActive(true);
            playerRank.transform.Find("tfPosition").GetComponent<Text>().text = userPosition.ToString() + ".";
            playerRank.transform.Find("tfName").GetComponent<Text>().text = ProfilesManager.Profile.DataUser.Name;
            playerRank.transform.Find("tfScore").GetComponent<Text>().text = ProfilesManager.Profile.DataUser.Score.ToString();
            Texture2D avatar = ImageHelper.Base64ToTexture2D(ProfilesManager.Profile.DataAvatar.AvatarBase64);
            playerRank.transform.Find("Avatar").GetComponent<Image>().sprite = ImageHelper.Texture2DToSprite(avatar);
            playerRank.SetActive(true);
        }
        else
        {
            rankingSize = ranking.Length;
            StartCoroutine("AnimateList", 0.5f);
            playerRank.SetActive(false);
        }
    }

    private void DownloadAvatar(string cid, Image image)
    {
        // A response of "1" means the texture arrived and is shown. Any other non-null response
        // hides the avatar, and null leaves it as it is.
        DataRemote.Instance().DownloadAvatar(cid, (string res, Texture2D texture) => {
            if (res != null)
            {
                Debug.Log("ExampleProfileScene->DownloadAvatar: " + res);
                if (res == "1")
                {
                    image.sprite = ImageHelper.Texture2DToSprite(texture);
                    image.gameObject.SetActive(true);
                }
                else
                {
                    image.gameObject.SetActive(false);
                }
            }
        });
    }

    /// <summary>
    /// After waitTime seconds with a download still pending (10 by default), clears the flag and
    /// shows the error dialog once.
    /// </summary>
    void Update()
    {
        if (isDownloading)
        {
            elapsedTime += Time.deltaTime;
            if (elapsedTime >= waitTime)
            {
                isDownloading = false;
                DialogWindowController dWindow = UIHelper.CreateDialogWindow(LanguageManager.Instance.GetTextValue("Info.ErrorLoadingRanking"));
                dWindow.HideCloseButton();
            }
        }
    }

    public void OnClose()
    {
        SoundManager.instance.PlayClick0();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Removes all rows and resets the content to a height of 498 at the top. Destroy takes effect
    /// at the end of the frame.
    /// </summary>
    private void ResetScrollView()
    {
        foreach (Transform item in scrollView.content)
        {
            Destroy(item.gameObject);
        }
        scrollView.content.sizeDelta = new Vector2(scrollView.content.sizeDelta.x, 498);
        scrollView.content.anchoredPosition = new Vector2(0, 0);
    }

    System.Collections.IEnumerator AnimateList(float delay)
    {
        yield return new WaitForSeconds(delay);

        float verticalPosition = 1.0f;
        // Rows that do not fit the viewport. Example: 50 rows and a 584 px viewport give
        // round(5.84) = 6 visible rows, so 44 are hidden.
        int hiddenItemsInList = rankingSize - Mathf.RoundToInt(scrollView.GetComponent<RectTransform>().sizeDelta.y / ITEM_SIZE);
        float scrollUnit = 1.0f / Mathf.Max(1, hiddenItemsInList);
        // A normalized position of 1 is the top. With 44 hidden rows and rank 10, the target is 1
        // - 9/44, about 0.795, clamped to 0..1.
        float destPosition = Mathf.Clamp01(1.0f - (scrollUnit * (userPosition - 1)));

        // Sine ease-out over timeInSeconds from the top to the target. The final assignment after
        // the loop lands exactly on the target.
        while (currentAnimationTime < timeInSeconds)
        {
            currentAnimationTime += Time.deltaTime;
            float t = currentAnimationTime / timeInSeconds;
            t = Mathf.Sin(t * Mathf.PI * 0.5f);
            verticalPosition = Mathf.Lerp(1.0f, destPosition, t);
            scrollView.verticalNormalizedPosition = verticalPosition;
            yield return null;
        }
        scrollView.verticalNormalizedPosition = destPosition;
    }
}
