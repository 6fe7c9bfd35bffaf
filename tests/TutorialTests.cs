/*
 * Plays the tutorials end to end through host commands and checks the windows, pauses, blocked
 * buttons and save contents at each stage. The helpers chain: Play goes from the menu into a
 * level, and FlyTutorialLevel starts a new game and flies 00Tutorial to its summary.
 * ToSlotSelection then returns to the workshop and clicks through the menu tutorial's opening
 * windows. Expected strings follow the game's printed texts exactly.
 */
using UnityEngine;
using Xunit;

// The tutorials: a new save flies 00Tutorial first (its trigger lessons), the clean-up after its summary, then the menu
// tutorial on the return to the workshop.
public class TutorialTests : EngineTest
{
	const string Bottom = "MainMenuCanvas/BottomMenu/";
	const string PlayWindow = "MainMenuCanvas/PlayWindowPanel/";
	const string Menu = "MainMenuCanvas/TutorialPanel/";
	const string LevelPanel = "GameplayCanvas/TutorialPanel";
	const string Level = LevelPanel + "/";
	/// <summary>
	/// Unlike the path prefixes above, this is a whole command, ready to pass to Do.
	/// </summary>
	const string Workshop = "click GameplayCanvas/SummaryPanel/WorkshopButton";
	const string BigWing = "click MainMenuCanvas/PartsToolbox/PartsPanel/ScrollBig_Wings/Viewport/Content/BW.Slipper";
	// slots of the centre glider on the build floor
	const string TapFrontLeftWing = "tap 363 222";
	const string TapBooster = "tap 640 128";

	// From the menu through the play window into the selected country, up to its first lesson.
	string Play()
	{
		// Eleven seconds let the level load and reach its first lesson window.
		return Do("click " + Bottom + "PlayButton", "click " + PlayWindow + "PlayFromStartButton", "run 11");
	}

	// A new save flies 00Tutorial through its lessons (steer, boost, pickups) to the summary of the completed level.
	string FlyTutorialLevel()
	{
		StartHost();
		Do("run 20");
		// Game time after each step lets the flight reach the next trigger: the steer lesson, a
		// press and release of the speed boost, then the pickups lesson.
		return Play() + Do("click " + Level + "UlulaWindow/OkButton", "run 4", "press GameplayCanvas/BoostsPanel/SpeedBoost",
			"release GameplayCanvas/BoostsPanel/SpeedBoost", "run 4", "click " + Level + "EmilyWindow/OkButton", "run 20");
	}

	// Back in the workshop after 00Tutorial: the menu tutorial's welcome, hand-out and pointer, up to the slot selection.
	string ToSlotSelection()
	{
		FlyTutorialLevel();
		// The save dump taken midway lets callers check the gold handed out before the rule window
		// closes.
		return Do(Workshop, "run 3", "show " + Menu + "EmilyWindow", "click " + Menu + "EmilyWindow/OkButton", "run 1",
			"click " + Menu + "LawrenceWindow/OkButton", "run 1", "show MainMenuCanvas/TutorialPanel", "save",
			"click " + Menu + "RuleWindow/OkButton", "run 2");
	}

	[Fact]
	public void ANewSaveStartsWithTheTutorialGliderInTheTutorialLevel()
	{
		StartHost();
		string save = Do("run 20", "save");
		Assert.Contains("main tutorial finished False", save);
		// A new save mounts worn front wings and puts the speed boost in the booster slot.
		Assert.Contains("glider 0 C.Slipper: FrontLeftWings[0]=BW.SlipperBad FrontRightWings[0]=BW.SlipperBad BackLeftWings[0]=SW.Slipper "
			+ "BackRightWings[0]=SW.Slipper BackStabilizers[0]=S.Slipper Boosters[0]=speedBoost", save);
		// The menu tutorial stays hidden until 00Tutorial has been flown.
		Assert.Contains("TutorialPanel (off)", Do("show MainMenuCanvas/TutorialPanel"));
		string window = Do("click " + Bottom + "PlayButton", "show " + PlayWindow + "CountryNameText");
		Assert.Contains("\"TUTORIAL\"", window);
		// No interstitial ad is shown on the way into the tutorial level.
		Assert.DoesNotContain("Ad: interstitial", window);
		Assert.Contains("scene: 00Tutorial", Do("click " + PlayWindow + "PlayFromStartButton", "run 11", "scene"));
		AssertNoErrors();
	}

	[Fact]
	public void TheMenuTutorialRunsItsStagesOnTheReturnFromTheTutorialLevel()
	{
		string intro = ToSlotSelection();
		Assert.Contains("TutorialText \"Hi, I'm Emily! Let's build your first glider.\"", intro);
		Assert.Contains("  Arrow\n", intro);
		Assert.Contains("RuleWindow\n    OkButton\n    TutorialText \"Buy parts and energy in the shop.\"", intro);
		// The hand-out shows in the save as 310 gold.
		Assert.Contains("gold 310,", intro);
		Assert.Contains("TutorialText \"Tap a slot on the glider.\"", Do("show " + Menu + "ALeftWindow"));
		// Tapping the front-left slot moves on to the pick stage, which shows a pointer.
		string pick = Do(TapFrontLeftWing, "run 1", "show MainMenuCanvas/TutorialPanel");
		Assert.Contains("  Pointer\n", pick);
		Assert.Contains("TutorialText \"Pick a part from the toolbox to mount it.\"", pick);
		Assert.Contains("TutorialText \"Great, your glider is ready!\"", Do(BigWing, "run 1", "show " + Menu + "UlulaWindow"));
		string play = Do("click " + Menu + "UlulaWindow/OkButton", "run 1", "click " + Bottom + "PlayButton", "run 1", "show " + Menu + "BRightWindow");
		Assert.Contains("Choose a country and start the flight.", play);
		// Unlike the first launch into the tutorial level, this play shows an interstitial ad.
		Assert.Contains("Ad: interstitial", play);
		string end = Do("click " + PlayWindow + "PlayFromStartButton", "run 1", "show MainMenuCanvas/TutorialPanel", "save");
		Assert.Contains("TutorialPanel (off)", end);
		Assert.Contains("glider 0 C.Slipper: FrontLeftWings[0]=BW.Slipper ", end);
		Assert.Contains("equipment: BW.Slipper x3,", end);
		// The last stage's code name is recorded as finished.
		Assert.True(SaveGameController.instance.IsTutorialFinished("waitforbutton_PlayFromStartButton_B"));
		Assert.Contains("scene: 01Germany", Do("run 10", "scene"));
		AssertNoErrors();
	}

	[Fact]
	public void ButtonsOutsideTheStageAreBlockedWhileItWaits()
	{
		ToSlotSelection();
		// While the slot stage waits, the shop button is disabled and clicking it leaves the shop
		// closed.
		string blocked = Do("show " + Bottom + "ShopButton", "click " + Bottom + "ShopButton", "run 1", "show MainMenuCanvas/ShopWindowPanel");
		Assert.Contains("ShopButton [disabled]", blocked);
		Assert.Contains("ShopWindowPanel (off)", blocked);
		// Tapping the slot alone keeps the play button blocked; a part must be mounted first.
		Assert.Contains("PlayButton [disabled]", Do(TapFrontLeftWing, "run 1", "show " + Bottom + "PlayButton"));
		// Once the wing is mounted, no bottom-menu button is disabled.
		Assert.DoesNotContain("[disabled]", Do(BigWing, "run 1", "show " + Bottom));
		AssertNoErrors();
	}

	[Fact]
	public void TriggersInTheTutorialLevelStartTheirLessonsAndPauseTheFlight()
	{
		StartHost();
		Do("run 20");
		Assert.Contains("TutorialText \"Drag on the screen to steer the glider.\"", Play() + Do("show " + Level + "UlulaWindow"));
		// The open lesson window pauses the flight with a time scale of zero.
		Assert.Equal(0f, Time.timeScale);
		string boost = Do("click " + Level + "UlulaWindow/OkButton", "run 4", "show " + Level + "BRightWindow", "show GameplayCanvas/PauseButton");
		Assert.Contains("Hold a boost button to burn its fuel.", boost);
		Assert.Contains("PauseButton [disabled]", boost);
		Assert.Equal(0f, Time.timeScale);
		// Pressing the boost ends the lesson, hides the panel and restores the time scale to 1.
		Assert.Contains("TutorialPanel (off)", Do("press GameplayCanvas/BoostsPanel/SpeedBoost", "run 1", "show " + LevelPanel));
		Assert.Equal(1f, Time.timeScale);
		AssertNoErrors();
	}

	[Fact]
	public void TheBoostLessonNeedsTheBoostOnTheGlider()
	{
		StartHost();
		// Removes the speed boost from the booster slot before the flight.
		string save = Do("run 20", "click " + Bottom + "BuildButton", "run 2", TapBooster, "run 0.5", "click " + Bottom + "RemoveSelectedPartButton", "run 0.5", "save");
		// The glider line ends after the stabilizer, so no booster is mounted.
		Assert.Contains("BackStabilizers[0]=S.Slipper\n", save);
		Play();
		string flight = Do("click " + Level + "UlulaWindow/OkButton", "run 4", "show " + LevelPanel, "run 4", "show " + Level + "EmilyWindow");
		Assert.Contains("TutorialPanel (off)", flight);
		Assert.DoesNotContain("waitforeventtrigger", flight);
		// Without a boost the boost lesson is passed over: the panel stays off, no event-trigger
		// stage starts, and the pickups lesson comes next.
		Assert.Contains("Collect coins, scrap and fuel on your way.", flight);
		AssertNoErrors();
	}

	[Fact]
	public void CompletingTheTutorialLevelFinishesTheMainTutorial()
	{
		FlyTutorialLevel();
		string summary = Do("show GameplayCanvas/SummaryPanel/HeaderText", "save");
		Assert.Contains("Level complete!", summary);
		Assert.Contains("main tutorial finished True", summary);
		// from now on a launch keeps the save
		Restart();
		StartHost();
		string save = Do("run 20", "save");
		Assert.Contains("main tutorial finished True", save);
		// The relaunch also keeps the tutorial country as completed.
		Assert.Contains("country 00Tutorial completed", save);
		AssertNoErrors();
	}

	[Fact]
	public void ACrashInTheTutorialLevelStartsItOverAtTheFirstUnfinishedLesson()
	{
		StartHost();
		Do("run 20");
		Play();
		// A one-second drag to the right and 12.5 seconds of flight end the run in a crash.
		string crash = Do("click " + Level + "UlulaWindow/OkButton", "run 1", "drag 640 360 790 360 1", "run 12.5", "show GameplayCanvas/SummaryPanel/HeaderText", "save");
		Assert.Contains("Try again!", crash);
		// The crash leaves the main tutorial unfinished.
		Assert.Contains("main tutorial finished False", crash);
		// the level loads again: the saved steer lesson is passed over, its list waits for the next crash
		string again = Do("run 2", "show " + LevelPanel);
		Assert.Contains("screen GameplayLevel_00Tutorial", again);
		Assert.Contains("Start Tutorial Stage: 2 codeName: waitforglidercrash", again);
		Assert.Contains("TutorialPanel (off)", again);
		// Four seconds into the replay the boost lesson opens again.
		Assert.Contains("Hold a boost button to burn its fuel.", Do("run 4", "show " + Level + "BRightWindow"));
		AssertNoErrors();
	}
}
