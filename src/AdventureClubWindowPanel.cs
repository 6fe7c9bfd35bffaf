/*
 * Runs the world map window. It reveals each country's button once the country before it in
 * menuCountries is completed, lets the player pan with one finger and pinch-zoom with two, and
 * plays a short zoom-in each time the window opens. Country clicks and OpenPostcardWindow both
 * show a postcard with that country's gacha rewards. Other buttons open the leaderboard,
 * achievements or blueprints, or load the Geolocation and QRCodeReader scenes.
 * OnSetMainMenuController must be called before the geolocation button is used.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine.UI;

public class AdventureClubWindowPanel : MonoBehaviour
{

	public MenuCountry[] menuCountries;
	public RectTransform pushedButtonImage;
	public RectTransform scrollContent;
	public ScrollRect scrollRect;
	public BlueprintsController blueprints;
	public PostcardController postcardController;
	public LeaderboardController leaderboard;
	public GachaRewardController gachaRewardController;

	private MainMenuController mainMenuController;
	/// <summary>
	/// Screen aspect ratio, for example 1920/1080 ≈ 1.78, so a wider screen zooms faster for the
	/// same pinch distance in pixels.
	/// </summary>
	private float aspectRatio;

	private float currentPinchDiff = 0.0f;
	private float currentAnimationTime = 0.0f;

	private float currentScale = 0.49f;
	private float maxScale = 3f;
	private float minScale = 0.49f;
	private float timeInSeconds = 1f;

	void Awake()
	{
		aspectRatio = (float)Screen.width / (float)Screen.height;
		currentScale = minScale;
		scrollContent.localScale = new Vector3(currentScale, currentScale, 1.0f);
		CheckUnlockedCountries();
	}

	public void OnSetMainMenuController(MainMenuController controller)
	{
		this.mainMenuController = controller;
	}

	private void CheckUnlockedCountries()
	{
		// Stops one short of the end because each completed country unlocks the next entry. The
		// first country's button is never changed here, so it keeps its scene state. Child names
		// under scrollContent must match countryName exactly, or Find returns null.
		for (int i = 0; i < menuCountries.Length - 1; i++)
		{
			if (SaveGameController.instance.IsCountryCompleted(menuCountries[i].countryName))
			{
				scrollContent.Find("buttons/" + menuCountries[i + 1].countryName).gameObject.SetActive(true);
				scrollContent.Find("CountryClouds/" + menuCountries[i + 1].countryName).GetComponent<UIAlphaAnimator>().PrepareAnimation().StartAnimation();
			}
			else
			{
				scrollContent.Find("buttons/" + menuCountries[i + 1].countryName).gameObject.SetActive(false);
			}
		}
	}

	public void OnCountryButtonClicked(GameObject countryButton)
	{
		SoundManager.instance.PlayClick0();
		postcardController.ShowCard(countryButton.name, gachaRewardController.GetRewardsForCountry(countryButton.name));
	}

	void OnEnable()
	{
		pushedButtonImage.gameObject.SetActive(true);
		CheckUnlockedCountries();

		// Reset before starting the coroutine so the intro zoom restarts from minScale each time
		// the window opens.
		currentScale = minScale;
		scrollContent.localScale = new Vector3(currentScale, currentScale, 1.0f);
		currentAnimationTime = 0.0f;
		// Waits 1.5 seconds, then eases the scale from 0.49 to 0.69 over one second.
		StartCoroutine("AnimateMap", 1.5f);
	}

	void OnDisable()
	{
		if (pushedButtonImage.gameObject != null) pushedButtonImage.gameObject.SetActive(false);
	}

	public void OnLeaderboardsButtonClicked()
	{
	  SoundManager.instance.PlayClick0();
		leaderboard.gameObject.SetActive(true);
	}

	public void OnAchievementsButtonClicked()
	{
		SoundManager.instance.PlayClick0();
		SocialServicesController.instance.ShowAchievementsUI();
	}

	public void OnGetAchievementButtonClicked()
	{
		SoundManager.instance.PlayClick0();
		SocialServicesController.instance.UnlockAchievement("Achie_GameLaunch");
	}

	public void OnGeolocationButtonClicked()
	{
		SoundManager.instance.PlayClick0();
		mainMenuController.GetTrolleysController().ExcludeRenderCockpit(true);
		SceneManager.LoadScene("Geolocation");
	}

	public void OnQRCodeScannerButtonClicked()
	{
		SoundManager.instance.PlayClick0();
		SceneManager.LoadScene("QRCodeReader");

	}

	public void OnBlueprintsButtonClicked()
	{
		SoundManager.instance.PlayClick0();
		blueprints.gameObject.SetActive(true);
	}

	public void OnCloseBlueprintsButtonClicked()
	{
		SoundManager.instance.PlayClick0();
		blueprints.gameObject.SetActive(false);
	}

	void Update()
	{
		// Copies the touches into proxies every frame. One finger turns ScrollRect panning back
		// on, and two fingers turn it off and zoom. With zero or three or more fingers, panning
		// stays as it was.
		TouchInput.TouchProxy[] touches = new TouchInput.TouchProxy[Input.touchCount];

		for (int i = 0; i < Input.touchCount; i++)
		{
			Touch t = Input.GetTouch(i);
			touches[i] = new TouchInput.TouchProxy(t.position, t.fingerId, t.phase, t.deltaPosition);
		}

		if (touches.Length == 1)
		{
			scrollRect.vertical = scrollRect.horizontal = true;
			return;
		}

		if (touches.Length == 2)
		{
			// disable movement
			scrollRect.vertical = scrollRect.horizontal = false;

			var TouchZero = touches[0];
			var TouchOne = touches[1];

			// Previous Positions
			var touchZeroPrevPos = TouchZero.position - TouchZero.deltaPosition;
			var touchOnePrevPos = TouchOne.position - TouchOne.deltaPosition;

			//old distance between touches
			var prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;

			//current distance between touches
			var TouchDeltaMag = (TouchZero.position - TouchOne.position).magnitude;

			//difference in the distances
			var deltaMagDiff = prevTouchDeltaMag - TouchDeltaMag;

			// Ignores tiny jitter. Example: the fingers move 20 px closer, so deltaMagDiff = 20,
			// and with aspect 1.78 the scale drops by 20 × 1.78 × 0.005 ≈ 0.18, then is clamped to
			// 0.49..3.
			if (Mathf.Abs(deltaMagDiff) > 0.1f)
			{
				currentScale -= deltaMagDiff * aspectRatio * 0.005f;
				currentScale = Mathf.Clamp(currentScale, minScale, maxScale);
				scrollContent.localScale = new Vector3(currentScale, currentScale, 1.0f);
				// Rescaling can push the normalized scroll position outside 0..1, so it is pulled
				// back to keep the view inside the content.
				if (scrollRect.horizontalNormalizedPosition > 1f) scrollRect.horizontalNormalizedPosition = 1f;
				if (scrollRect.horizontalNormalizedPosition < 0f) scrollRect.horizontalNormalizedPosition = 0f;
				if (scrollRect.verticalNormalizedPosition > 1f) scrollRect.verticalNormalizedPosition = 1f;
				if (scrollRect.verticalNormalizedPosition < 0f) scrollRect.verticalNormalizedPosition = 0f;
			}
		}
	}

	private void Zoom(float increment)
	{
		currentScale += increment;
		if (currentScale >= maxScale)
		{
			currentScale = maxScale;
		}
		else if (currentScale <= minScale)
		{
			currentScale = minScale;
		}
		scrollContent.localScale = new Vector3(currentScale, currentScale, 1.0f);
	}

	IEnumerator AnimateMap(float delay)
	{
		yield return new WaitForSeconds(delay);
		while (currentAnimationTime < timeInSeconds)
		{
			currentAnimationTime += Time.deltaTime;
			float t = currentAnimationTime / timeInSeconds;
			// Sine ease-out. At half time t = sin(π/4) ≈ 0.71, so the scale is about 0.49 + 0.2 ×
			// 0.71 ≈ 0.63.
			t = Mathf.Sin(t * Mathf.PI * 0.5f);
			currentScale = Mathf.Lerp(minScale, 0.69f, t);
			scrollContent.localScale = new Vector3(currentScale, currentScale, 1.0f);
			yield return null;
		}
	}

	public void OpenPostcardWindow(string country)
	{
		// Closes the leaderboard and blueprints panels so the postcard is the only one of these
		// panels open.
		leaderboard.gameObject.SetActive(false);
		blueprints.gameObject.SetActive(false);
		postcardController.ShowCard(country, gachaRewardController.GetRewardsForCountry(country));
	}
}
