using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Torroto;
using SmartLocalization;
using VoxelBusters.NativePlugins;

public class ExampleSelfieZone : MonoBehaviour
{
	private static int gachaMinutesWait = 30;

	public Button buttonBack;
	public Button buttonTakeScreenshot;
	public GameObject planeObject;
	public GameObject photoFrame;
	public Image photo;
	public Button buttonClosePhotoFrame;
	public Button shareOnFacebook;
	public ExampleGliderScreenshot gliderScreenshot;
	public GameObject coverInfo;

	public Canvas canvas;

	[HideInInspector]
	public UnityEngine.WebCamTexture webCameraTexture = null;
	public Image photoReleaseBar;
	public Button photoReleaseButton;

	public Image vLogo;

	public GameObject trolley;

	private bool isPlay = false;

	public Image imageCamera;
	public Image imageGlider;

	private string deviceName = string.Empty;
	private WebCamDevice[] devices;

	private ScreenshotService screenshotService;

	private bool isCameraDetected = false;

	private GameObject gliderForSelfie;

	private float animationTotalTime = 4;
	private float animationCurrentTime = 0;

	public UIAlphaAnimator whiteBlink;

	private bool wasAskAboutPermision = false;

	public GameObject gachaPrefab;

	public Reward[] rewards;
	
	private void Start()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
#if UNITY_ANDROID
			SpectralPermissionGranter.PermissionRequestCallback += OnPermissionCallback;
			SpectralPermissionGranter.GrantPermission(SpectralPermissionGranter.EAndroidPermission.CAMERA);
#endif
		}
		else
		{
			Init();
		}

		AnalyticsController.LogScreen("SelfieMode");
		SwapFonts.SwapFontsOnAllTextComponents();
	}

	private void OnPermissionCallback(bool granted)
	{
#if UNITY_ANDROID
		if (granted)
		{

			Init();
		}
		else
		{
			if (!wasAskAboutPermision)
			{
				SpectralPermissionGranter.GrantPermission(SpectralPermissionGranter.EAndroidPermission.CAMERA);
				wasAskAboutPermision = true;
			}
			else
			{
				SceneManager.LoadScene("Geolocation");
			}

		}
#endif
	}

	private void Init()
	{
		gliderForSelfie = GameObject.FindGameObjectWithTag("Glider");

		if (gliderForSelfie != null)
		{
			gliderForSelfie.SetActive(true);
		}
		
		screenshotService = gameObject.GetComponent<ScreenshotService>();
		Invoke("RenderGlider", 1);
	}

	public void RenderGlider()
	{
		if (gliderForSelfie != null)
		{
			ShowAll(false);
			gliderForSelfie.transform.position = new Vector3(16,-1.2f,-5.95f);
			gliderForSelfie.transform.eulerAngles = new Vector3(0, 110, 0);

			screenshotService.StartTakeTexture2D((tex) =>
			{
				string imageBase64String = ImageHelper.Texture2DToBase64(tex);
				print(imageBase64String);
				print("SQUARE_SCREENSHOT_WITH_TRANSPARENCY Length:" + imageBase64String.Length);
				ProfilesManager.Profile.DataGliderAlphaTexture.GliderAlphaTextureBase64 = imageBase64String;

				OnScreenshotComplete();
			}, ScreenshotService.ScreenshotType.FULL_SCREENSHOT_RENDER_WITH_TRANSPARENCY);
		}
	}

	private void OnScreenshotComplete()
	{

		trolley.SetActive(false);

		Camera.main.orthographic = true;

		ShowAll(true);
		coverInfo.SetActive(false);
		gliderForSelfie.SetActive(false);
		
		ProfilesManager.Initialize();

		devices = WebCamTexture.devices;
		
		StartCoroutine(CamCon());
		
		SetImageGlider();
	}

	private void SetImageGlider()
	{
		string base64str = ProfilesManager.Profile.DataGliderAlphaTexture.GliderAlphaTextureBase64;

		if(base64str.Length > 0)
		{
			Texture2D gliderTexture = ImageHelper.Base64ToTexture2D(base64str);
			imageGlider.sprite = ImageHelper.Texture2DToSprite(gliderTexture);
			imageGlider.preserveAspect = true;
        }
	}
	#region Camera

	IEnumerator CamCon()
	{
		AsyncOperation ao = Application.RequestUserAuthorization(UserAuthorization.WebCam);
		yield return ao;

		if (Application.HasUserAuthorization(UserAuthorization.WebCam))
		{
			if (devices.Length > 0)
			{
				deviceName = devices[0].name;
			}

			foreach (WebCamDevice device in devices)
			{
				if (device.isFrontFacing)
				{
					deviceName = device.name;
				}
			}

			if (!deviceName.Equals(string.Empty))
			{
				webCameraTexture = new WebCamTexture(deviceName, 1920, 1080);
				planeObject.GetComponent<Renderer>().material.mainTexture = webCameraTexture;

				webCameraTexture.Play();
				isPlay = true;
			}
		}
	}

	void Update()
	{
		if (webCameraTexture != null && isCameraDetected == false)
		{
			if (webCameraTexture.width > 100 && webCameraTexture.height > 100)
			{
				isCameraDetected = true;

				Camera mainCamera = Camera.main;

				float height = 2f * mainCamera.orthographicSize;
				float width = height * mainCamera.aspect;
				float cameraAspect = webCameraTexture.width / (webCameraTexture.height * 1f);

				float imageRealHeight = 2 * Camera.main.orthographicSize;
				float imageRealWidth = imageRealHeight * cameraAspect * -1;

				if (imageRealWidth < width)
				{
					imageRealWidth = width;
					imageRealHeight = imageRealWidth / cameraAspect;
				}

				if (imageRealHeight < height)
				{
					imageRealHeight = height;
					imageRealWidth = imageRealHeight * cameraAspect;
				}

				planeObject.transform.localScale = new Vector3(imageRealWidth * -1, imageRealHeight, 1);
			}
		}
	}

	#endregion

	void OnBlinkComplete()
	{
		whiteBlink.gameObject.SetActive(false);

		TakeScreenshot();
	}

	public void StartMakingPhoto()
	{
		whiteBlink.gameObject.SetActive(true);
		whiteBlink.SetMessageComplete(gameObject, "OnBlinkComplete");
		whiteBlink.StartAnimation();
	}

	public void TakeScreenshot()
	{
		ShowElements(false);

		vLogo.gameObject.SetActive(true);

		screenshotService.StartTakeFullscreen((tex) =>
		{
			string path = Application.persistentDataPath + "/SkyExplorers_Selfie.png";
			System.IO.File.WriteAllBytes(path, tex.EncodeToPNG());
			print(path);

			photoFrame.SetActive(true);
			
			photo.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0, 0));

			ShowElements(true);

			vLogo.gameObject.SetActive(false);

			StopCamera();
		});
	}

	public void ClosePanel()
	{
		if (webCameraTexture != null)
		{
			webCameraTexture.Stop();
		}

		gliderForSelfie.SetActive(true);

		gliderForSelfie.transform.position = new Vector3(-20, 0, 0);

		SceneManager.LoadScene("Geolocation");
	}

	private void StopCamera()
	{
		if (webCameraTexture != null)
		{
			webCameraTexture.Stop();
		}
	}

	public void ClosePhotoFrame()
	{
		photoFrame.SetActive(false);

		StartCoroutine(CamCon());
	}

	private void ShowAll(bool show)
	{
		canvas.gameObject.SetActive(show);
		planeObject.SetActive(show);
	}

	private void ShowElements(bool show)
	{
		buttonBack.gameObject.SetActive(show);
		buttonTakeScreenshot.gameObject.SetActive(show);
		shareOnFacebook.gameObject.SetActive(show);
	}

	public void ShareOnFacebook()
	{
		SoundManager.instance.PlayClick0();

		if (NPBinding.Sharing.IsFBShareServiceAvailable())
		{

			FBShareComposer _composer = new FBShareComposer();

			string imagePath = System.IO.Path.Combine(Application.persistentDataPath, "SkyExplorers_Selfie.png");

			_composer.AttachImageAtPath(imagePath);

			NPBinding.Sharing.ShowView(_composer, OnFinishedSharing);
		}
		else
		{
			DialogWindowController dialog = UIHelper.CreateDialogWindow(LanguageManager.Instance.GetTextValue("Info.FacebookUnavailable"));

			dialog.HideCloseButton();
		}
	}

	public void ShareOnTwitter()
	{
		SoundManager.instance.PlayClick0();

		if (NPBinding.Sharing.IsTwitterShareServiceAvailable())
		{
			TwitterShareComposer _composer = new TwitterShareComposer();
			_composer.Text = LanguageManager.Instance.GetTextValue("Info.ShareDefaultText");
			_composer.URL = "http://selfie-share.example/";
			string imagePath = System.IO.Path.Combine(Application.persistentDataPath, "SkyExplorers_Selfie.png");

			_composer.AttachImageAtPath(imagePath);

			NPBinding.Sharing.ShowView(_composer, OnFinishedSharing);
		}
		else
		{
			DialogWindowController dialog = UIHelper.CreateDialogWindow(LanguageManager.Instance.GetTextValue("Info.TwitterUnavailable"));

			dialog.HideCloseButton();
		}
	}

	public void ShareOnWhatsApp()
	{
		SoundManager.instance.PlayClick0();

		if (NPBinding.Sharing.IsWhatsAppServiceAvailable())
		{

			WhatsAppShareComposer _composer = new WhatsAppShareComposer();

			string imagePath = System.IO.Path.Combine(Application.persistentDataPath, "SkyExplorers_Selfie.png");
	
			_composer.AttachImageAtPath(imagePath);

			NPBinding.Sharing.ShowView(_composer, OnFinishedSharing);
		}
		else
		{
			DialogWindowController dialog = UIHelper.CreateDialogWindow(LanguageManager.Instance.GetTextValue("Info.WhatsAppUnavailable"));

			dialog.HideCloseButton();
		}
	}
	
	private void OnFinishedSharing(eShareResult _result)
	{
		string lastSelfieRewardHour = PlayerPrefs.GetString("ProjectV.LastSelfieRewardHour", string.Empty);
		System.DateTime lastRewardHour = System.DateTime.Now;

		if (lastSelfieRewardHour.CompareTo(string.Empty) == 1)
		{
			lastRewardHour = System.DateTime.Parse(lastSelfieRewardHour);
		}
		else
		{
			StartCoroutine(GiveRewards());
			return;
		}

		long minutes = (System.DateTime.Now.Ticks - lastRewardHour.Ticks) / System.TimeSpan.TicksPerMinute;

		if (minutes >= gachaMinutesWait)
		{
			StartCoroutine(GiveRewards());
		}
		else
		{
			DialogWindowController dialog = UIHelper.CreateDialogWindow(LanguageManager.Instance.GetTextValue("Info.SelfieRewardInfo").Replace("{value}", (gachaMinutesWait - minutes).ToString()));
			dialog.HideCloseButton();
		}		
	}

	IEnumerator GiveRewards()
	{
		yield return new WaitForSeconds(0.6f);
		
		GameObject gachaPanel = Instantiate(gachaPrefab);
		gachaPanel.GetComponent<GachaCanvasController>().DisplayAndSaveRewards(rewards, 1);

		PlayerPrefs.SetString("ProjectV.LastSelfieRewardHour", System.DateTime.Now.ToString());
		PlayerPrefs.Save();

		Reward givenReward = rewards[0];
		AnalyticsController.LogEvent("SelfieZoneReward", givenReward.item.name, "RewardReceived", givenReward.value);
	}

	private void OnDisable()
	{
#if UNITY_ANDROID
		SpectralPermissionGranter.PermissionRequestCallback -= OnPermissionCallback;
#endif
	}
}
