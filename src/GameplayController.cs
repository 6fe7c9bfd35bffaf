/*
 * Runs one gameplay level. Awake finds the main camera's GameCamera, the GameplayMainCanvas and
 * the LevelController, and passes itself to the level controller. Start passes itself to the
 * canvas and then calls OnRestart, which tears down any previous glider and spawns a new one at
 * the level's start spline point. The new glider is wired to the camera and canvas, and its crash
 * and gold events are routed back here. Each frame, Update polls the glider's distance and speed
 * to drive the HUD and fire distance rewards. Checkpoints, the finish gate and crashes arrive
 * through public callbacks that save progress, log analytics and open summary screens.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameplayController : MonoBehaviour {

	public GameObject gliderObject;
	public GameObject dynamicGliderObject;

	private GameCamera gameCamera;
	private GameObject currentGlider;
	private GameplayMainCanvas gameplayMainCanvas;
	private LevelController levelController;

	/// <summary>
	/// Non-random rewards not yet shown in the current try. SetupRewards rebuilds the list on every
	/// restart, and Update removes each entry once its distance has been passed.
	/// </summary>
	private List<Torroto.Reward> distanceRewards;

	/// <summary>
	/// Counts spawns in this scene. It starts at 0, so the first spawn logs no restart event. The
	/// count is also sent as the value of the restart, crash and finish analytics events.
	/// </summary>
	private int tryCounter;
	/// <summary>
	/// Set in OnGliderCrashed and cleared on every restart. It stops OnFinishGateChecked from
	/// finishing the level after a crash.
	/// </summary>
	private bool isGliderCrashed;

	public delegate void OnLevelFinishedDelegate();
	public event OnLevelFinishedDelegate OnLevelFinished;

	public delegate void OnLevelRestartDelegate();
	public event OnLevelRestartDelegate OnLevelRestarted;

	void Awake() {
		// Camera.main must carry a GameCamera component, and the scene must contain a
		// GameplayMainCanvas and a LevelController, or later calls on these references fail.
		gameCamera = Camera.main.GetComponent<GameCamera>();
		gameplayMainCanvas = FindObjectOfType<GameplayMainCanvas>();

		levelController = FindObjectOfType<LevelController>();
		levelController.OnInitGameplayController(this);

		AnalyticsController.LogScreen("GameplayLevel_" + SceneManager.GetActiveScene().name);
	}

	// Use this for initialization
	void Start() {
		SwapFonts.SwapFontsOnAllTextComponents(string.Empty);

		// The canvas needs this controller before OnRestart, because OnRestart calls the canvas
		// and the canvas forwards button clicks back here.
		gameplayMainCanvas.OnSetMainCanvas(this);

		SoundManager.instance.PlayGameMusic(SceneManager.GetActiveScene().name);

		// The first spawn goes through the same path as a player restart.
		OnRestart ();
	}
		
	private void OnRestart() {
		// get rid of previous glider
		if(currentGlider != null) {
			// The old glider's boost sound, particle pool, boosts and trail are torn down through
			// its controller first. DestroyImmediate then removes the object at once, before the
			// replacement is instantiated later in this same call.
			SoundManager.instance.DetachBoostEffect();

			currentGlider.GetComponent<GliderBaseController>().DestroyParticlesPool();
			currentGlider.GetComponent<GliderBaseController>().ResetBoosts();
			currentGlider.GetComponent<GliderBaseController>().DestroyTrail();
			DestroyImmediate(currentGlider);
		}

		// Chooses which prefab is spawned and is also passed to OnSpawn.
		bool wasMenuLevelActive = CurrentGliderBuild.instance.wasMenuLevelActive;
		
		isGliderCrashed = false;

		// instantiate glider for gameplay
		SetupRewards();
		// HUD panels are reset before OnInitMainCanvas binds them to the new glider further down.
		gameplayMainCanvas.OnRestart();

		currentGlider = Instantiate(wasMenuLevelActive ? dynamicGliderObject : gliderObject);
		// The new glider gets the settings currently stored on the canvas, the same ones
		// OnOptionsClosed reapplies later.
		currentGlider.GetComponent<GliderBaseController>().OnSetTiltControl(gameplayMainCanvas.GetTiltControl());
		currentGlider.GetComponent<GliderBaseController>().OnSpawn(levelController.GetStartSplinePoint(), gameCamera, wasMenuLevelActive);
		currentGlider.GetComponent<GliderBaseController>().OnSetUserCurrentSensitivity(gameplayMainCanvas.GetCurrentSteeringSensitivity());
		currentGlider.GetComponent<GliderBaseController>().OnSetInvertAxisY(gameplayMainCanvas.GetCurrentInvertAxisY());
		// Crash and gold events from this glider are handled by OnGliderCrashed and OnCollectGold
		// below.
		currentGlider.GetComponent<GliderBaseController>().OnGliderCrashed += OnGliderCrashed;
		currentGlider.GetComponent<GliderBaseController>().OnCollectGold += OnCollectGold;

		// set glider reference to game camera
		gameCamera.OnInitCamera(currentGlider.GetComponent<GliderBaseController>());
		// init main canvas
		gameplayMainCanvas.OnInitMainCanvas(currentGlider.GetComponent<GliderBaseController>());

		gameplayMainCanvas.InitProgressFlightPanelController(levelController);

		// Example: on the second spawn tryCounter is 1, so a restart event with value 1 is logged,
		// and then the counter becomes 2.
		if (tryCounter > 0) {
			AnalyticsController.LogEvent("GameplayLevel_" + SceneManager.GetActiveScene().name, "Restart_" + levelController.GetCurrentChapter(), "Restart", tryCounter);
		}
		tryCounter++;

		// Listeners are notified only after the new glider, camera and HUD are fully set up.
		if (OnLevelRestarted != null) {
			OnLevelRestarted();
		}
	}

	public void OnRestartButtonClicked() {
		SoundManager.instance.OnPauseGame (false);
		// A restart can come from the pause menu, where timeScale is 0, so time is resumed before
		// respawning.
		Time.timeScale = 1;
		OnRestart();
	}

	public void OnPauseButtonClicked() {
		SoundManager.instance.OnPauseGame (true);
		// A timeScale of 0 freezes scaled time and Time.deltaTime-driven motion until resume,
		// restart or the menu button sets it back to 1.
		Time.timeScale = 0;
	}

	public void OnResumeButtonClicked() {
		SoundManager.instance.OnPauseGame (false);
		Time.timeScale = 1;
	}

	public void OnMenuButtonClicked() {
		// Time.timeScale is global and survives scene loads, so it is reset before the main menu
		// loads.
		Time.timeScale = 1;
		// The flag is written and flushed to PlayerPrefs before the scene change, so it persists
		// after this scene is gone.
		PlayerPrefs.SetInt("ProjectV.SetBuildGliderState", 1);
		PlayerPrefs.Save();
		SoundManager.instance.OnPauseGame (false);
		SoundManager.instance.DetachWindEffect();
		SoundManager.instance.DetachBoostEffect();
		StopAllCoroutines();
		SceneManager.LoadScene("MainMenu");
	}

	// boosters
	public void OnStartBooster(BoostType boostType) {
		// Relays the canvas's booster request to the current glider's controller.
		currentGlider.GetComponent<GliderBaseController>().OnStartBooster(boostType);
	}

	public void OnStopBooster(BoostType boostType) {
		currentGlider.GetComponent<GliderBaseController>().OnStopBooster(boostType);
	}

	public void OnOptionsClosed() {
		if(currentGlider != null) {
			// Settings edited in the options panel live on the canvas. They are pushed to the
			// running glider here, and new gliders read them in OnRestart.
			currentGlider.GetComponent<GliderBaseController>().OnSetUserCurrentSensitivity(gameplayMainCanvas.GetCurrentSteeringSensitivity());
			currentGlider.GetComponent<GliderBaseController>().OnSetInvertAxisY(gameplayMainCanvas.GetCurrentInvertAxisY());
			currentGlider.GetComponent<GliderBaseController>().OnSetTiltControl(gameplayMainCanvas.GetTiltControl());
		}
	}

	public void OnCheckpointChecked(ECheckpointType checkpointType, int chapterNumber) {
		// Only Chapter checkpoints have any effect; other checkpoint types are ignored.
		if (checkpointType == ECheckpointType.Chapter) {
			Debug.Log("### checkpoint ###");
			// The completion state is read before it is saved, so the checkpoint score is awarded
			// only the first time a chapter of this scene is completed. On later passes
			// wasUnlocked is true and no score is added.
			bool wasUnlocked = SaveGameController.instance.GetChapterComplete(SceneManager.GetActiveScene().name, chapterNumber);
			SaveGameController.instance.SaveChapterComplete(SceneManager.GetActiveScene().name, chapterNumber, true);

			if (!wasUnlocked) {
				SaveGameController.instance.AddScore(XMLGameConfigReader.GetScore(XMLGameConfigReader.SCORE_FOR_CHECKPOINT));
			}

			gameplayMainCanvas.ShowCheckpointAnimation(chapterNumber, wasUnlocked);
			// The analytics event records the current chapter before SetChapter advances it.
			AnalyticsController.LogEvent("GameplayLevel_" + SceneManager.GetActiveScene().name, "Checkpoint" + levelController.GetCurrentChapter(), "Checkpoint", chapterNumber);
			// Example: passing checkpoint 2 makes chapter 3 current.
			levelController.SetChapter(chapterNumber + 1);
		}
	}

	public Torroto.Reward[] GetRewardsAvailable() {
		return levelController.GetRewardsAvailable();
	}

	public Torroto.Reward[] GetRewardsLevelComplete() {
		return levelController.GetRewardsLevelComplete();
	}

	public int GetRandomRewardsCount() {
		return levelController.GetRandomRewardsCount();
	}

	public void OnFinishGateChecked(Transform finishCameraPositionTransform, float delay, float animationTime) {
		// A finish gate reached after a crash is ignored.
		if(!isGliderCrashed) {
			if (OnLevelFinished != null) {
				OnLevelFinished();
			}

			currentGlider.GetComponent<GliderBaseController>().SetFinishReached();
			AnalyticsController.LogEvent("GameplayLevel_" + SceneManager.GetActiveScene().name, "Finish", "Finish", tryCounter);
			gameCamera.StartFinishAnimation(finishCameraPositionTransform, animationTime);
			// The achievement check is scheduled one second after the summary screen appears.
			SocialServicesController.instance.CheckAchievementsSummaryScreenDelayed(this, delay + 1f);
			// Invoke calls the method by its string name after a delay measured in scaled time, so
			// the string must match ShowSummaryFinishScreen.
			Invoke("ShowSummaryFinishScreen", delay);
		}
	}

	private void ShowSummaryFinishScreen() {
		gameplayMainCanvas.OnShowSummaryFinishScreen();
	}

	public void OnGliderCrashed(GliderBaseController gliderController, bool onlySendAchievements) {
		// When onlySendAchievements is true, the crash state and summary screen are skipped and
		// only an achievement check is scheduled three seconds later.
		if(!onlySendAchievements) {
			isGliderCrashed = true;
			AnalyticsController.LogEvent("GameplayLevel_" + SceneManager.GetActiveScene().name, "Crash_" + levelController.GetCurrentChapter(), "Crash", tryCounter);
			gameplayMainCanvas.OnShowSummaryCrashScreen();
		} else {
			SocialServicesController.instance.CheckAchievementsSummaryScreenDelayed(this, 3f);
		}
	}

	public Vector3 GetGliderPosition() {
		// These getters look up the live glider's controller on every call, so they need a spawned
		// glider.
		return currentGlider.GetComponent<GliderBaseController>().GetClosestPositionOnSpline();
	}

	public int GetGliderSpeed() {
		return currentGlider.GetComponent<GliderBaseController>().GetCurrentSpeed();
	}

	public int GetMaxSpeed() {
		return currentGlider.GetComponent<GliderBaseController>().GetMaxSpeed();
	}

	public float GetGliderDistance() {
		return currentGlider.GetComponent<GliderBaseController>().GetCurrentDistance();
	}

	public float GetGliderFlightTime() {
		return currentGlider.GetComponent<GliderBaseController>().GetCurrentFlightTime();
	}

	public int GetCollectedCoins() {
		return currentGlider.GetComponent<GliderBaseController>().GetCollectedCoinsCount();
	}

	public int GetCollectedScraps() {
		return currentGlider.GetComponent<GliderBaseController>().GetCollectedScrapsCount();
	}

	public List<Torroto.Reward> GetCollectedSecretRewards() {
		return currentGlider.GetComponent<GliderBaseController>().GetCollectedSecretRewards();
	}

	public bool GetGliderReachedFinish() {
		return currentGlider.GetComponent<GliderBaseController>().GetIsFinishReached();
	}

	public bool GetGliderIsDestroyed() {
		return currentGlider.GetComponent<GliderBaseController>().GetIsDestroyed();
	}
		
	public int GetStartChapter() {
		return levelController.GetStartChapter();
	}

	public int GetCurrentChapter() {
		return levelController.GetCurrentChapter();
	}

	public void SetChapter(int chapter) {
		levelController.SetChapter(chapter);
	}

	public GliderBaseController GetCurrentGlider() {
		return currentGlider.GetComponent<GliderBaseController>();
	}

	public GameplayMainCanvas GetGameplayMainCanvas() {
		return gameplayMainCanvas;
	}

	// COLLECT GOLD
	private void OnCollectGold(int value) {
		// The HUD gold total itself is refreshed every frame in Update through UpdateGoldInHud.
		gameplayMainCanvas.ShowAnimationCollectGold();
	}

	private void SetupRewards() {
		distanceRewards = new List<Torroto.Reward>();
		Torroto.Reward[] rewards = levelController.GetRewardsAvailable();

		foreach (Torroto.Reward reward in rewards) {
			// Random rewards are left out, so they are never triggered by distance here.
			if (!reward.isRandom) {
				distanceRewards.Add(reward);
			}
		}
	}

	void Update () {
		// Once the glider finishes or is destroyed, HUD refresh and distance rewards stop for that
		// try.
		if (!GetGliderReachedFinish() && !GetGliderIsDestroyed()) {
			float distance = GetGliderDistance();
			gameplayMainCanvas.UpdateGoldInHud();

			// REWARDS
			for (int i = distanceRewards.Count - 1; i >= 0; i--) {
				// The loop runs backwards so RemoveAt does not skip entries. Example: with rewards
				// at 100 and 500 and a distance of 600, index 1 (500) and then index 0 (100) are
				// both shown and removed in one frame, so each reward appears once per try.
				if (distance >= distanceRewards[i].distanceRequired) {
					gameplayMainCanvas.ShowRewardAnimation(distanceRewards[i]);
					distanceRewards.RemoveAt(i);
				} 
			}
				
			// The integer speed drives the canvas's low-speed animator state.
			gameplayMainCanvas.OnGliderSpeedChanged(GetGliderSpeed());
		}
	}
}
