/*
 * Runs the startup sequence. On Android it first waits for storage permission, then for the
 * expansion file. After that it sets up localization and fonts, checks the save data, and starts
 * loading the main menu in the background with scene activation held back, while the intro plays.
 * Update hands over to the menu once permission, intro, expansion file and save checks have all
 * succeeded. A black cover then fades in, and its completion callback releases the held scene
 * activation. If reading the save throws, a dialog offers support. Its message event then wipes
 * the saves and restarts the menu load.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using SmartLocalization;

/*
* Объект-загрузчик игры.
* Показывает интро, запрашивает необходимые разрешения, проверяет загрузку экспансион файла
* после всех проверок и готовности загружает шаблоны локализации, SocialService для авторизации игрока в 
* сторонних сервисах (сохранения и т.д.) и загружает Scene Menu
* */
public class LoadingObject : MonoBehaviour
{
    public IntroPanelController introPanelController;
    public UIAlphaAnimator blackCover;

    private bool isIntroFinished = false;
    private bool isObbLoaded = false;
    private bool isPermissionGranted = false;
    private bool isStartedLoadingMenu = false;

    private bool isErrorLoadingSave = false;

    private AsyncOperation menuSceneLoader;

    void Awake()
    {
        // Keeps the device screen from dimming during the intro and long loads.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        if (Application.platform == RuntimePlatform.Android)
        {
            // Permission results arrive through this callback; it is removed in Update once
            // loading begins.
            SpectralPermissionGranter.PermissionRequestCallback += OnPermissionCallback;
            SpectralPermissionGranter.GrantPermission(SpectralPermissionGranter.EAndroidPermission.WRITE_EXTERNAL_STORAGE);
        }
        else
        {
            isPermissionGranted = true;
        }
    }

    void OnGUI()
    {
        // OnGUI runs several times per frame, so on Android every check below waits until
        // permission has been granted.
        if (!isPermissionGranted && (Application.platform == RuntimePlatform.Android))
        {
            return;
        }
        // expansion files are only used on Android
        if (Application.platform != RuntimePlatform.Android)
        {
            // Non-Android platforms have no expansion file, so they go straight to the post-load
            // setup, guarded to run once.
            if (!isObbLoaded)
            {
                OnOBBLoaded();
            }
            return;
        }

        // path to OBB
        string expPath = GooglePlayDownloader.GetExpansionFilePath();
        if (expPath == null)
        {
            GUI.Label(new Rect(10, 10, Screen.width - 10, 20), "External storage is not available!");
        }
        else
        {
            string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
            if (mainPath == null)
            {
                // When the main expansion file is not found, a download is requested; later OnGUI
                // calls repeat the check until the path appears.
                GooglePlayDownloader.FetchOBB();
            }
            else
            {
                // The flag keeps the repeated OnGUI calls from running the setup more than once.
                if (!isObbLoaded)
                {
                    OnOBBLoaded();
                }
            }
        }
    }

    void OnOBBLoaded()
    {
        isObbLoaded = true;

        LanguageManager.Instance.VerboseLogging = false;
        LanguageManager.SetDontDestroyOnLoad();
        // Language comes from the device's system language, mapped to a suffix by
        // OptionsController.
        LanguageManager.Instance.ChangeLanguage(OptionsController.GetSystemLangSuffix(Application.systemLanguage.ToString()));
        SwapFonts.SwapFontsOnAllTextComponents();

        try
        {
            // Saves of a player who has not finished the main tutorial are wiped, so a fresh
            // player starts clean.
            bool tutorialFinished = SaveGameController.instance.IsMainTutorialFinished();
            if (!tutorialFinished)
            {
                SaveGameController.CleanupSaves();
            }
            SocialServicesController.instance.Init();
            menuSceneLoader = SceneManager.LoadSceneAsync("MainMenu");

            // With activation held, the menu scene loads in the background but does not replace
            // this scene until OnCoverAnimationComplete allows it.
            menuSceneLoader.allowSceneActivation = false;
        }
        catch (System.Exception)
        {
            // This flag stops Update from starting the transition while the dialog is open;
            // OnSavesCorrupted clears it.
            isErrorLoadingSave = true;
            // The dialog has no close button, so the player leaves it through the support action
            // or the message event that calls OnSavesCorrupted.
            UIHelper.CreateDialogWindow(LanguageManager.Instance.GetTextValue("Info.SaveCorrupted"))
                .ShowActionButton(LanguageManager.Instance.GetTextValue("Button.Support").ToUpper(), gameObject, "OnSupportButton")
                .SetFontSize(32)
                .SetMessageEvent(gameObject, "OnSavesCorrupted")
                .HideCloseButton();
        }

        // The intro starts whether or not the save check failed, so the player sees it while the
        // dialog is shown.
        introPanelController.OnStartIntro();
        SoundManager.instance.PlayIntroMusic();
    }

    void Start()
    {

    }

    private void OnSupportButton()
    {
        Application.OpenURL("http://support.game.example");
    }

    /// <summary>
    /// Called through the dialog's message event; it wipes saves and repeats the service init and
    /// menu load that failed in OnOBBLoaded.
    /// </summary>
    public void OnSavesCorrupted()
    {
        SaveGameController.CleanupSaves();
        SocialServicesController.instance.Init();

        isErrorLoadingSave = false;

        menuSceneLoader = SceneManager.LoadSceneAsync("MainMenu");
        menuSceneLoader.allowSceneActivation = false;
    }

    public void OnIntroFinished()
    {
        isIntroFinished = true;

    }

    void Update()
    {
        // Every condition must hold at once, and isStartedLoadingMenu makes this transition run
        // only once.
        if (!isStartedLoadingMenu && isPermissionGranted && isIntroFinished && isObbLoaded && !isErrorLoadingSave)
        {
            isStartedLoadingMenu = true;
            SpectralPermissionGranter.PermissionRequestCallback -= OnPermissionCallback;
            ShowBlackCover();
        }
    }

    private void ShowBlackCover()
    {
        blackCover.StartAnimation();
        // The cover animator sends OnCoverAnimationComplete when it finishes, which lets the held
        // menu scene activate.
        blackCover.SetMessageComplete(gameObject, "OnCoverAnimationComplete");
    }

    private void OnCoverAnimationComplete()
    {
        menuSceneLoader.allowSceneActivation = true;
    }

    public void OnSkipButtonClicked()
    {
        SoundManager.instance.PlayClick0();
        introPanelController.OnSkipIntro();
    }

    private void OnPermissionCallback(bool granted)
    {
        if (granted)
        {
            isPermissionGranted = granted;
        }
        else
        {
            // A denial triggers another request at once, so startup cannot go on until the
            // permission is granted.
            SpectralPermissionGranter.GrantPermission(SpectralPermissionGranter.EAndroidPermission.WRITE_EXTERNAL_STORAGE);
        }
    }
}
