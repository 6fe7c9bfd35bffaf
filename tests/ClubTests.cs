/*
 * Drives a running game host with text commands through Do (click a path, run, show a subtree,
 * save, scene, load, tap) and asserts on the text that comes back, covering energy refill,
 * postcard deliveries, the leaderboard, achievements, blueprints, the selfie zone and the
 * geolocation menu. Each test calls StartHost before its first command. Some tests change saved
 * state directly through SaveGameController, or move a saved moment into the past by reflection or
 * PlayerPrefs, and then let the game notice on its next run. A new session is made with Restart
 * followed by StartHost, and every test ends by checking that no errors were logged.
 */
using System;
using System.IO;
using System.Reflection;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Timers, the adventure club (postcards, leaderboard, achievements, blueprints), the selfie zone and the geolocation menu.
public class ClubTests : EngineTest
{
	const string Club = "MainMenuCanvas/AdventureClubWindowPanel";
	const string Postcard = Club + "/PostcardPanel";
	/// <summary>
	/// The path ends in a slash, so a country's object name such as 01Germany is appended directly.
	/// </summary>
	const string Countries = Club + "/Map/Viewport/Content/buttons/";

	/// <summary>
	/// The property reads the instance on each use instead of keeping it, so it always gives the
	/// controller held at that moment.
	/// </summary>
	static SaveGameController Save { get { return SaveGameController.instance; } }

	void OpenClub()
	{
		StartHost();
		Do("run 20", "click MainMenuCanvas/BottomMenu/ClubButton", "run 2");
	}

	// The saved moment the delivery started, as a clock that has moved on would see it.
	static void SetDeliveryStartedMinutesAgo(double minutes)
	{
		// gameData is private and is reached by reflection; the tests move the start back 121
		// minutes, which is past the 01:59:xx countdown a new delivery shows.
		SerializableGameData data = (SerializableGameData)typeof(SaveGameController).GetField("gameData", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Save);
		data.gachaStartedDateTime = DateTime.Now.AddMinutes(-minutes);
	}

	// A session that ends with the energy and the last-played moment given, then a new session.
	void PlayAgainAfter(long energy, double minutesAway)
	{
		StartHost();
		Do("run 20");
		Save.SetMainTutorialFinished();
		Save.SaveEnergyValue(energy);
		Save.SetLastPlayedDateTime(DateTime.Now.AddMinutes(-minutesAway));
		// The data is written before Restart, so the second session starts from this energy and
		// this last-played moment.
		Save.SaveGameData(true);
		Restart();
		StartHost();
		Do("run 20");
	}

	static Image ImageAt(string path)
	{
		return HostGame.Find(path).GetComponent<Image>();
	}

	[Fact]
	public void EnergyRefillsForTheTimeTheGameWasClosed()
	{
		// The asserted numbers fit one point every five minutes: 12 minutes away give 2 points (10
		// to 12), and the 2 minutes left over leave 3:00 to the next point and a 2 / 5 = 0.4 fill.
		PlayAgainAfter(10, 12);
		string top = Do("show MainMenuCanvas/TopBar");
		Assert.Contains("EnergyText \"12/16\"", top);
		// A few seconds pass between saving and showing, so the countdown may read anywhere from
		// 2:50 to 3:00.
		Assert.Matches("TimeText \"(2:5\\d|3:00)\"", top);
		Assert.Contains("ProgressImage fill=0.4", top);
		// The refill is also written to the save, not only shown.
		Assert.Contains("energy 12/16", Do("save"));
		AssertNoErrors();
	}

	[Fact]
	public void EnergyStopsAtItsMaximum()
	{
		// An hour away would add far more than the 2 points missing from 14, so energy stops at 16
		// and the next-point progress is hidden.
		PlayAgainAfter(14, 60);
		string top = Do("show MainMenuCanvas/TopBar");
		Assert.Contains("EnergyText \"16/16\"", top);
		Assert.Contains("NextEnergyProgress (off)", top);

		// a point due while the game runs (the app regains focus) is added and the countdown restarts
		Save.SaveEnergyValue(15);
		Save.SetLastPlayedDateTime(DateTime.Now.AddMinutes(-6));
		// Regaining focus makes the game count the 6 minutes since the last-played moment, one
		// point, taking 15 to the maximum of 16.
		Engine.SetApplicationFocus(true);
		Assert.Contains("energy 16/16", Do("run 1", "save"));
		AssertNoErrors();
	}

	[Fact]
	public void TheClubDeliversAPostcardsRewards()
	{
		OpenClub();
		// Germany's postcard offers 100 of a small wing part and a button to start the delivery.
		string card = Do("click " + Countries + "01Germany", "run 1", "show " + Postcard);
		Assert.Contains("PartNameText \"Volatus small wing\"", card);
		Assert.Contains("CountText \"100\"", card);
		Assert.Contains("StartGachaButton", card);

		// Once started, the timer counts down from two hours, collecting is disabled and the
		// delivery's country is saved.
		string running = Do("click " + Postcard + "/StartGachaButton", "run 1", "show " + Postcard, "save");
		Assert.Matches("TimeText \"01:59:\\d\\d\"", running);
		Assert.Contains("CollectButton [disabled]", running);
		Assert.Contains("gacha delivery 01Germany", running);

		Do("click " + Postcard + "/CloseButton");
		SetDeliveryStartedMinutesAgo(121);
		// With the start moved past two hours, a single run shows the arrival dialog even though
		// the postcard panel was closed.
		Assert.Contains("rewards have arrived", Do("run 1", "show DialogWindow(Clone)"));
		// Pressing OK closes the dialog and reopens the postcard in its ready state with
		// collecting enabled.
		string ready = Do("click DialogWindow(Clone)/Panel/OkButton", "run 2", "show " + Postcard);
		Assert.Contains("TitleText \"Ready!\"", ready);
		Assert.DoesNotContain("CollectButton [disabled]", ready);
		Assert.Null(HostGame.Find("DialogWindow(Clone)"));

		// The first reward is one of three kinds, so the saved amount checked depends on which one
		// came up; the trailing comma makes "gold 100," fail on a larger figure such as 1000.
		string gacha = Do("click " + Postcard + "/CollectButton", "run 1", "show GachaCanvas(Clone)/Reward1");
		string saved = Do("save");
		Assert.Contains("gacha delivery none", saved);
		if (gacha.Contains("\"Gold\"")) Assert.Contains("gold 100,", saved);
		else if (gacha.Contains("\"Scrap\"")) Assert.Contains("scrap 5,", saved);
		else Assert.Contains("SW.Volatus x1", saved);
		// The tap and the run come before the gacha's OK button is pressed, which then closes the
		// gacha canvas.
		Do("tap 640 360", "run 5", "click GachaCanvas(Clone)/OkButton", "run 1");
		Assert.Null(HostGame.Find("GachaCanvas(Clone)"));
		AssertNoErrors();
	}

	[Fact]
	public void ADeliveryThatEndsAfterAFlightRemindsInTheMenu()
	{
		StartHost();
		Do("run 20");
		Save.SetMainTutorialFinished();
		// Completing the tutorial country is stored before Germany is chosen from the play list,
		// following the rule the map test checks of a country opening after the one before it.
		Save.SaveCountryCompleted("00Tutorial");
		Do("click MainMenuCanvas/BottomMenu/ClubButton", "click " + Countries + "01Germany", "click " + Postcard + "/StartGachaButton", "click " + Postcard + "/CloseButton");
		// The delivery runs during a flight that is started, paused and left for the menu before
		// it is due.
		Do("click MainMenuCanvas/BottomMenu/PlayButton", "click MainMenuCanvas/PlayWindowPanel/CountriesWindow/CountryList/Viewport/Content/01Germany",
			"click MainMenuCanvas/PlayWindowPanel/PlayFromStartButton", "run 5", "click GameplayCanvas/PauseButton", "click GameplayCanvas/PausePanel/MenuButton", "run 3");
		SetDeliveryStartedMinutesAgo(121);
		// Ending the delivery while the menu is shown brings up the arrival dialog there.
		Assert.Contains("rewards have arrived", Do("run 1", "scene", "show DialogWindow(Clone)"));
		AssertNoErrors();
	}

	[Fact]
	public void TheMapOpensACountryAfterTheOneBeforeAndOneDeliveryRunsAtATime()
	{
		StartHost();
		Do("run 20");
		// With Germany complete, Switzerland is open and France, two countries on, is still
		// switched off.
		Save.SaveCountryCompleted("01Germany");
		string map = Do("click MainMenuCanvas/BottomMenu/ClubButton", "run 1", "show " + Countries);
		Assert.Contains("02Switzerland", map);
		Assert.DoesNotContain("02Switzerland (off)", map);
		Assert.Contains("03France (off)", map);

		Do("click " + Countries + "01Germany", "click " + Postcard + "/StartGachaButton", "run 1");
		// While Germany's delivery runs, Switzerland's postcard only says when Germany's arrives,
		// with no timer and no start button, and the save still names Germany.
		string other = Do("click " + Countries + "02Switzerland", "run 1", "show " + Postcard);
		Assert.Contains("GachaInfoText \"Your postcard rewards from Germany are on their way.", other);
		Assert.Contains("Arrives in 01:59:", other);
		Assert.Contains("TimeText (off)", other);
		Assert.Contains("StartGachaButton (off)", other);
		Assert.Contains("gacha delivery 01Germany", Do("save"));
		AssertNoErrors();
	}

	[Fact]
	public void TheLeaderboardListsTheUploadedProfiles()
	{
		StartHost();
		Do("run 20");
		// The uploaded profile has 500 points and null as its last argument; the player's own row
		// keeps the default name Player with 0.
		DataRemote.Instance().UploadUser("other-player", "Ann", 500, null);
		string board = Club + "/LeaderboardPanel";
		string list = Do("click MainMenuCanvas/BottomMenu/ClubButton", "click " + Club + "/LeaderboardsButton", "run 1", "show " + board);
		Assert.Matches("tfPosition \"1.\"\\s+tfName \"Ann\"\\s+tfScore \"500\"", list);
		// Ann ranks first; the player's row is second and is the one marked with userSelector, and
		// the \s after it makes the match a whole word.
		Assert.Matches("tfPosition \"2.\"\\s+tfName \"Player\"\\s+tfScore \"0\"\\s+bg\\s+userSelector\\s", list);
		Assert.Contains("InfoText (off)", list);
		Transform ranking = HostGame.Find(board + "/Ranking/Viewport/Content").transform;
		// Ann's row hides its avatar, while the player's row shows a 128-pixel-wide avatar
		// texture.
		Assert.False(ranking.GetChild(0).Find("Avatar").gameObject.activeSelf);
		Assert.Equal(128, ranking.GetChild(1).Find("Avatar").GetComponent<Image>().sprite.texture.width);
		AssertNoErrors();
	}

	[Fact]
	public void ALeaderboardThatCannotBeDownloadedShowsTheError()
	{
		StartHost();
		Do("run 20");
		// Removing game_server.json from the data folder makes the ranking download fail.
		File.Delete(Path.Combine(dataPath, "game_server.json"));
		string open = Do("click MainMenuCanvas/BottomMenu/ClubButton", "click " + Club + "/LeaderboardsButton", "run 1", "show DialogWindow(Clone)");
		// The failure shows a dialog with its close button hidden, and no rank rows are created.
		Assert.Contains("InfoText \"The ranking could not be loaded.", open);
		Assert.Contains("CloseButton (off)", open);
		Assert.DoesNotContain("RankItem", Do("show " + Club + "/LeaderboardPanel"));
		AssertNoErrors();
	}

	[Fact]
	public void AchievementsUnlockOnceAndOpenTheirScreen()
	{
		OpenClub();
		Assert.Contains("Social: achievements screen", Do("click " + Club + "/AchievementsButton"));
		// The first unlock reports the achievement at 100% and adds 1000 to the score.
		Assert.Contains("ACHIEVEMENT_ID_GAME_LAUNCH at 100%", Do("click " + Club + "/GetAchievementButton"));
		Assert.Contains("score 1000", Do("save"));
		// A second press adds nothing, so the score stays at 1000.
		Do("click " + Club + "/GetAchievementButton");
		Assert.Contains("score 1000", Do("save"));
		Assert.Contains("ACHIEVEMENT_ID_GAME_LAUNCH 100%", Do("click " + Club + "/AchievementsButton"));
		// the service remembers it after a restart
		Save.SetMainTutorialFinished();
		// The data is saved before Restart; after it the service still knows the achievement, so
		// pressing again leaves the score at 1000 instead of 2000.
		Save.SaveGameData(true);
		Restart();
		OpenClub();
		Assert.Contains("score 1000", Do("click " + Club + "/GetAchievementButton", "save"));
		AssertNoErrors();
	}

	[Fact]
	public void TheBlueprintsPanelLightsTheCollectedPieces()
	{
		StartHost();
		Do("run 20");
		// Two of six pieces are collected, so the counter reads 2/6, those two images are white,
		// an uncollected one is gray and the complete text is hidden.
		Save.SetBlueprintCollected("Blueprint2");
		Save.SetBlueprintCollected("Blueprint5");
		string blueprints = Club + "/BlueprintsPanel";
		string panel = Do("click MainMenuCanvas/BottomMenu/ClubButton", "click " + Club + "/BlueprintsButton", "run 1", "show " + blueprints);
		Assert.Contains("CounterText \"2/6\"", panel);
		Assert.Contains("CompleteText (off)", panel);
		Assert.Equal(Color.white, ImageAt(blueprints + "/Blueprint2").color);
		Assert.Equal(Color.white, ImageAt(blueprints + "/Blueprint5").color);
		Assert.Equal(Color.gray, ImageAt(blueprints + "/Blueprint1").color);
		AssertNoErrors();
	}

	[Fact]
	public void AllBlueprintPiecesShowTheBlueprintComplete()
	{
		StartHost();
		Do("run 20");
		// Collecting pieces 1 to 6 fills the counter and shows the complete text.
		for (int i = 1; i <= 6; i++) Save.SetBlueprintCollected("Blueprint" + i);
		string panel = Do("click MainMenuCanvas/BottomMenu/ClubButton", "click " + Club + "/BlueprintsButton", "run 1", "show " + Club + "/BlueprintsPanel");
		Assert.Contains("CounterText \"6/6\"", panel);
		Assert.DoesNotContain("CompleteText (off)", panel);
		AssertNoErrors();
	}

	void EnterSelfieZone()
	{
		OpenClub();
		// The selfie zone is reached through the club's geolocation button followed by loading its
		// scene.
		Do("click " + Club + "/GeolocationButton", "run 1", "load SelfieZone", "run 3");
	}

	[Fact]
	public void TheSelfieZoneTakesSharesAndRewardsAPhoto()
	{
		EnterSelfieZone();
		ExampleSelfieZone zone = UnityEngine.Object.FindObjectOfType<ExampleSelfieZone>();
		// Entering the zone stores the glider's alpha texture as base64, shows the glider image
		// and starts the camera.
		Assert.NotEmpty(Save.GetDataProfile().DataGliderAlphaTexture.GliderAlphaTextureBase64);
		Assert.NotNull(ImageAt("SelfieCanvas/GliderImage").sprite);
		Assert.True(zone.webCameraTexture.isPlaying);

		Do("click SelfieCanvas/TakePhotoButton", "run 1");
		byte[] png = File.ReadAllBytes(Path.Combine(dataPath, "SkyExplorers_Selfie.png"));
		// The first four bytes of the written file are the PNG signature.
		Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png[..4]);
		Assert.Equal(1280, ImageAt("SelfieCanvas/PhotoFrame/Photo").sprite.texture.width);
		// Taking the photo stops the camera.
		Assert.False(zone.webCameraTexture.isPlaying);

		// The share service answers by logging the share and then closing, and the first share
		// rewards 50 gold.
		Assert.Contains("Share on Facebook", Do("click SelfieCanvas/ShareFacebookButton", "run 1"));
		Assert.Contains("CountText \"50\"", Do("show GachaCanvas(Clone)/Reward1"));
		Assert.Contains("gold 50,", Do("save"));
		// The back button leads to the Geolocation scene, and MainMenu can still be loaded from
		// there.
		Do("click GachaCanvas(Clone)/OkButton", "click SelfieCanvas/BackButton", "run 1");
		Assert.Contains("scene: Geolocation", Do("scene"));
		Assert.Contains("scene: MainMenu", Do("load MainMenu", "run 3", "scene"));
		AssertNoErrors();
	}

	[Fact]
	public void TheSelfieRewardWaitsThirtyMinutes()
	{
		EnterSelfieZone();
		Do("click SelfieCanvas/TakePhotoButton", "run 1", "click SelfieCanvas/ShareFacebookButton", "run 1", "click GachaCanvas(Clone)/OkButton");
		// A second share within 30 minutes shows a wait dialog and no gacha, so gold stays at 50.
		Assert.Contains("Share again in 30 minutes", Do("click SelfieCanvas/ShareWhatsAppButton", "run 1", "show DialogWindow(Clone)"));
		Assert.Null(HostGame.Find("GachaCanvas(Clone)"));
		Assert.Contains("gold 50,", Do("click DialogWindow(Clone)/Panel/OkButton", "save"));

		// Moving the last reward 31 minutes back lets the next share reward again, taking gold to
		// 100.
		PlayerPrefs.SetString("ProjectV.LastSelfieRewardHour", DateTime.Now.AddMinutes(-31).ToString());
		Do("click SelfieCanvas/ShareTwitterButton", "run 1");
		Assert.NotNull(HostGame.Find("GachaCanvas(Clone)"));
		Assert.Contains("gold 100,", Do("save"));
		AssertNoErrors();
	}

	[Fact]
	public void TheGeolocationMenuPullsTheAcquiredPartsAndOpensItsScenes()
	{
		OpenClub();
		// Parts are added to both acquired lists before the geolocation menu opens.
		Save.GetDataProfile().PartsGPS.acquiredParts.Add("BW.Volatus");
		Save.GetDataProfile().PartsQRCode.acquiredParts.Add("S.Falcon");
		// Opening the menu logs each pulled part by code name and empties the GPS list.
		string menu = Do("click " + Club + "/GeolocationButton", "run 1", "scene");
		Assert.Contains("scene: Geolocation", menu);
		Assert.Contains("gps codeNameBW.Volatus", menu);
		Assert.Contains("qr codeNameS.Falcon", menu);
		Assert.Empty(Save.GetDataProfile().PartsGPS.acquiredParts);

		// Pressing the geolocation button again pulls nothing new, since the GPS list is already
		// empty, and logs that MainMenu was enabled.
		string again = Do("click GeolocationCanvas/GeolocationButton", "run 1");
		Assert.Contains("MainMenu was enabled", again);
		Assert.DoesNotContain("codeName", again);
		Assert.Contains("scene: QRCodeReader", Do("click GeolocationCanvas/QRCodeButton", "run 1", "scene"));
		AssertNoErrors();
	}
}
