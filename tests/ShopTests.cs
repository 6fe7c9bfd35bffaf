/*
 * Drives the main menu through host commands and checks shop purchases, currency pack purchases
 * and part upgrades. It reads back the printed UI trees and the "save" dump. Each test seeds funds
 * through Menu, then clicks buttons by hierarchy path and confirms the dialogs. It then compares
 * the shown texts and the saved gold, scrap, energy and part counts with the arithmetic of the
 * prices paid.
 */
using Host;
using UnityEngine;
using Xunit;

// The shop (game currency items, currency packs through the billing stand-in) and the part upgrades, run from the menu.
public class ShopTests : EngineTest
{
	const string Shop = "MainMenuCanvas/ShopWindowPanel";
	const string Items = Shop + "/PartsScroll/Viewport/Content/ShopItem(Clone)";
	const string Packs = Shop + "/CurrenciesScroll/Viewport/Content/ShopItem(Clone)";
	const string Upgrade = "MainMenuCanvas/UpgradeWindowPanel/UpgradePanel";
	const string Dialog = "DialogWindow(Clone)/Panel";
	/// <summary>
	/// The worn wing's icon in the wings toolbox. Clicking it selects that part: in the shop its
	/// row appears at Items[2], and in the upgrade window it becomes the part being fused or
	/// evolved.
	/// </summary>
	const string WornWing = "MainMenuCanvas/PartsToolbox/PartsPanel/ScrollBig_Wings/Viewport/Content/BW.SlipperBad";

	// A fresh game in the main menu with the given funds (the menu itself offers no way to earn them).
	void Menu(long gold, long scrap = 0, int wornWings = 0)
	{
		StartHost();
		// Twenty seconds of game time carry the host from the loading scene into the main menu
		// before the save is edited.
		Do("run 20");
		SaveGameController save = SaveGameController.instance;
		save.SaveGoldValue(gold);
		save.SaveScrapValue(scrap);
		save.AddPartToEquipment("BW.SlipperBad", wornWings);
		// Writes the seeded funds and parts to the save before any menu command runs.
		save.SaveGameData(true);
	}

	[Fact]
	public void ShopSellsEnergyAndTheToolboxPartForGold()
	{
		Menu(120);
		string energy = Do("click MainMenuCanvas/BottomMenu/ShopButton", "run 0.1", "show " + Items + "[0]");
		Assert.Contains("ItemNameText \"5 energy\"", energy);
		// The price text carries trailing spaces as the game prints it, so the match must include
		// them.
		Assert.Contains("PriceText \"100     \"", energy);
		// No hidden gold icon in this row means its price is shown in gold.
		Assert.DoesNotContain("Gold (off)", energy);
		Assert.Contains("\"Do you want to buy 5 energy for 100 gold?\"", Do("click " + Items + "[0]/BuyButton", "show " + Dialog));
		Assert.Contains("\"Congratulations! You got 5 energy.\"", Do("click " + Dialog + "/OkButton", "show " + Dialog));
		// 120 gold minus the 100-gold price leaves 20 coins in the top bar.
		Assert.Contains("CoinsText \"20\"", Do("click " + Dialog + "/OkButton", "show MainMenuCanvas/TopBar"));

		Assert.Contains("PriceText \"20     \"", Do("click " + WornWing, "show " + Items + "[2]"));
		Do("click " + Items + "[2]/BuyButton", "click " + Dialog + "/OkButton");
		string save = Do("save");
		// 20 gold minus the 20-gold part leaves 0. Energy 16 plus the 5 bought reads 21 against a
		// 16 maximum.
		Assert.Contains("gold 0, energy 21/16", save);
		// Menu seeded zero worn wings, so this is the one just bought.
		Assert.Contains("BW.SlipperBad x1", save);
		AssertNoErrors();
	}

	[Fact]
	public void AScrapPricedPartIsPricedWithTheScrapIcon()
	{
		// Zero gold and ten scrap, enough only for a scrap-priced part.
		Menu(0, 10);
		SaveGameController.instance.AddPartToEquipment("magnetBoost", 1);
		string row = Do("click MainMenuCanvas/BottomMenu/ShopButton", "click MainMenuCanvas/PartsToolbox/CategoriesPanel/CategorySelectWindow/PickBoosts",
			"click MainMenuCanvas/PartsToolbox/PartsPanel/ScrollBoosts/Viewport/Content/magnetBoost", "run 0.5", "show " + Items + "[2]");
		Assert.Contains("PriceText \"10     \"", row);
		// The gold icon is hidden and the scrap icon shown, which marks this price as scrap.
		Assert.Contains("Gold (off)", row);
		Assert.DoesNotContain("Scrap (off)", row);
		AssertNoErrors();
	}

	[Fact]
	public void WithoutFundsTheShopSaysSoAndSellsNothing()
	{
		// 99 gold is one short of the 100-gold energy item.
		Menu(99);
		Do("click MainMenuCanvas/BottomMenu/ShopButton", "run 0.1", "click " + Items + "[0]/BuyButton");
		string dialog = Do("show " + Dialog);
		Assert.Contains("\"You do not have enough funds.\"", dialog);
		// The refusal offers only OK; its close button is hidden.
		Assert.Contains("CloseButton (off)", dialog);
		// Neither gold nor energy changed after the refusal.
		Assert.Contains("gold 99, energy 16/16", Do("click " + Dialog + "/OkButton", "save"));
	}

	[Fact]
	public void CurrencyPacksAnswerUnpaidAndAddTheirCurrencyOncePaid()
	{
		Menu(0);
		Assert.Contains("PriceText \"0.99$\"", Do("click MainMenuCanvas/BottomMenu/ShopButton", "run 0.1", "show " + Packs + "[2]"));
		Assert.Contains("ItemNameText \"100 scrap\"", Do("show " + Packs + "[2]"));
		// Without a completed payment the buy ends in a cancel dialog. The wait overlay is hidden
		// again and no scrap is added.
		Assert.Contains("\"The purchase was cancelled.\"", Do("click " + Packs + "[2]/BuyButton", "show " + Dialog));
		Assert.Contains("WaitForPurchaseLayer (off)", Do("show " + Shop));
		Assert.Contains("scrap 0", Do("click " + Dialog + "/OkButton", "save"));

		// what the store sends its receiver when the payment goes through
		HostGame.Find(Shop).SendMessage("OnPackPurchased", "scrap_pack_small");
		Assert.Contains("\"Congratulations! You got 100 scrap.\"", Do("run 0.1", "show " + Dialog));
		// The handler adds the pack's 100 scrap to the top bar and to the save.
		Assert.Contains("ScrapsText \"100\"", Do("show MainMenuCanvas/TopBar"));
		Assert.Contains("scrap 100", Do("save"));
		AssertNoErrors();
	}

	[Fact]
	public void FusionAndEvolutionUpgradeThePartOnTheGlider()
	{
		// 1100 gold, 10 scrap and 8 worn wings fund one fusion followed by one evolution.
		Menu(1100, 10, 8);
		Do("click MainMenuCanvas/BottomMenu/UpgradeButton", "click " + WornWing);
		Assert.Contains("\"2 parts\"", Do("show " + Upgrade + "/FusionPanel/FusionItemsCountInfo"));
		// FusionButton alone only previews: the stat shows the current fill 0.6 beside the
		// simulated 0.64, and nothing is spent yet.
		string simulated = Do("click " + Upgrade + "/FusionPanel/FusionButton", "show " + Upgrade + "/PartInfo/Stat2");
		Assert.Contains("Current fill=0.6\n", simulated);
		Assert.Contains("Simulation fill=0.64\n", simulated);
		// Confirming applies the fusion; the second of game time lets it finish before the stat is
		// read again.
		Do("click " + Upgrade + "/FusionPanel/FusionButtons/FusionConfirm", "run 1");
		Assert.Contains("Current fill=0.64\n", Do("show " + Upgrade + "/PartInfo/Stat2"));
		Assert.Contains("BW.SlipperBad x7 fusion 1", Do("save"));

		string evolution = Do("show " + Upgrade + "/EvolutionPanel/EvolutionScroll");
		Assert.Contains("\"5 parts\"", evolution);
		Assert.Contains("\"1000 gold\"", evolution);
		Assert.Contains("\"10 scrap\"", evolution);
		// No check icon is hidden, so every requirement row is marked as met.
		Assert.DoesNotContain("CheckIcon (off)", evolution);
		Do("click " + Upgrade + "/EvolutionPanel/EvolutionButton", "click " + Upgrade + "/EvolutionPanel/EvolutionButtons/EvolutionConfirm");
		string save = Do("save");
		// 1100 gold less the 1000 for the evolution would leave 100, so reaching 0 means the
		// fusion cost the other 100. Scrap drops from 10 to 0.
		Assert.Contains("gold 0, energy 16/16, scrap 0", save);
		Assert.Contains("BW.SlipperBad x3 evolution 1", save);
		// The toolbox icon hides its Evolution0 plate once the part has evolved.
		Assert.Contains("Evolution0 (off)", Do("show " + WornWing + "/FrontPlate"));

		// the two worn wings on the glider now lift 1.71 each: 1 + 2 x 1.71 + 2 x 0.8 of 15
		Assert.Contains("Current fill=0.4\n", Do("click MainMenuCanvas/BottomMenu/SelectButton", "run 1", "show MainMenuCanvas/GliderStatsPanel/StatsList/Stat1"));
		AssertNoErrors();
	}

	[Fact]
	public void UpgradesWithoutTheirPriceShowTheDialogAndChangeNothing()
	{
		// 50 gold falls short of both upgrades, while 5 worn wings are enough parts.
		Menu(50, 0, 5);
		Do("click MainMenuCanvas/BottomMenu/UpgradeButton", "click " + WornWing);
		// The evolution button is greyed and disabled when the funds are short.
		Assert.Contains("EvolutionButton color=RGBA(0.500, 0.500, 0.500, 1.000) [disabled]", Do("show " + Upgrade + "/EvolutionPanel"));
		Do("click " + Upgrade + "/FusionPanel/FusionButton", "click " + Upgrade + "/FusionPanel/FusionButtons/FusionConfirm");
		Assert.Contains("\"You do not have enough resources for the fusion.\"", Do("show " + Dialog));
		Do("click " + Dialog + "/OkButton", "click " + Upgrade + "/EvolutionPanel/EvolutionButton", "click " + Upgrade + "/EvolutionPanel/EvolutionButtons/EvolutionConfirm");
		Assert.Contains("\"You do not have enough resources for the evolution.\"", Do("show " + Dialog));
		string save = Do("save");
		Assert.Contains("gold 50", save);
		Assert.Contains("BW.SlipperBad x5", save);
		// No fusion level appears in the save, and the part count stays at 5.
		Assert.DoesNotContain(" fusion ", save);
	}

	[Fact]
	public void ASummaryAskingForTheShopOpensItInTheMenu()
	{
		StartHost();
		Do("run 20");
		// The main tutorial is marked finished and saved so the next launch keeps this save.
		SaveGameController.instance.SetMainTutorialFinished();
		SaveGameController.instance.SaveGameData(true);
		// The shop request waits in PlayerPrefs for the relaunch to read.
		PlayerPrefs.SetString("ProjectV.OpenShopWindow", "currency");
		PlayerPrefs.Save();
		Restart();
		// Restart resets the engine, and the host starts again on the same data folder.
		StartHost();
		string menu = Do("run 20", "show MainMenuCanvas");
		// The shop panel is open at the menu's top level, and its bottom-menu button is drawn
		// pushed.
		Assert.Contains("  ShopWindowPanel\n", menu);
		Assert.Contains("ShopPushedButtonImage\n", menu);
		AssertNoErrors();
	}
}
