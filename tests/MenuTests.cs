/*
 * Tests the workshop menu by driving the host with text commands through Do. Each test reads both
 * the printed UI tree and engine objects directly. Menu writes gold, scrap and the tutorial flag
 * to the save once the menu has loaded. A later StartHost in a test reloads the game, and the
 * checks after it show what the save kept. Static helpers read the selection dots, the durability
 * chart, a trolley cockpit and the camera state straight from components, for facts the text
 * output does not carry.
 */
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The workshop menu: glider select, build, part unlock, characters, options and the rate dialog.
public class MenuTests : EngineTest
{
	/// <summary>
	/// Hierarchy paths that the commands join with child names. Dialog points into the panel of the
	/// spawned dialog clone.
	/// </summary>
	const string Select = "MainMenuCanvas/GliderSelectPanel/";
	const string Bottom = "MainMenuCanvas/BottomMenu/";
	const string Categories = "MainMenuCanvas/PartsToolbox/CategoriesPanel/";
	const string Parts = "MainMenuCanvas/PartsToolbox/PartsPanel/";
	const string Options = "MainMenuCanvas/OptionsPanel/";
	const string Dialog = "DialogWindow(Clone)/Panel/";
	// the centre glider's front left wing slot on the build floor
	const string TapFrontLeftWing = "tap 363 222";

	// A player past the main tutorial (only then does progress survive a restart) in the menu.
	void Menu(long gold = 0, long scrap = 0)
	{
		// The values are written after the 20 s load, then 0.1 s more runs before the test's first
		// command.
		StartHost();
		Do("run 20");
		SaveGameController.instance.SaveGoldValue(gold);
		SaveGameController.instance.SaveScrapValue(scrap);
		SaveGameController.instance.SetMainTutorialFinished();
		Do("run 0.1");
	}

	static T Get<T>(string path) where T : Component
	{
		return HostGame.Find(path).GetComponent<T>();
	}

	static string Dot(int index)
	{
		// Sprite name of the selection dot at the given index. The tests read DotEnabled as the
		// centred glider, DotDisabled as an unlocked glider and DotLocked as a locked one.
		return HostGame.Find(Select + "SelectionDots").transform.GetChild(index).GetComponent<Image>().sprite.name;
	}

	static float Durability()
	{
		// Fill of the third stat's current bar. The build test uses it as durability: it rises
		// with the better wing and falls when the wing is removed.
		return Get<Image>("MainMenuCanvas/GliderStatsPanel/StatsList/Stat2/Chart/Current").fillAmount;
	}

	static Transform Cockpit(int glider)
	{
		// Cockpit of the glider with that number on the menu trolleys. Mounted parts and the pilot
		// sit as children below it.
		return Object.FindObjectOfType<MenuTrolleysController>().GetGliderCockpit(glider).transform;
	}

	static CameraMenuStates CameraState()
	{
		return Camera.main.GetComponent<MainMenuCamera>().GetCurrentState();
	}

	[Fact]
	public void GliderSelectTurnsToALockedCockpitAndUnlocksItWithGold()
	{
		Menu(gold: 600);
		// NextButton turns from glider 0 to glider 1, the Eagle, which is locked at 500 gold.
		string eagle = Do("click " + Select + "NextButton", "run 1.5", "show " + Select + "LockedSlot");
		Assert.Contains("PriceText \"500 gold\"", eagle);
		// Dots for gliders 0 to 2 show the unlocked glider, the centred Eagle and a locked glider.
		// The stats panel is hidden (alpha 0) while a locked glider is centred.
		Assert.Equal(new[] { "DotDisabled", "DotEnabled", "DotLocked" }, new[] { Dot(0), Dot(1), Dot(2) });
		Assert.Equal(0, Get<CanvasGroup>("MainMenuCanvas/GliderStatsPanel").alpha);
		Assert.Contains("Do you want to unlock Eagle for 500 gold?", Do("click " + Select + "LockedSlot", "show DialogWindow(Clone)"));
		string unlocked = Do("click " + Dialog + "PositiveButton", "run 1", "show " + Select, "save");
		Assert.Contains("LockedSlot (off)", unlocked);
		// 600 minus 500 leaves 100 gold. The newly unlocked glider becomes the last active one.
		Assert.Contains("gold 100,", unlocked);
		Assert.Contains("last glider 1,", unlocked);
		Assert.Contains("glider 1 C.Eagle:", unlocked);

		// After the reload, the menu opens centred on glider 1 with its dot enabled.
		StartHost();
		string again = Do("run 20", "save", "show MainMenuCanvas/TopBar");
		Assert.Contains("glider 1 C.Eagle:", again);
		Assert.Contains("CoinsText \"100\"", again);
		Assert.Equal(1, Object.FindObjectOfType<MenuTrolleysController>().GetCurrentCenterGliderNumber());
		Assert.Equal("DotEnabled", Dot(1));
		AssertNoErrors();
	}

	[Fact]
	public void SwipingTheTopFloorSwitchesGlidersAndKeepsTheLastUnlockedOne()
	{
		Menu();
		SaveGameController.instance.UnlockNewCockpit("C.Eagle");
		// A left-to-right swipe from glider 0 wraps to the last glider, number 9, priced at 4000
		// gold. The saved last glider stays 1, because a locked glider is not stored.
		Assert.Contains("PriceText \"4000 gold\"", Do("drag 300 500 900 500 0.5", "run 1.5", "show " + Select + "LockedSlot"));
		Assert.Equal(9, Object.FindObjectOfType<MenuTrolleysController>().GetCurrentCenterGliderNumber());
		Assert.Contains("last glider 1,", Do("save"));
		// Swiping back shows glider 0, which is unlocked, is saved as the last glider and has its
		// stats visible. One more swipe reaches the Eagle and saves 1.
		string slipper = Do("drag 900 500 300 500 0.5", "run 1.5", "show " + Select, "save");
		Assert.Contains("LockedSlot (off)", slipper);
		Assert.Contains("last glider 0,", slipper);
		Assert.Equal(1, Get<CanvasGroup>("MainMenuCanvas/GliderStatsPanel").alpha);
		Assert.Contains("last glider 1,", Do("drag 900 500 300 500 0.5", "run 1.5", "save"));
		AssertNoErrors();
	}

	[Fact]
	public void ALockedCockpitIsBoughtWithScrapOrRefusedWithoutFunds()
	{
		// 499 gold is one short of the Eagle's 500, so the purchase is refused and the shop opens.
		// 60 scrap pays exactly for the Dragonfly at glider 3.
		Menu(gold: 499, scrap: 60);
		Do("click " + Select + "NextButton", "run 1.5", "click " + Select + "LockedSlot", "click " + Dialog + "PositiveButton", "run 0.5");
		string refused = Do("show DialogWindow(Clone)", "show MainMenuCanvas", "save");
		Assert.Contains("You do not have enough funds.", refused);
		Assert.Contains("ShopWindowPanel\n", refused.Replace("\r", ""));
		Assert.Contains("gold 499,", refused);
		Assert.Contains("glider 1 C.Eagle (locked):", refused);

		// Closing the dialog and stepping twice more moves from the Eagle to glider 3.
		Do("click " + Dialog + "OkButton", "click " + Select + "NextButton", "run 1.5", "click " + Select + "NextButton", "run 1.5");
		Assert.Contains("PriceText \"60 scrap\"", Do("show " + Select + "LockedSlot"));
		string bought = Do("click " + Select + "LockedSlot", "click " + Dialog + "PositiveButton", "run 1", "save", "show MainMenuCanvas/TopBar");
		Assert.Contains("scrap 0,", bought);
		Assert.Contains("glider 3 C.Dragonfly:", bought);
		Assert.Contains("ScrapsText \"0\"", bought);
		AssertNoErrors();
	}

	[Fact]
	public void VolatusAndFalconCockpitsAreNotForSale()
	{
		Menu(gold: 20000);
		// the covers of the locked gliders away from the three platforms are put away
		Assert.DoesNotMatch("(?m)^  EmptySlotCloth\\(Clone\\)\r?$", Do("show Trolleys"));
		// The second step back from glider 0 reaches the Falcon, whose price is hidden. The next
		// step back reaches the Volatus.
		string falcon = Do("click " + Select + "PreviousButton", "run 1.5", "click " + Select + "PreviousButton", "run 1.5", "show " + Select + "LockedSlot");
		Assert.Contains("UnlockPrice (off)", falcon);
		Assert.Contains("only be unlocked with a QR code", Do("click " + Select + "LockedSlot", "show DialogWindow(Clone)"));
		Do("click " + Dialog + "OkButton", "click " + Select + "PreviousButton", "run 1.5");
		Assert.Contains("reward for collecting all the blueprint pieces", Do("click " + Select + "LockedSlot", "show DialogWindow(Clone)"));
		// Neither dialog changes the save, and the Volatus stays locked.
		Assert.Contains("glider 7 C.Volatus (locked):", Do("click " + Dialog + "OkButton", "save"));
		AssertNoErrors();
	}

	[Fact]
	public void BuildMountsAPartFromTheToolboxAndRemovesIt()
	{
		Menu();
		// One spare BW.Slipper goes into equipment, while the centre glider wears BW.SlipperBad in
		// its front left slot.
		SaveGameController.instance.AddPartToEquipment("BW.Slipper", 1);
		Do("click " + Bottom + "BuildButton", "run 2");
		Assert.Equal(CameraMenuStates.BuildFloorIdle, CameraState());
		// Tapping the slot on the build floor selects it, so the remove button shows with nothing
		// switched off.
		Assert.DoesNotContain("(off)", Do(TapFrontLeftWing, "run 0.5", "show " + Bottom + "RemoveSelectedPartButton"));
		float before = Durability();

		// Mounting swaps the parts. The Slipper leaves equipment (x0) and the replaced SlipperBad
		// goes back in (x1), which its toolbox count shows.
		string mounted = Do("click " + Parts + "ScrollBig_Wings/Viewport/Content/BW.Slipper", "run 1", "save", "show " + Parts + "ScrollBig_Wings/Viewport/Content/BW.SlipperBad/Count");
		Assert.Contains("FrontLeftWings[0]=BW.Slipper ", mounted);
		Assert.Contains("BW.Slipper x0, BW.SlipperBad x1", mounted);
		Assert.Contains("CountText \"1\"", mounted);
		Assert.True(Durability() > before);
		Assert.NotNull(Cockpit(0).Find("FrontLeftWings0/BW.Slipper"));

		// Removing the part empties the slot and returns the Slipper to equipment. Durability
		// drops below the starting value, which was measured with the SlipperBad fitted.
		string removed = Do("click " + Bottom + "RemoveSelectedPartButton", "run 1", "save");
		Assert.DoesNotContain("FrontLeftWings[0]", removed);
		Assert.Contains("BW.Slipper x1, BW.SlipperBad x1", removed);
		Assert.True(Durability() < before);
		Do("click " + Bottom + "SelectButton", "run 2");
		Assert.Equal(CameraMenuStates.SelectFloorIdle, CameraState());

		// The reload keeps both wings in equipment and the glider without a front left wing.
		StartHost();
		string again = Do("run 20", "save");
		Assert.Contains("BW.Slipper x1, BW.SlipperBad x1", again);
		Assert.Contains("glider 0 C.Slipper: FrontRightWings[0]=BW.SlipperBad", again);
		AssertNoErrors();
	}

	[Fact]
	public void APartGoesOnlyIntoASelectedSlotInBuildMode()
	{
		Menu();
		SaveGameController.instance.AddPartToEquipment("BW.Slipper", 1);
		string part = "click " + Parts + "ScrollBig_Wings/Viewport/Content/BW.Slipper";
		// Outside build mode, a click on a part mounts nothing and the spare stays at x1.
		Assert.Contains("BW.Slipper x1,", Do(part, "run 0.5", "save"));
		// In build mode with no slot tapped, the click still mounts nothing, and the original wing
		// stays in place.
		Assert.Contains("BW.Slipper x1,", Do("click " + Bottom + "BuildButton", "run 2", part, "run 0.5", "save"));
		Assert.Contains("FrontLeftWings[0]=BW.SlipperBad", Do("save"));
		AssertNoErrors();
	}

	[Fact]
	public void BuildIsRefusedForALockedGlider()
	{
		Menu();
		// The Eagle is still locked, so Build opens a dialog and the camera stays on the select
		// floor.
		string refused = Do("click " + Select + "NextButton", "run 1.5", "click " + Bottom + "BuildButton", "run 2", "show DialogWindow(Clone)");
		Assert.Contains("Please select an unlocked glider first.", refused);
		Assert.Equal(CameraMenuStates.SelectFloorIdle, CameraState());
		AssertNoErrors();
	}

	[Fact]
	public void CategoriesSwitchTheToolboxLists()
	{
		Menu();
		// One step forward from the starting category reaches small wings and hides the big wings
		// list. Two steps back from there reach boosts, where the enabled-boosts row is shown.
		string small = Do("click " + Categories + "NextCategoryButton", "run 0.5", "show " + Categories + "CategoryText", "show " + Parts + "ScrollSmall_Wings");
		Assert.Contains("\"Small wings\"", small);
		Assert.Contains("SW.Volatus", small);
		Assert.Contains("ScrollBig_Wings (off)", Do("show " + Parts));
		string boosts = Do("click " + Categories + "PrevCategoryButton", "click " + Categories + "PrevCategoryButton", "run 0.5", "show " + Parts + "ScrollBoosts");
		Assert.Contains("magnetBoost", boosts);
		Assert.DoesNotContain("(off)", Do("show " + Categories + "EnabledBoosts"));
		AssertNoErrors();
	}

	[Fact]
	public void ANewPartIsUnlockedForItsPrice()
	{
		Menu(gold: 150);
		// SW.Slipper costs 100 gold. With 150, the unlock leaves 50 and puts one wing in
		// equipment, and both facts survive the reload below.
		string ask = Do("click " + Categories + "NextCategoryButton", "click " + Parts + "ScrollSmall_Wings/Viewport/Content/SW.Slipper", "run 0.5", "show MainMenuCanvas/BuyPartInfoPanel");
		Assert.Contains("Do you want to unlock Slipper small wing for 100 gold?", ask);
		Assert.Contains("StatLabelTf \"Aerodynamics\"", ask);
		string unlocked = Do("click MainMenuCanvas/BuyPartInfoPanel/YesButton", "run 0.5", "show DialogWindow(Clone)", "show " + Parts + "ScrollSmall_Wings/Viewport/Content/SW.Slipper/Count", "save");
		Assert.Contains("Slipper small wing is unlocked!", unlocked);
		Assert.Contains("CountText \"1\"", unlocked);
		Assert.Contains("gold 50,", unlocked);
		Assert.Contains("SW.Slipper x1", unlocked);

		StartHost();
		string again = Do("run 20", "save");
		Assert.Contains("gold 50,", again);
		Assert.Contains("SW.Slipper x1", again);
		AssertNoErrors();
	}

	[Fact]
	public void APartUnlockIsPaidInScrapOrRefused()
	{
		Menu(gold: 99, scrap: 30);
		// One step back reaches boosts. With 99 gold, the magnet boost is paid with the 30 scrap,
		// which leaves none.
		Do("click " + Categories + "PrevCategoryButton", "click " + Parts + "ScrollBoosts/Viewport/Content/magnetBoost", "click MainMenuCanvas/BuyPartInfoPanel/YesButton", "run 0.5");
		Assert.Contains("scrap 0,", Do("save"));
		Assert.Contains("magnetBoost x1", Do("save"));

		// Two steps forward from boosts reach small wings. With 99 gold and no scrap, the 100-gold
		// wing is refused and nothing is added.
		Do("click " + Dialog + "OkButton", "click " + Categories + "NextCategoryButton", "click " + Categories + "NextCategoryButton");
		string refused = Do("click " + Parts + "ScrollSmall_Wings/Viewport/Content/SW.Slipper", "click MainMenuCanvas/BuyPartInfoPanel/YesButton", "run 0.5", "show DialogWindow(Clone)", "show MainMenuCanvas", "save");
		Assert.Contains("You do not have enough funds.", refused);
		Assert.Contains("ShopWindowPanel\n", refused.Replace("\r", ""));
		Assert.Contains("gold 99,", refused);
		Assert.DoesNotContain("SW.Slipper x", refused);
		AssertNoErrors();
	}

	[Fact]
	public void APartWithNoneLeftOpensTheShopOnIt()
	{
		Menu();
		// With none of the part owned, a click opens the shop instead of the unlock panel. It also
		// stores the part's code under the selected-part PlayerPrefs key.
		string shop = Do("click " + Parts + "ScrollBig_Wings/Viewport/Content/BW.Slipper", "run 0.5", "show MainMenuCanvas");
		Assert.Contains("ShopWindowPanel\n", shop.Replace("\r", ""));
		Assert.Contains("BuyPartInfoPanel (off)", shop);
		Assert.Equal("BW.Slipper", PlayerPrefs.GetString("ProjectV.CurrentSelectedPartCodeName"));
		AssertNoErrors();
	}

	[Fact]
	public void VolatusAndFalconPartsShowTheirOwnDialogs()
	{
		Menu(gold: 10000);
		// The Volatus and Falcon wings each open a dialog of their own. Even with 10000 gold,
		// neither opens the buy panel or spends anything.
		Assert.Contains("comes with the Volatus glider", Do("click " + Parts + "ScrollBig_Wings/Viewport/Content/BW.Volatus", "show DialogWindow(Clone)"));
		Assert.Contains("only be unlocked with a QR code", Do("click " + Dialog + "OkButton", "click " + Parts + "ScrollBig_Wings/Viewport/Content/BW.Falcon", "show DialogWindow(Clone)"));
		string after = Do("show MainMenuCanvas/BuyPartInfoPanel", "save");
		Assert.Contains("BuyPartInfoPanel (off)", after);
		Assert.Contains("gold 10000,", after);
		AssertNoErrors();
	}

	[Fact]
	public void ACharacterChoiceIsSavedAndSitsInTheGlider()
	{
		Menu();
		string chosen = Do("click " + Bottom + "CharacterButton", "click MainMenuCanvas/CharacterSelectorPanel/LawrenceButton", "run 0.5",
			"show " + Bottom + "CharacterButton", "show MainMenuCanvas/CharacterSelectorPanel", "save");
		// Lawrence replaces Emily on the character button, the selector closes and the save
		// records the choice.
		Assert.Contains("CharacterLawrence\n", chosen.Replace("\r", ""));
		Assert.Contains("CharacterEmily (off)", chosen);
		Assert.Contains("CharacterSelectorPanel (off)", chosen);
		Assert.Contains("character Lawrence,", chosen);
		Transform pilot = Cockpit(0).GetComponent<GliderCockpit>().pilotPivotPoint;
		// Assert.Single fails unless the pilot pivot has exactly one child, the spawned Lawrence.
		Assert.Equal("Lawrence(Clone)", Assert.Single(pilot.Cast<Transform>()).name);

		// the choice is written with the next save, e.g. on leaving the build floor
		Do("click " + Bottom + "BuildButton", "run 2", "click " + Bottom + "SelectButton", "run 2");
		// After the reload, the saved choice still shows on the button and sits in glider 0's
		// cockpit.
		StartHost();
		string again = Do("run 20", "save", "show " + Bottom + "CharacterButton");
		Assert.Contains("character Lawrence,", again);
		Assert.Contains("CharacterEmily (off)", again);
		Assert.NotNull(Cockpit(0).GetComponent<GliderCockpit>().pilotPivotPoint.Find("Lawrence(Clone)"));
		AssertNoErrors();
	}

	[Fact]
	public void OptionsSetTheVolumesAndTheGliderControls()
	{
		StartHost();
		// The sliders and toggles are all set in one pass.
		Do("run 20", "click " + Bottom + "OptionsButton", "slider " + Options + "MusicSlider 0.3", "slider " + Options + "SfxSlider 0.4",
			"slider " + Options + "SensitivitySlider 0.2", "toggle " + Options + "InvertAxisToggle on", "toggle " + Options + "TiltControlToggle on");
		// The ambient source plays at half the music slider value, so 0.3 gives 0.15, compared to
		// 3 decimals. The sfx volume equals its slider value.
		Assert.Equal(0.15f, Get<AudioSource>("SoundManager/ambientGameObject").volume, 3);
		Assert.Equal(0.4f, SoundManager.instance.getSfxVolume());

		StartHost();
		// After the reload, the options panel shows the stored slider and toggle values.
		string again = Do("run 20", "click " + Bottom + "OptionsButton", "show " + Options);
		Assert.Contains("MusicSlider value=0.3", again);
		Assert.Contains("SensitivitySlider value=0.2", again);
		Assert.Contains("InvertAxisToggle [on]", again);
		Assert.Contains("TiltControlToggle [on]", again);
		Assert.Equal(0.15f, Get<AudioSource>("SoundManager/ambientGameObject").volume, 3);
		// what the glider's options read at the start of a flight
		Assert.Equal(0.2f, PlayerPrefs.GetFloat("Settings.SteeringSensitivity"));
		Assert.Equal(1, PlayerPrefs.GetInt("Settings.InvertAxisY"));
		Assert.Equal(1, PlayerPrefs.GetInt("Settings.TiltControl"));
		AssertNoErrors();
	}

	[Fact]
	public void LegalDocumentsAreCopiedAndOpenedAndLinksOpened()
	{
		StartHost();
		Do("run 20", "click " + Bottom + "OptionsButton");
		// The terms page is copied from StreamingAssets into the data path and opened from there,
		// as the equal file contents show.
		string terms = Path.Combine(dataPath, "AGB_Neutral_EN.html");
		Assert.Contains("OpenURL: " + terms, Do("click " + Options + "TermsButton", "run 0.5"));
		Assert.Equal(File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "StreamingAssets", "AGB_Neutral_EN.html")), File.ReadAllText(terms));
		// An existing copy is not overwritten: text written into it is still there after the
		// second open.
		File.WriteAllText(terms, "kept");
		Assert.Contains("OpenURL: " + terms, Do("click " + Options + "TermsButton", "run 0.5"));
		Assert.Equal("kept", File.ReadAllText(terms));
		Assert.Contains("Datenschutz_V_Sky_Explorers_EN.html", Do("click " + Options + "DataProtectionButton", "run 0.5"));
		Assert.Contains("Impressum_EN.html", Do("click " + Options + "LegalNoticeButton", "run 0.5"));
		Assert.True(File.Exists(Path.Combine(dataPath, "Impressum_EN.html")));
		// The three link buttons must open three http(s) URLs. Splitting on the prefix yields one
		// piece more than the number of matches.
		string links = Do("click " + Options + "FacebookButton", "click " + Options + "CoastialityButton", "click " + Options + "SupportButton");
		Assert.Equal(3, links.Split("OpenURL: http").Length - 1);
		AssertNoErrors();
	}

	// What the summary of a finished Switzerland or England flight leaves for the menu.
	void BackFromARatedCountry()
	{
		Menu();
		// Sets the rated-country flag, writes the save and sets the RateApp pref to 1 before the
		// reload, so the rate dialog is up once the menu loads.
		SaveGameController.instance.SetRatedCountryA();
		SaveGameController.instance.SaveGameData(true);
		PlayerPrefs.SetInt("ProjectV.RateApp", 1);
		StartHost();
		Do("run 20");
	}

	[Fact]
	public void LikingTheGameOpensTheStorePageAndMarksItRated()
	{
		BackFromARatedCountry();
		Assert.Contains("Do you like the game?", Do("show DialogWindow(Clone)"));
		Assert.Contains("rate it in the store", Do("click " + Dialog + "PositiveButton", "show DialogWindow(Clone)"));
		// Yes and then yes again opens the store page and sets the rated flag. The flag survives
		// the reload, and no dialog appears after it.
		Assert.Contains("OpenURL: https://play.google.com/store/apps/details", Do("click " + Dialog + "PositiveButton", "run 0.5"));
		Assert.True(SaveGameController.instance.GetIsGameRated());

		StartHost();
		Do("run 20");
		Assert.True(SaveGameController.instance.GetIsGameRated());
		Assert.Null(HostGame.Find("DialogWindow(Clone)"));
		AssertNoErrors();
	}

	[Fact]
	public void DislikingTheGameOpensTheMail()
	{
		BackFromARatedCountry();
		// No and then yes opens a mail link and leaves the game unrated.
		Assert.Contains("tell us what to improve", Do("click " + Dialog + "NegativeButton", "show DialogWindow(Clone)"));
		Assert.Contains("OpenURL: mailto:", Do("click " + Dialog + "PositiveButton", "run 0.5"));
		Assert.False(SaveGameController.instance.GetIsGameRated());
		AssertNoErrors();
	}
}
