/*
 * Drives the game in a host inside the test process. Each test first sets up a player by writing
 * to SaveGameController directly. It then feeds text commands (click, run, drag, press, key, show,
 * save, scene) to Do and checks the text those commands print. Menu and MenuWithBoosts put the
 * player in the main menu, Fly takes them into a country, FlyTo advances simulated time until the
 * glider passes a path position, and Number pulls a numeric value out of the printed output.
 * Panels are read only after enough run time for their animations and scene changes to finish.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Host;
using UnityEngine;
using Xunit;

// The country levels: play window, flight, boosts, pause and cheats, summary, and the achievements after a flight.
public class LevelTests : EngineTest
{
	/// <summary>
	/// Hierarchy paths for the click and show commands. Each ends in a slash so that the composed
	/// constants and the tests can append a child name directly.
	/// </summary>
	const string Play = "MainMenuCanvas/PlayWindowPanel/";
	const string Countries = Play + "CountriesWindow/CountryList/Viewport/Content/";
	const string Hud = "GameplayCanvas/";
	const string Pause = Hud + "PausePanel/";
	const string Summary = Hud + "SummaryPanel/";
	/// <summary>
	/// Fill image of the front left wing slot on the cockpit symbol. The tests read its fill as
	/// damage: fire lifts it above 0.15, and a protecting field keeps it low.
	/// </summary>
	const string Health = Hud + "HealthPanel/CockpitSymbol/Slots/FrontLeftWings0/Fill";

	/// <summary>
	/// A property rather than a stored field, so every use reads the singleton afresh and gets the
	/// controller of whichever host is currently running.
	/// </summary>
	static SaveGameController Save { get { return SaveGameController.instance; } }

	// A player in the menu who has flown the tutorial level and the countries given (set through the save, as their
	// summaries leave it: main tutorial finished, countries completed).
	void Menu(params string[] completed)
	{
		// Twenty seconds of simulated time let the host load the menu before the save is written
		// through the controller.
		StartHost();
		Do("run 20");
		Save.SetMainTutorialFinished();
		// The tutorial level always goes ahead of the given countries, so Menu() with no arguments
		// still marks 00Tutorial completed.
		foreach (string country in new[] { "00Tutorial" }.Concat(completed))
			Save.SaveCountryCompleted(country);
	}

	// The same player whose last glider, the one the menu shows when it loads, is a Volatus carrying these boosts.
	void MenuWithBoosts(params string[] boosts)
	{
		Menu();
		// Maps each slot group to a dictionary from slot index to part code. Every wing group and
		// the stabilizer group gets exactly one part, at slot 0.
		var build = new Dictionary<GliderSlotGroup, Dictionary<int, string>>();
		foreach (var (group, part) in new[] { (GliderSlotGroup.FrontLeftWings, "BW.SlipperBad"), (GliderSlotGroup.FrontRightWings, "BW.SlipperBad"),
			(GliderSlotGroup.BackLeftWings, "SW.Slipper"), (GliderSlotGroup.BackRightWings, "SW.Slipper"), (GliderSlotGroup.BackStabilizers, "S.Slipper") })
			build[group] = new Dictionary<int, string> { { 0, part } };
		// The booster group is created even for an empty call, and boost i goes into slot i.
		// MenuWithBoosts("a", "b") gives slots 0 and 1.
		build[GliderSlotGroup.Boosters] = new Dictionary<int, string>();
		for (int i = 0; i < boosts.Length; i++)
			build[GliderSlotGroup.Boosters][i] = boosts[i];
		// The cockpit is unlocked before the build is stored at glider index 7 and made the last
		// active glider. SaveGameData(true) then writes all of it.
		Save.UnlockNewCockpit("C.Volatus");
		Save.SaveGliderBuild(7, build, "C.Volatus");
		Save.OnSetLastActiveGliderIndex(7);
		Save.SaveGameData(true);
		// The menu shows the last glider only when it loads, so the host is started again after
		// the write for the Volatus to be on display.
		Restart();
		StartHost();
		Do("run 20");
	}

	// From the menu into the country; back when the glider has flown its first 0.8 s (13 m).
	string Fly(string country)
	{
		// Opens the play window, picks the country and starts from the beginning. It runs 5 s and
		// returns the output, whose scene line names the loaded scene.
		return Do("click MainMenuCanvas/BottomMenu/PlayButton", "click " + Countries + country, "click " + Play + "PlayFromStartButton", "run 5", "scene");
	}

	static Vector3 Glider()
	{
		// FindObjectOfType returns one glider controller. The tests use its z as distance along
		// the path and its y as height.
		return Object.FindObjectOfType<GliderBaseController>().transform.position;
	}

	// Flies on until the glider has passed z (metres along the path, 100 m between two nodes).
	void FlyTo(float z)
	{
		// Steps in 0.1 s increments and stops at the first step past z. The 1000-step cap limits
		// the wait to 100 s of simulated time, so a glider that never gets there ends the loop
		// instead of hanging it.
		for (int i = 0; i < 1000 && Glider().z < z; i++)
			Do("run 0.1");
	}

	static float Number(string text, string label)
	{
		// Matches the label followed by either a space and an optional quote (SpeedText "31") or
		// an equals sign (fill=0.42), and captures digits with an optional fraction.
		// InvariantCulture keeps the dot as the decimal separator. The label is spliced in as a
		// regex, so callers can pass multi-line patterns. If the label is absent, the group is
		// empty and float.Parse throws, which fails the test.
		return float.Parse(Regex.Match(text, label + "(?: \"?|=)(\\d+(?:\\.\\d+)?)").Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
	}

	[Fact]
	public void APricedChapterStartsWithItsEnergyPaidAtTheEndOfTheAnimation()
	{
		Menu();
		// Completing chapter 0 opens Chapter1, the second chapter. Resuming there costs the 2
		// energy that the price shows.
		Save.SaveChapterComplete("01Germany", 0);
		Do("click MainMenuCanvas/BottomMenu/PlayButton", "click " + Countries + "01Germany");
		Assert.Contains("PriceText \"2\"", Do("click " + Play + "Chapters/Chapter1", "show " + Play + "BuyResumingChapterPanel"));
		// Half a second after confirming, the save still holds 16/16: the charge is made at the
		// end of the animation.
		Assert.Contains("energy 16/16", Do("click " + Play + "BuyResumingChapterPanel/ConfirmButton", "run 0.5", "save"));
		string level = Do("run 5", "scene", "save", "show " + Hud + "ProgressFlightPanel/Bar/Checkpoint0", "show " + Hud + "CurrenciesPanel/EnergyText");
		Assert.Contains("scene: 01Germany", level);
		// 16 minus the price of 2 leaves 14, both in the save and in the HUD text.
		Assert.Contains("energy 14/16", level);
		Assert.Contains("EnergyText \"14/16\"", level);
		// started at the second chapter: the checkpoint before it is lit
		Assert.Contains("Detail\n", level.Replace("\r", ""));
		AssertNoErrors();
	}

	[Fact]
	public void ACountryWithNoCompletedChapterShowsAnEmptyChain()
	{
		Menu("01Germany");
		Do("click MainMenuCanvas/BottomMenu/PlayButton");
		// The optional \r lets the check pass with either line ending. GoldChain followed straight
		// by the line end, with no fill value printed, differs from Switzerland's fill=0 below.
		Assert.Matches("GoldChain\r?\n", Do("click " + Countries + "01Germany", "show " + Play + "Chapters"));
		string swiss = Do("click " + Countries + "02Switzerland", "show " + Play + "Chapters", "run 0.1", "show " + Play + "ChallengesScroll");
		Assert.Contains("GoldChain fill=0", swiss);
		// Switzerland opens because Germany is marked completed, so its lock is switched off.
		Assert.Contains("Lock (off)", swiss);
		Assert.Contains("ChallengeDesc \"Fly through Switzerland without a crash\"", swiss);
		// Chapters and challenges are rebuilt for the newly chosen country, and no Germany text
		// remains from the previous selection.
		Assert.DoesNotContain("Germany", swiss);
		AssertNoErrors();
	}

	[Fact]
	public void LockedCountriesAndChaptersShowADialogAndTooLittleEnergyOpensTheShop()
	{
		Menu();
		Save.SaveChapterComplete("01Germany", 0);
		// One energy is below the chapter price of 2, so the resume panel offers the shop instead
		// of a purchase.
		Save.SaveEnergyValue(1);
		Do("click MainMenuCanvas/BottomMenu/PlayButton");
		// Only Germany's chapter 0 is completed, not the country itself, so Switzerland is still
		// locked.
		Assert.Contains("Complete the previous country first.", Do("click " + Countries + "02Switzerland", "show DialogWindow(Clone)"));
		Do("click DialogWindow(Clone)/Panel/OkButton", "click " + Countries + "01Germany");
		// Chapter2 needs chapter 1, and only chapter 0 is done.
		Assert.Contains("Complete the previous chapter first.", Do("click " + Play + "Chapters/Chapter2", "show DialogWindow(Clone)"));
		Do("click DialogWindow(Clone)/Panel/OkButton");
		Assert.Contains("Label \"Go to shop\"", Do("click " + Play + "Chapters/Chapter1", "show " + Play + "BuyResumingChapterPanel"));
		// Confirming goes to the main menu and opens the shop without spending anything, as the
		// unchanged 1/16 shows.
		string shop = Do("click " + Play + "BuyResumingChapterPanel/ConfirmButton", "run 1", "scene", "show MainMenuCanvas/ShopWindowPanel", "save");
		Assert.Contains("scene: MainMenu", shop);
		Assert.DoesNotContain("ShopWindowPanel (off)", shop);
		Assert.Contains("energy 1/16", shop);
		AssertNoErrors();
	}

	[Fact]
	public void AFlightWithADragAndABoostEndsInTheFinishSummaryOfItsNumbers()
	{
		Menu();
		Assert.Contains("scene: 01Germany", Fly("01Germany"));
		// A 40 px rightward drag over 0.5 s steers the glider. Holding the speed boost for 2 s
		// must push the speed above 25 and drain the boost button's fill below 1. CoinsText must
		// also be above 0.
		string boosting = Do("run 1", "drag 640 360 680 360 0.5", "run 2.5", "press " + Hud + "BoostsPanel/SpeedBoost", "run 2", "show " + Hud + "ProgressFlightPanel/SpeedText",
			"release " + Hud + "BoostsPanel/SpeedBoost", "show " + Hud + "BoostsPanel/SpeedBoost", "show " + Hud + "CurrenciesPanel/CoinsText");
		Assert.True(Number(boosting, "SpeedText") > 25);
		Assert.True(Number(boosting, "fill") < 1);
		Assert.True(Number(boosting, "CoinsText") > 0);
		// Ten more seconds of flight must leave some damage on that wing (fill above 0).
		Assert.True(Number(Do("run 10", "show " + Health), "fill") > 0);

		// Another 30 s reaches the finish. The summary shows the success header, and the save
		// marks Germany completed with chapters 0 and 1.
		string summary = Do("run 30", "show " + Summary, "save");
		Assert.Contains("HeaderText \"Level complete!\"", summary);
		Assert.Contains("country 01Germany completed: chapters 0 1", summary);
		Assert.True(Number(summary, "DistanceText") > 1100);
		// The distance shown must equal the distance stored in the save output, read with the
		// save's "distance flown=" form.
		Assert.Equal(Number(summary, "DistanceText"), Number(summary, "distance flown"));
		// This label is a regex spanning the Gold reward row down to its CountText, so the
		// captured number is that row's count. It must equal the save's gold.
		Assert.Equal(Number(summary, "PartNameText \"Gold\"\\s+Count\\s+CountText"), Number(summary, "gold"));
		// The summary's score must be the one reported to the game server. Number returns a float,
		// which prints without decimals when the score is whole.
		Assert.Contains("Game server: player 5d41402abc4b2a76b9719d911017c592 \"Player\" score " + Number(summary, "ScoreText"), summary);
		AssertNoErrors();
	}

	[Fact]
	public void SteeringIntoTheRockEndsInTheCrashSummaryWhoseChapterChoiceSendsToTheShop()
	{
		Menu();
		Save.SaveChapterComplete("01Germany", 0);
		// With chapter 0 done and only 1 energy, the summary's chapter choice cannot be paid for,
		// which the shop step below relies on.
		Save.SaveEnergyValue(1);
		Fly("01Germany");
		// A 150 px drag held for 1 s steers into the rock, so the crash summary is up 13 s later.
		string crash = Do("run 1", "drag 640 360 790 360 1", "run 13", "show " + Summary, "save");
		Assert.Contains("HeaderText \"Try again!\"", crash);
		Assert.Contains("Label \"Workshop\"", crash);
		// The crash cuts the flight to between 300 and 500 m.
		Assert.InRange(Number(crash, "DistanceText"), 300, 500);
		// Only chapter 0 is recorded, and the "completed" marker is absent. The \r is stripped so
		// the \n check holds.
		Assert.Contains("country 01Germany: chapters 0\n", crash.Replace("\r", ""));
		// The level-unlock achievement is granted even though the flight ended in a crash.
		Assert.Contains("Unlocking achievement: Achie_UnlockLevel_1", crash);

		Assert.Contains("Label \"Go to shop\"", Do("click " + Summary + "Chapters/Chapter1", "show " + Summary + "BuyResumingChapterPanel"));
		string shop = Do("click " + Summary + "BuyResumingChapterPanel/ConfirmButton", "run 1", "scene", "show MainMenuCanvas/ShopWindowPanel");
		Assert.Contains("scene: MainMenu", shop);
		Assert.DoesNotContain("ShopWindowPanel (off)", shop);
		AssertNoErrors();
	}

	[Fact]
	public void KeysStartAndStopTheMagnetFireAndElectricBoostsOnTheirObjects()
	{
		// Three boosts go into booster slots 0 to 2. The extra magnetBoost in equipment is given
		// fusion level 2, which widens the field checked below.
		MenuWithBoosts("magnetBoost", "fireBoost", "electricBoost");
		Save.AddPartToEquipment("magnetBoost", 1);
		Save.GetEquipmentPart("magnetBoost").PartFusionLevel = 2;
		Fly("01Germany");
		string boosts = Do("show " + Hud + "BoostsPanel");
		// Only equipped boosts have their buttons on: the magnet's is on and the speed boost's is
		// off.
		Assert.Contains("MagnetBoost\n", boosts.Replace("\r", ""));
		Assert.Contains("SpeedBoost (off)", boosts);

		// the three coins beside the path come to the glider in the magnet's field
		FlyTo(100);
		// Each boost type answers its own key in these tests: Alpha2 magnet, Alpha3 wind, Alpha4
		// fire, Alpha5 electric, Alpha6 water.
		Do("key Alpha2 down", "run 3");
		// the fused magnet's field is 8% wider than its 12 m
		Assert.Equal(12.96f, Object.FindObjectOfType<BoostImpulseField>().GetComponent<SphereCollider>().radius, 0.001f);
		string magnet = Do("key Alpha2 up", "show " + Hud + "CurrenciesPanel/CoinsText", "show " + Hud + "BoostsPanel/MagnetBoost");
		// After the magnet has pulled in the coins, CoinsText must read exactly 13, and the magnet
		// button's fill must have drained below 1.
		Assert.Equal(13, Number(magnet, "CoinsText"));
		Assert.True(Number(magnet, "fill") < 1);

		// the fire across the path does no harm inside the fire boost's field
		FlyTo(230);
		Assert.True(Number(Do("key Alpha4 down", "run 1.8", "key Alpha4 up", "show " + Health), "fill") < 0.1);

		FlyTo(335);
		// The electric field powers the switch's lamp while Alpha5 is held, and the lamp goes off
		// again on release.
		Assert.Contains("PoweredLamp\n", Do("key Alpha5 down", "run 1", "show Environment/ElectricSwitch").Replace("\r", ""));
		Assert.Contains("PoweredLamp (off)", Do("key Alpha5 up", "show Environment/ElectricSwitch"));
		AssertNoErrors();
	}

	[Fact]
	public void TheSpeedButtonPushesAndTheWaterAndWindFieldsActOnTheirObjects()
	{
		MenuWithBoosts("speedBoost", "windBoost", "waterBoost");
		Fly("01Germany");
		// Speed after 1 s of flight is the baseline. A one-second press of the speed button must
		// add more than 5 to it.
		float cruise = Number(Do("run 1", "show " + Hud + "ProgressFlightPanel/SpeedText"), "SpeedText");
		string pushed = Do("press " + Hud + "BoostsPanel/SpeedBoost", "run 1", "show " + Hud + "ProgressFlightPanel/SpeedText", "release " + Hud + "BoostsPanel/SpeedBoost", "show " + Hud + "BoostsPanel/SpeedBoost");
		Assert.True(Number(pushed, "SpeedText") > cruise + 5);
		Assert.True(Number(pushed, "fill") < 1);

		// the fire burns the parts; the water after it is held off by the water boost's field
		FlyTo(262);
		// Passing the fire by 262 m must have burnt the wing to a fill above 0.15 before the water
		// is reached.
		float burnt = Number(Do("show " + Health), "fill");
		Assert.True(burnt > 0.15);
		Do("key Alpha6 down");
		FlyTo(285);
		// Holding the water field from 262 to 285 m must keep any added damage below 0.05.
		Assert.True(Number(Do("key Alpha6 up", "show " + Health), "fill") < burnt + 0.05);

		// the gust blows up only while the wind boost drives it
		float height = Glider().y;
		// The height taken before the gust must have risen by more than 2 m once the glider passes
		// 330 m with the wind key held.
		Do("key Alpha3 down");
		FlyTo(330);
		Do("key Alpha3 up");
		Assert.True(Glider().y > height + 2);
		AssertNoErrors();
	}

	[Fact]
	public void PauseStopsTheFlightAndOptionsRestartAndMenuWorkFromIt()
	{
		Menu();
		Fly("01Germany");
		// Two readings taken 1 s apart while paused must be the same. The number is re-formatted
		// with "000" to rebuild the displayed text, for example 47 becomes "047", and both lines
		// must match it.
		string paused = Do("run 2", "click " + Hud + "PauseButton", "show " + Hud + "ProgressFlightPanel/MetersText", "run 1", "show " + Hud + "ProgressFlightPanel/MetersText");
		Assert.Equal(2, Regex.Matches(paused, "MetersText \"" + Number(paused, "MetersText").ToString("000") + "\"").Count);

		// inverted axis: a drag upward now takes the nose down
		Do("click " + Pause + "OptionsButton", "toggle " + Hud + "OptionsPanel/InvertAxisToggle on", "click " + Hud + "OptionsPanel/CloseButton", "click " + Pause + "ResumeButton");
		float height = Glider().y;
		Do("drag 640 360 640 460 0.5", "run 0.5");
		// Within 1 s of the drag, the glider must have lost more than 3 m of height.
		Assert.True(Glider().y < height - 3);

		// Restart puts the glider back near the start, under 20 m after 0.5 s, with the pause
		// panel closed.
		string restarted = Do("click " + Hud + "PauseButton", "click " + Pause + "RestartButton", "run 0.5", "show " + Hud + "ProgressFlightPanel/MetersText", "show " + Hud + "PausePanel");
		Assert.True(Number(restarted, "MetersText") < 20);
		Assert.Contains("PausePanel (off)", restarted);

		// Going back to the menu loads the MainMenu scene, with the build button's pushed image
		// active.
		string menu = Do("click " + Hud + "PauseButton", "click " + Pause + "MenuButton", "run 3", "scene", "show MainMenuCanvas/BottomMenu");
		Assert.Contains("scene: MainMenu", menu);
		Assert.Contains("BuildPushedButtonImage\n", menu.Replace("\r", ""));
		AssertNoErrors();
	}

	[Fact]
	public void ACollectedScrapIsGoneWhenTheLevelLoadsAgain()
	{
		Menu();
		Fly("01Germany");
		// Passing 85 m collects the first scrap. The test leaves through the pause menu before
		// flying again.
		FlyTo(85);
		Do("click " + Hud + "PauseButton", "click " + Pause + "MenuButton", "run 3");
		Fly("01Germany");
		// The collected pickup stays switched off when the level is loaded again.
		Assert.Contains("GermanyScrap0 (off)", Do("run 5", "show Pickups"));
		AssertNoErrors();
	}

	[Fact]
	public void TheCheatButtonsRefillAndUnlock()
	{
		Menu();
		Fly("01Germany");
		// Each cheat writes to the save. The checks sample the currency totals, one equipment
		// part, the last glider and the last country.
		string save = Do("click " + Hud + "PauseButton", "click " + Pause + "Cheats/RefillCurrencyButton", "click " + Pause + "Cheats/RefillEquipmentButton",
			"click " + Pause + "Cheats/RefillCockpitsButton", "click " + Pause + "Cheats/UnlockLevelsButton", "save");
		Assert.Contains("gold 5000, energy 26/16, scrap 20", save);
		Assert.Contains("waterBoost x10", save);
		Assert.Contains("glider 18 C.Butterfly", save);
		Assert.Contains("country 06England completed: chapters 0 1 2", save);
		AssertNoErrors();
	}

	[Fact]
	public void TheFinishSummaryPaysTheLevelOnceAndAPricedChapterRestartsAfterTheEnergyAnimation()
	{
		Menu();
		Fly("01Germany");
		// Forty seconds of flight reach the first finish. Its rewards are listed on the summary,
		// and the save holds the same counts.
		string summary = Do("run 40", "show " + Summary + "Rewards", "save");
		// Each entry is a regex in which \s+ spans the line breaks and indents between a reward
		// name and its CountText.
		foreach (string reward in new[] { "Scrap\"\\s+Count\\s+CountText \"11", "Gold\"\\s+Count\\s+CountText \"260", "Slipper big wing\"\\s+Count\\s+CountText \"2", "Magnet boost", "Blueprint piece 1" })
			Assert.Matches(reward, summary);
		Assert.Contains("gold 260, energy 16/16, scrap 11", summary);
		Assert.Contains("magnetBoost x1", summary);
		Assert.Contains("blueprints 1", summary);

		Assert.Contains("PriceText \"2\"", Do("click " + Summary + "Chapters/Chapter1", "show " + Summary + "BuyResumingChapterPanel"));
		// The save still shows 16/16 0.5 s after confirming and drops to 14/16 after another 1.5
		// s, once the energy animation has ended. The summary is closed by then and the glider is
		// below 50 m.
		Assert.Contains("energy 16/16", Do("click " + Summary + "BuyResumingChapterPanel/ConfirmButton", "run 0.5", "save"));
		string restarted = Do("run 1.5", "save", "show " + Hud + "ProgressFlightPanel", "show " + Hud + "SummaryPanel");
		Assert.Contains("energy 14/16", restarted);
		Assert.Contains("SummaryPanel (off)", restarted);
		Assert.True(Number(restarted, "MetersText") < 50);

		// a second finish pays the distance, not the level
		string again = Do("run 30", "show " + Summary + "Rewards", "save");
		// Stripping \r lets the exact indentation of the printed tree be matched. Gold of 50 on
		// top of the earlier 260 gives the 310 checked below.
		Assert.Contains("Gold\"\n        Count\n          CountText \"50\"", again.Replace("\r", ""));
		Assert.DoesNotContain("Slipper big wing", again);
		Assert.Contains("gold 310,", again);
		AssertNoErrors();
	}

	[Fact]
	public void AGliderRewardAndTheLastBlueprintOpenTheGachaAndCreateTheGliders()
	{
		Menu("01Germany", "02Switzerland");
		// Five of the six blueprint pieces are collected beforehand, so the France flight's reward
		// must supply the last one.
		foreach (int piece in new[] { 1, 2, 4, 5, 6 })
			Save.SetBlueprintCollected("Blueprint" + piece);
		Fly("03France");
		string summary = Do("run 40", "show " + Summary + "Rewards", "show");
		Assert.Contains("PartNameText \"Volatus glider\"", summary);
		// Two gacha canvases are open at once, counted as top-level lines of the full show output.
		Assert.Equal(2, Regex.Matches(summary, "^GachaCanvas\\(Clone\\)", RegexOptions.Multiline).Count);

		// A tap and 4 s open the gacha, and each OK button closes one canvas.
		string opened = Do("tap 640 360", "run 4", "click GachaCanvas(Clone)/OkButton", "click GachaCanvas(Clone)/OkButton", "run 1", "show", "save");
		Assert.DoesNotContain("GachaCanvas", opened);
		Assert.Contains("glider 10 C.Volatus:", opened);
		// Two Volatus gliders are created, at numbers 10 and 11, and the second carries Volatus
		// big wings.
		Assert.Contains("glider 11 C.Volatus: FrontLeftWings[0]=BW.Volatus", opened);
		Assert.Contains("blueprints 6", opened);
		AssertNoErrors();
	}

	[Fact]
	public void AchievementsOfDistanceSpeedCountriesAndGoldAreReportedAfterTheFlight()
	{
		Menu("01Germany", "02Switzerland", "03France", "05Japan");
		Fly("06England");
		// The speed boost is held for 4 s to raise the top speed. The currency refill cheat, used
		// mid-flight, adds to the total gold counted for its achievement.
		Do("run 3.2", "press " + Hud + "BoostsPanel/SpeedBoost", "run 4", "release " + Hud + "BoostsPanel/SpeedBoost",
			"click " + Hud + "PauseButton", "click " + Pause + "Cheats/RefillCurrencyButton", "click " + Pause + "ResumeButton");
		// 118 s more covers at least 3000 m. That is enough for Distance_t1 but must not reach
		// Distance_t2.
		string flight = Do("run 118", "show " + Summary + "DistanceText", "show " + Summary + "MaxSpeedText");
		Assert.True(Number(flight, "DistanceText") >= 3000);
		Assert.True(Number(flight, "MaxSpeedText") >= 30);
		foreach (string achievement in new[] { "Distance_t1", "Speed_t1", "UnlockLevel_5", "TotalGold_t1" })
			Assert.Contains("Unlocking achievement: Achie_" + achievement, flight);
		Assert.DoesNotContain("Achie_Distance_t2", flight);
		// The same unlock is passed on to the social layer at 100%.
		Assert.Contains("Social: achievement ACHIEVEMENT_ID_DISTANCE_T1 at 100%", flight);
		AssertNoErrors();
	}
}
