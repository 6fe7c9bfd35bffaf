/*
 * Runs the gameplay HUD and menus: the fade overlay, the pause, options and summary panels, and
 * the boost, health, progress-flight and currency sub-panels, whose references are passed in
 * through the OnSet...Reference methods. Button handlers play a click sound, toggle panels and
 * forward the action to the GameplayController received in OnSetMainCanvas. That controller calls
 * back here to reset panels, bind each new glider, and show rewards, checkpoints and summary
 * screens. The canvas also stores the steering sensitivity, Y-axis inversion and tilt settings
 * that the controller reads when configuring a glider. It also holds cheat methods that change the
 * save data and save it immediately.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using SmartLocalization;

public class GameplayMainCanvas : MonoBehaviour {

	public Image fader;

	public RectTransform pausePanel;
	public RectTransform optionsPanel;
	public SummaryPanelController summaryController;

	private GameplayController gameplayController;
	private BoostsCanvasController boostCanvasController;
	private HealthPanelCanvasController healthPanelCanvasController;
	private ProgressFlightPanelController progressFlightCanvasController;
	private CurrenciesPanelController currenciesPanelController;
	private Animator canvasAnimator;

	private float currentSteeringSensitivity;
	private bool isInvertAxisY;
	private bool isTiltControl;

	/// <summary>
	/// Holds the last value sent to the animator, so SetBool is called only when speed crosses 10
	/// in either direction.
	/// </summary>
	private bool isFlyingAtLowSpeed;

	void Awake () {
		TimeBonusController.instance.OnDisposeAccumulatedEnergy();
		// The fade starts as soon as the scene loads. It is started by name, so it can also be
		// stopped by name.
		StartCoroutine ("OnFaderFadeOut");

		isFlyingAtLowSpeed = false;
		canvasAnimator = GetComponent<Animator>();
	}

	
	void Update () {
	}

	public void OnSetMainCanvas(GameplayController controller) {
		gameplayController = controller;
		// Options are initialised once the controller is known, and the summary panel gets the
		// same controller.
		optionsPanel.GetComponent<OptionsController>().OnSetOptions();

		summaryController.SetGameplayController (gameplayController);
	}

	public void OnSetBoostCanvasControllerReference(BoostsCanvasController canvasController) {
		boostCanvasController = canvasController;
	}

	public void OnSetHealthPanelCanvasControllerReference(HealthPanelCanvasController healthController) {
		healthPanelCanvasController = healthController;
	}

	public void OnSetCurrenciesPanelControllerReference(CurrenciesPanelController currenciesController) {
		currenciesPanelController = currenciesController;
	}

	public void OnSetProgressFlightPanelCanvasControllerReference(ProgressFlightPanelController progressFlightController) {
		progressFlightCanvasController = progressFlightController;
	}

	public void OnPauseButtonClicked() {
		SoundManager.instance.PlayClick0();
		pausePanel.gameObject.SetActive(true);
		gameplayController.OnPauseButtonClicked();
	}
		
	public void OnResumeButtonClicked() {
		SoundManager.instance.PlayClick0();
		pausePanel.gameObject.SetActive(false);
		gameplayController.OnResumeButtonClicked();
	}

	public void OnRestartButtonClicked() {
		SoundManager.instance.PlayClick0();
		pausePanel.gameObject.SetActive(false);
		summaryController.gameObject.SetActive(false);
		gameplayController.OnRestartButtonClicked();
		// Energy is refreshed after the restart has run, and the white fade is replayed over the
		// new spawn.
		currenciesPanelController.UpdateEnergy ();
		StartCoroutine ("OnFaderFadeOut");
	}

	public void OnOptionsButtonClicked() {
		SoundManager.instance.PlayClick0();
		optionsPanel.gameObject.SetActive(true);
		AnalyticsController.LogScreen ("OptionsPanel");
	}

	public void OnShowSummaryFinishScreen() {
		DisplaySummaryScreen(true);
	}

	public void OnShowSummaryCrashScreen () {
		DisplaySummaryScreen(false);
	}

	public void DisplaySummaryScreen(bool complete) {
		summaryController.gameObject.SetActive (true);
		summaryController.Show (complete);
		// Every time a summary is shown, the run's distance is rounded and added to the saved
		// total. Example: 1234.6 adds 1235.
		SaveGameController.instance.IncrementTotalDistanceFlown( Mathf.RoundToInt(gameplayController.GetGliderDistance()) );
	}
		
	public void OnMenuButtonClicked(bool clickedFromPauseMenu) {
		if(clickedFromPauseMenu) {
			// These country progress keys are cleared only when leaving from the pause menu, not
			// from a summary screen.
			PlayerPrefs.SetString ("ProjectV.CountryCompleted", string.Empty);
			PlayerPrefs.SetInt ("ProjectV.CountryUnlocked", 0);
		}
		SoundManager.instance.PlayClick0();
		gameplayController.OnMenuButtonClicked();
	}

	private IEnumerator OnFaderFadeIn() {
		yield return null;
	}

	private IEnumerator OnFaderFadeOut() {
		// The fade-in coroutine is stopped by name before the fade-out begins.
		StopCoroutine("OnFaderFadeIn");

		fader.gameObject.SetActive (true);
		float currentAnimTime = 0;
		float animTime = 1.05f;
		while (currentAnimTime < animTime) {
			currentAnimTime += Time.deltaTime;
			float percent = currentAnimTime / animTime;
			// Alpha falls quadratically from 1 to 0 over 1.05 seconds. Example: at 0.525 s,
			// percent is 0.5 and alpha is 0.75. The overlay is then deactivated.
			float alpha = 1 - (percent * percent);
			fader.color = new Color (1, 1, 1, alpha);
			yield return null;
		}

		fader.gameObject.SetActive (false);
	}

	// boosters
	public void OnStartBooster(BoostType boostType) {
		gameplayController.OnStartBooster(boostType);
	}

	public void OnStopBooster(BoostType boostType) {
		gameplayController.OnStopBooster(boostType);
	}

	public void OnInitMainCanvas(GliderBaseController glider) {
		boostCanvasController.OnInitBoostCanvas(glider.GetGliderBoostParts());
		// Fuel and health pickups from each new glider are wired to their panel animations here.
		glider.OnCollectFuel += boostCanvasController.ShowAnimationRefillFuel;

		healthPanelCanvasController.OnInitHealthPanel(glider.GetGliderInitParts());
		glider.OnCollectHealth += healthPanelCanvasController.ShowAnimationHealthCollected;  
	}

	public void OnSetSteeringSensitivity(float sensitivity) {
		currentSteeringSensitivity = sensitivity;
	} 

	public float GetCurrentSteeringSensitivity() {
		return currentSteeringSensitivity;
	}

	public void OnInvertAxisChange(bool value) {
		isInvertAxisY = value;
	}

	public bool GetCurrentInvertAxisY() {
		return isInvertAxisY;
	}

	public void OnTiltControlChange(bool value) {
		isTiltControl = value;
	}

	public bool GetTiltControl() {
		return isTiltControl;
	}

	public void OnOptionsClosed() {
		gameplayController.OnOptionsClosed();
	}

	public void OnGliderSpeedChanged(float currentSpeed) {
		// Example: a speed of 9 turns the low-speed animation on once, and it stays on until speed
		// reaches 10 or more.
		if(!isFlyingAtLowSpeed && currentSpeed < 10) {
			canvasAnimator.SetBool("IsFlyingAtLowSpeed", true);
			isFlyingAtLowSpeed = true;
		} else if(isFlyingAtLowSpeed && currentSpeed >= 10) {
			canvasAnimator.SetBool("IsFlyingAtLowSpeed", false);
			isFlyingAtLowSpeed = false;
		}
	}

	public void OnRestart() {
		boostCanvasController.OnRestart();
		healthPanelCanvasController.OnRestart();
		progressFlightCanvasController.OnRestart();
	}

	public void InitProgressFlightPanelController(LevelController levelController) {
		progressFlightCanvasController.Init(levelController);
	}

	public Vector3 GetGliderCurrentPosition() {
		return gameplayController.GetGliderPosition();
	}

	public void UpdateGoldInHud() {
		// The HUD shows saved gold plus the gold the summary panel calculates for the current run.
		currenciesPanelController.UpdateGold(SaveGameController.instance.GetGoldValue() + summaryController.GetCalculatedGold());
	}

	public void ShowAnimationCollectGold() {
		currenciesPanelController.ShowAnimationCollectGold();
	}

	public void OnEnergyChanged() {
		currenciesPanelController.UpdateEnergy();
	}

	public int GetGliderSpeed() {
		return gameplayController.GetGliderSpeed();
	}

	public float GetGliderDistance() {
		return gameplayController.GetGliderDistance();
	}

	public bool GetGliderReachedFinish() {
		return gameplayController.GetGliderReachedFinish();
	}

	public void PlayClick0Sound() {
		SoundManager.instance.PlayClick0();
	}

	public void ShowCheckpointAnimation(int chapter, bool wasUnlocked) {
		if (!wasUnlocked) {
			// The checkpoint popup is loaded from Resources and shown only the first time a
			// chapter is completed.
			GameObject popup = Instantiate(Resources.Load("SecretRewardPopup") as GameObject);
			popup.GetComponent<SecretRewardPopupController> ().OnInit (LanguageManager.Instance.GetTextValue ("Game.CheckpointUnlocked"), Resources.Load("UI/CheckpointIcon") as GameObject);
			SoundManager.instance.PlayShowReward();
		}
		progressFlightCanvasController.ShowAnimationCheckpoint (chapter);
	}

	public void ShowRewardAnimation(Torroto.Reward reward) {
		// A new popup is instantiated from Resources for each reward.
		GameObject popup = Instantiate(Resources.Load("SecretRewardPopup") as GameObject);
		popup.GetComponent<SecretRewardPopupController>().OnInit (reward, LanguageManager.Instance.GetTextValue ("Game.Reward"));
		SoundManager.instance.PlayShowReward();
	}

	public void ShowAnimationRefillFuel(BoostType boost) {
		boostCanvasController.ShowAnimationRefillFuel(boost);
	}

	// CHEATS
	public void RefillCockpits() {
		// Each cheat writes straight to the save data and saves it at once.
		SaveGameController.instance.RefillCockpits();
		SaveGameController.instance.SaveGameData (false);
	}

	public void RefillEquipment() {
		SaveGameController.instance.RefillEquipment();
		SaveGameController.instance.SaveGameData (false);
	}

	public void RefillCurrency() {
		SaveGameController.instance.RefillCurrency();
		SaveGameController.instance.SaveGameData (false);
	}
		
	public void UnlockLevels() {
		SaveGameController.instance.UnlockAllLevels();
		SaveGameController.instance.SaveGameData (false);
	}
}
