// The panels of the main menu canvas: glider select and stats, parts toolbox, options, shop, upgrade, play, club, characters, tutorial.
using System.Linq;
using Torroto;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>
		/// Returns the ScrollRect two levels above the transform that Scroll returns; PlayPanel and
		/// ClubPanel write out the same lookup. GetComponent yields null if that grandparent has no
		/// ScrollRect.
		/// </summary>
		static ScrollRect ScrollView(string name, Transform parent, bool active = true)
		{
			return Scroll(name, parent, active).parent.parent.GetComponent<ScrollRect>();
		}

		/// <summary>
		/// A chart is three fill images: base, current and simulation. The simulation fill starts
		/// at 0, so it shows nothing until its amount is set.
		/// </summary>
		static ChartStatsController Chart(Transform parent)
		{
			ChartStatsController chart = Add<ChartStatsController>("Chart", parent);
			chart.baseFill = Image("Base", chart.transform);
			chart.currentFill = Image("Current", chart.transform);
			chart.simulationFill = Image("Simulation", chart.transform);
			chart.simulationFill.fillAmount = 0;
			return chart;
		}

		// Stat1..Stat4, each a label and a chart (part info of the unlock and upgrade panels).
		static GameObject StatRows(string name, Transform parent)
		{
			GameObject info = UI(name, parent);
			// Rows here are numbered Stat1 to Stat4 and each also carries a label.
			// GliderStatsPanel numbers its chart-only rows Stat0 to Stat3, so code that finds rows
			// by name must follow the matching scheme.
			for (int i = 1; i <= 4; i++)
			{
				Transform stat = UI("Stat" + i, info.transform).transform;
				Text("StatLabelTf", stat);
				Chart(stat);
			}
			return info;
		}

		/// <summary>
		/// Scales from 1 to 1.1 in x and y over 0.2, with z kept at 1 and no reversing. Every
		/// caller here ignores the returned animator.
		/// </summary>
		static UIScaleAnimator Pulse(GameObject go)
		{
			UIScaleAnimator scale = go.AddComponent<UIScaleAnimator>();
			scale.valueFrom = Vector3.one;
			scale.valueTo = new Vector3(1.1f, 1.1f, 1);
			scale.timeInSeconds = 0.2f;
			scale.isReverse = false;
			return scale;
		}

		/// <summary>
		/// Hands the selection controller its menu controller, both particle systems and the three
		/// dot sprites. DotTemplate is built inactive so it can serve as a template.
		/// </summary>
		static void GliderSelectPanel(Transform canvas, MainMenuController controller, ParticleSystem gold, ParticleSystem smoke)
		{
			GameObject panel = UI("GliderSelectPanel", canvas);
			GliderSelectPanelController select = panel.AddComponent<GliderSelectPanelController>();
			select.mainMenuController = controller;
			select.particlesGold = gold;
			select.particlesSmoke = smoke;
			select.dotEnabled = Named<Sprite>("DotEnabled");
			select.dotDisabled = Named<Sprite>("DotDisabled");
			select.dotLocked = Named<Sprite>("DotLocked");
			UI("SelectionDots", panel.transform);
			select.dotTemplate = (RectTransform)Image("DotTemplate", panel.transform, false).transform;
			// The locked slot is a button whose UnlockPrice child holds a PriceText; no field
			// stores that text.
			Button locked = Button("LockedSlot", panel.transform, select, "OnLockedSlotButtonClicked");
			select.lockedSlot = (RectTransform)locked.transform;
			Text("PriceText", UI("UnlockPrice", locked.transform).transform);
			Button("NextButton", panel.transform, select, "OnNextGliderButtonClicked");
			Button("PreviousButton", panel.transform, select, "OnPreviousGliderButtonClicked");
		}

		/// <summary>
		/// Four chart rows, Stat0 to Stat3, hang under StatsList, which is the only part stored on
		/// the controller. The CanvasGroup sits on the panel itself.
		/// </summary>
		static void GliderStatsPanel(Transform canvas, MainMenuController controller)
		{
			GameObject panel = UI("GliderStatsPanel", canvas);
			GliderStatsPanelController stats = panel.AddComponent<GliderStatsPanelController>();
			panel.AddComponent<CanvasGroup>();
			stats.mainMenuController = controller;
			stats.statsList = RT("StatsList", panel.transform);
			for (int i = 0; i < 4; i++)
				Chart(UI("Stat" + i, stats.statsList).transform);
		}

		/// <summary>
		/// Builds a parts area with one scroll view per category, and a categories area with tabs,
		/// a pick window, arrows and a label. The category arrays follow the order Enum.GetNames
		/// returns for PartCategories. Index i therefore means the same category in
		/// categoryScrollViews, categoryButtons and categoryEnabledSymbols, and only index 0 starts
		/// active.
		/// </summary>
		static PartsToolboxPanelController PartsToolbox(Transform canvas, ParticleSystem steam, ParticleSystem gold, ParticleSystem unlock)
		{
			GameObject panel = UI("PartsToolbox", canvas);
			PartsToolboxPanelController toolbox = panel.AddComponent<PartsToolboxPanelController>();
			toolbox.partButtonTemplate = HostPrefab("PartButton");
			toolbox.listSelectorPrefab = HostPrefab("ListSelector");
			toolbox.steamParticles = steam;
			toolbox.goldParticles = gold;
			toolbox.particlesUnlock = unlock;
			Transform parts = UI("PartsPanel", panel.transform).transform;
			Transform categories = UI("CategoriesPanel", panel.transform).transform;
			toolbox.categorySelectWindow = RT("CategorySelectWindow", categories);
			Button("CategoryButton", categories, toolbox, "OnCategoryButtonClicked");
			string[] names = System.Enum.GetNames(typeof(PartCategories));
			toolbox.categoryScrollViews = names.Select((n, i) => (RectTransform)ScrollView("Scroll" + n, parts, i == 0).transform).ToArray();
			// Tab buttons pass their int index to OnCategoryChanged, while the Next and Prev
			// buttons below pass 1f and -1f. The same handler name is wired with an index in one
			// case and with a float step in the other.
			toolbox.categoryButtons = names.Select((n, i) => (RectTransform)Button("Category" + n, categories, toolbox, "OnCategoryChanged", i, i == 0).transform).ToArray();
			for (int i = 0; i < names.Length; i++)
				Button("Pick" + names[i], toolbox.categorySelectWindow, toolbox, "OnCategoryChanged", i);
			toolbox.categoryEnabledSymbols = names.Select((n, i) => (RectTransform)Image("Enabled" + n, categories, i == 0).transform).ToArray();
			Button("NextCategoryButton", categories, toolbox, "OnCategoryChanged", 1f);
			Button("PrevCategoryButton", categories, toolbox, "OnCategoryChanged", -1f);
			toolbox.currentCategoryText = Text("CategoryText", categories, "Big wings");
			toolbox.categoriesGear = RT("CategoriesGear", categories);
			toolbox.steamParticlesScreenPivot = RT("SteamPivot", categories);
			return toolbox;
		}

		/// <summary>
		/// The panel starts inactive. Its part info uses the four labelled stat rows, and Yes and
		/// No call the positive and negative handlers.
		/// </summary>
		static BuyPartInfoPanel BuyPartInfo(Transform canvas)
		{
			GameObject panel = UI("BuyPartInfoPanel", canvas, false);
			BuyPartInfoPanel info = panel.AddComponent<BuyPartInfoPanel>();
			info.infoText = Text("InfoText", panel.transform);
			info.partInfoPanel = StatRows("PartInfo", panel.transform);
			Button("YesButton", panel.transform, info, "OnPositiveClick");
			Button("NoButton", panel.transform, info, "OnNegativeClick");
			return info;
		}

		static RectTransform OptionsPanel(Transform canvas, RectTransform pushed)
		{
			GameObject panel = UI("OptionsPanel", canvas, false);
			OptionsController options = panel.AddComponent<OptionsController>();
			options.pushedButtonImage = pushed;
			// Both helpers add the control under the panel and Wire its onValueChanged to the
			// OptionsController method named by the string. A renamed handler must therefore be
			// renamed here too.
			Slider Slide(string name, string method)
			{
				Slider slider = Add<Slider>(name, panel.transform);
				Wire(slider.onValueChanged, options, method);
				return slider;
			}
			Toggle Check(string name, string method)
			{
				Toggle toggle = Add<Toggle>(name, panel.transform);
				Wire(toggle.onValueChanged, options, method);
				return toggle;
			}
			options.musicSlider = Slide("MusicSlider", "OnMusicSliderChanged");
			options.sfxSlider = Slide("SfxSlider", "OnSfxSliderChanged");
			options.sensitivitySlider = Slide("SensitivitySlider", "OnSensitivitySliderChanged");
			options.toggleInvertAxis = Check("InvertAxisToggle", "OnToggleInvertAxisChanged");
			options.toggleTiltControl = Check("TiltControlToggle", "OnToggleTiltControlChanged");
			options.musicGlow1 = Image("MusicGlow1", panel.transform);
			options.musicGlow2 = Image("MusicGlow2", panel.transform);
			options.soundGlow1 = Image("SoundGlow1", panel.transform);
			options.soundGlow2 = Image("SoundGlow2", panel.transform);
			options.sensitivityGlow1 = Image("SensitivityGlow1", panel.transform);
			options.sensitivityGlow2 = Image("SensitivityGlow2", panel.transform);
			Text("BuildVersionText", panel.transform);
			// Each link button calls On<Link>ButtonClicked; for example, Terms calls
			// OnTermsButtonClicked.
			foreach (string link in new[] { "Terms", "DataProtection", "LegalNotice", "Facebook", "Coastiality", "Support" })
				Button(link + "Button", panel.transform, options, "On" + link + "ButtonClicked");
			// The canvas stores the panel's transform rather than the OptionsController, which
			// stays on the same object.
			return (RectTransform)panel.transform;
		}

		/// <summary>
		/// Starts inactive, like the options, upgrade, play, club and character panels. It holds
		/// two scroll views, the shop item prefab and a purchase-wait layer that also starts
		/// hidden.
		/// </summary>
		static RectTransform ShopPanel(Transform canvas, PartsToolboxPanelController toolbox, RectTransform pushed, ParticleSystem gold)
		{
			GameObject panel = UI("ShopWindowPanel", canvas, false);
			ShopWindowPanel shop = panel.AddComponent<ShopWindowPanel>();
			shop.partsToolboxPanelController = toolbox;
			shop.pushedButtonImage = pushed;
			shop.particlesGold = gold;
			shop.currenciesScroll = ScrollView("CurrenciesScroll", panel.transform);
			shop.partsScroll = ScrollView("PartsScroll", panel.transform);
			shop.shopItemTemplate = HostPrefab("ShopItem");
			shop.waitforPurchaseLayer = UI("WaitForPurchaseLayer", panel.transform, false);
			return (RectTransform)panel.transform;
		}

		/// <summary>
		/// The window holds an upgrade area and a hidden currency shop area. The upgrade area has a
		/// name row, stat rows, a fusion section and an evolution section. The local helpers
		/// capture upgrade, so every button they build calls into UpgradePartsWindowPanel.
		/// </summary>
		static RectTransform UpgradePanel(Transform canvas, PartsToolboxPanelController toolbox, RectTransform pushed, ParticleSystem fusion, ParticleSystem evolution)
		{
			GameObject panel = UI("UpgradeWindowPanel", canvas, false);
			UpgradePartsWindowPanel upgrade = panel.AddComponent<UpgradePartsWindowPanel>();
			upgrade.partsToolboxPanelController = toolbox;
			upgrade.pushedButtonImage = pushed;
			upgrade.partButtonTemplate = HostPrefab("PartButton");
			upgrade.listSelectorPrefab = HostPrefab("ListSelector");
			upgrade.particlesFusion = fusion;
			upgrade.particlesEvolution = evolution;
			// The parenthesised assignment stores the GameObject in the field, then takes its
			// transform as the parent for the sections below; fusionPanel and evolutionPanel are
			// set the same way.
			Transform upgradePanel = (upgrade.upgradePanel = UI("UpgradePanel", panel.transform)).transform;
			upgrade.partNamePanel = UI("PartNamePanel", upgradePanel);
			Text("PartName", upgrade.partNamePanel.transform);
			Stars(upgrade.partNamePanel.transform);
			upgrade.partInfoPanel = StatRows("PartInfo", upgradePanel);

			// A price row is a symbol, a name text and a hidden check icon; only the items-count
			// row also gets Plates.
			GameObject Price(string name, Transform parent, bool plates)
			{
				GameObject info = UI(name, parent);
				Image("Symbol", info.transform);
				Text("PartNameText", info.transform);
				Image("CheckIcon", info.transform, false);
				if (plates) Plates(info.transform);
				return info;
			}
			// The button calls On<name>Click, for example OnFusionClick. It also gets an Image on
			// its object and a scale pulse from Pulse.
			GameObject Action(string name, Transform parent)
			{
				Button button = Button(name + "Button", parent, upgrade, "On" + name + "Click");
				button.gameObject.AddComponent<Image>();
				Pulse(button.gameObject);
				return button.gameObject;
			}
			// Builds a Confirm and Cancel pair in a container that has a scale pulse and a
			// CanvasGroup. An alpha animator takes the container to 1 over 0.2. The buttons call
			// On<name>ConfirmClick and On<name>CancelClick.
			GameObject Choice(string name, Transform parent)
			{
				GameObject box = UI(name + "Buttons", parent);
				Pulse(box);
				box.AddComponent<CanvasGroup>();
				UIAlphaAnimator alpha = box.AddComponent<UIAlphaAnimator>();
				alpha.valueTo = 1;
				alpha.timeInSeconds = 0.2f;
				alpha.isReverse = false;
				Button(name + "Confirm", box.transform, upgrade, "On" + name + "ConfirmClick");
				Button(name + "Cancel", box.transform, upgrade, "On" + name + "CancelClick");
				return box;
			}
			Transform fusionPanel = (upgrade.fusionPanel = UI("FusionPanel", upgradePanel)).transform;
			upgrade.fusionItemsCountInfo = Price("FusionItemsCountInfo", fusionPanel, true);
			upgrade.fusionPriceInfo = Price("FusionPriceInfo", fusionPanel, false);
			upgrade.fusionBtn = Action("Fusion", fusionPanel);
			upgrade.fusionButtonsContainer = Choice("Fusion", fusionPanel);
			// The max-level notes start hidden in both sections.
			upgrade.maxFusionLevelReachedInfo = UI("MaxFusionInfo", fusionPanel, false);

			Transform evolutionPanel = (upgrade.evolutionPanel = UI("EvolutionPanel", upgradePanel)).transform;
			upgrade.evolutionCurrencyScrollView = ScrollView("EvolutionScroll", evolutionPanel);
			upgrade.evolutionBtn = Action("Evolution", evolutionPanel);
			upgrade.evolutionButtonsContainer = Choice("Evolution", evolutionPanel);
			// Next and Prev are plain objects with event triggers instead of Buttons. Pointer down
			// calls the handler with true and pointer up calls it with false, so the handler sees
			// both the start and the end of a press.
			foreach (string step in new[] { "Next", "Prev" })
			{
				GameObject button = UI(step + "Evolution", evolutionPanel);
				Trigger(button, EventTriggerType.PointerDown, upgrade, "On" + step + "EvolutionButtonClicked", true);
				Trigger(button, EventTriggerType.PointerUp, upgrade, "On" + step + "EvolutionButtonClicked", false);
			}
			upgrade.maxEvolutionLevelReachedInfo = UI("MaxEvolutionInfo", evolutionPanel, false);
			Button("PackagesButton", upgradePanel, upgrade, "OnChangeWindowToPackages");

			// The currency shop starts hidden. PackagesButton in the upgrade area and
			// PartsInfoButton in the shop area call the two window-change handlers.
			upgrade.currencyShopPanel = UI("CurrencyShopPanel", panel.transform, false);
			Button("PartsInfoButton", upgrade.currencyShopPanel.transform, upgrade, "OnChangeWindowToPartsInfo");
			return (RectTransform)panel.transform;
		}

		/// <summary>
		/// Fills the play window with the country list, the symbols button, texts, postcard,
		/// challenge template, chapter buttons and the resume purchase panel. menuCountries gets
		/// seven entries, Start plus the six scene names, and each has one chapter holding one
		/// NoCrash challenge.
		/// </summary>
		static RectTransform PlayPanel(Transform canvas, ParticleSystem energyFly, ParticleSystem energyDestroy)
		{
			GameObject panel = UI("PlayWindowPanel", canvas, false);
			PlayWindowPanelController play = panel.AddComponent<PlayWindowPanelController>();
			// Entry 0 is never listed: a country is open when the entry before it is completed.
			play.menuCountries = new[] { "Start" }.Concat(MenuCountries).Select(country => new MenuCountry
			{
				countryName = country,
				postcard = Named<Sprite>(country),
				menuChapters = new[] { new MenuChapter { menuChallenges = new[] { new MenuChallenge { challengeCodeName = "NoCrash", challengeDescription = "Fly through " + country.Substring(2) + " without a crash" } } } }
			}).ToArray();
			play.disabledColor = Color.gray;

			// The list content comes from Scroll, and its ScrollRect comes from two levels up, the
			// same lookup that ScrollView wraps.
			play.countriesWindow = RT("CountriesWindow", panel.transform);
			play.countryListContent = Scroll("CountryList", play.countriesWindow);
			play.scrollRectCountries = play.countryListContent.parent.parent.GetComponent<ScrollRect>();
			// One button per scene name, without the Start entry. Wire passes the button's own
			// object to OnCountryButtonClicked, so one handler serves every country. Each button
			// gets Marks with Unselected and Selected, then Flag and Lock images.
			foreach (string country in MenuCountries)
			{
				Button item = Button(country, play.countryListContent, null, null);
				Wire(item.onClick, play, "OnCountryButtonClicked", item.gameObject);
				Transform marks = UI("Marks", item.transform).transform;
				UI("Unselected", marks);
				UI("Selected", marks);
				Image("Flag", item.transform);
				Image("Lock", item.transform);
			}
			// The symbols button holds one image per country, each named like its country scene.
			Button symbols = Button("CountrySymbolsButton", panel.transform, play, "OnCountrySelectButtonClicked");
			play.countrySymbolsButton = (RectTransform)symbols.transform;
			foreach (string country in MenuCountries)
				Image(country, symbols.transform);
			play.countryNameText = Text("CountryNameText", panel.transform);
			play.progressText = Text("ProgressText", panel.transform);
			play.postcard = Image("Postcard", panel.transform);
			play.challengesListContent = Scroll("ChallengesScroll", panel.transform);
			// The challenge template starts inactive at 400 by 80. Its PlayButton is built with no
			// target or method, so nothing is wired to it here.
			play.challengeTemplate = RT("ChallengeTemplate", play.challengesListContent, false);
			play.challengeTemplate.sizeDelta = new Vector2(400, 80);
			Text("ChallengeDesc", play.challengeTemplate);
			Button("PlayButton", play.challengeTemplate, null, null);

			ChaptersMenuController chapters = play.chaptersMenu = Add<ChaptersMenuController>("Chapters", panel.transform);
			// as many chapter buttons as the longest country has chapters: a button past a country's last chapter would start it there
			chapters.chapterButtons = Enumerable.Range(0, MenuCountries.Max(ChapterCount)).Select(i =>
			{
				// Chapter buttons get no click wiring here. Each one pulses, and its Lock image is
				// passed i != 0, so that flag is false only for Chapter0.
				Button chapter = Button("Chapter" + i, chapters.transform, null, null);
				Pulse(chapter.gameObject);
				Image("Number", chapter.transform);
				Image("Frame", chapter.transform);
				Image("Lock", chapter.transform, i != 0);
				return chapter.transform;
			}).ToArray();
			// The gold chain fill starts at 0, and the cup is a plain object.
			chapters.goldChain = Image("GoldChain", chapters.transform);
			chapters.goldChain.fillAmount = 0;
			chapters.cup = UI("Cup", chapters.transform);
			Button("PlayFromStartButton", panel.transform, play, "OnPlayFromStartButtonClicked");
			Button("CloseButton", panel.transform, play, "OnClosePlaywWindowButtonClicked");

			// The resume panel is built inside the play window and receives the energy particle
			// systems passed in from MainMenu.
			play.buyInfoPanel = BuyResumingChapter(panel.transform, energyFly, energyDestroy);
			return (RectTransform)panel.transform;
		}

		// The energy payment for continuing from a chapter, with its animation (the play window's and the summary's).
		static BuyResumingChapterPanel BuyResumingChapter(Transform parent, ParticleSystem fly, ParticleSystem destroy)
		{
			// The panel starts inactive, and the hint and check icon start hidden too.
			// EnergySymbol, with its Symbol image, is kept as templateSymbol.
			GameObject buyPanel = UI("BuyResumingChapterPanel", parent, false);
			BuyResumingChapterPanel buy = buyPanel.AddComponent<BuyResumingChapterPanel>();
			buy.tfPrice = Text("PriceText", buyPanel.transform);
			buy.tfCurrentEnergy = Text("EnergyText", buyPanel.transform);
			buy.hint = UI("Hint", buyPanel.transform, false);
			buy.checkIcon = UI("CheckIcon", buyPanel.transform, false);
			buy.templateSymbol = UI("EnergySymbol", buyPanel.transform);
			Image("Symbol", buy.templateSymbol.transform);
			Button confirm = Button("ConfirmButton", buyPanel.transform, buy, "OnConfirmClick");
			Text("Label", confirm.transform);
			buy.buttonConfirm = confirm.gameObject;
			Button("CloseButton", buyPanel.transform, buy, "OnCloseClick");
			buy.particlesFly = fly;
			buy.particlesDestroy = destroy;
			// EnergyAnimation runs once over 1 and then returns to EnergyIdle. Its events fire at
			// 0.3 and at 1, the end of the state, and their strings must match the handler names
			// exactly. The Animator is stored in energyAnimation before the controller is set on
			// it.
			AnimatorController energy = new AnimatorController();
			energy.AddState("EnergyIdle", 1, true);
			energy.AddState("EnergyAnimation", 1, false, "EnergyIdle").AddEvent(0.3f, "OnAnimationStartDestoryEffect").AddEvent(1, "OnAnimationEndDestory");
			(buy.energyAnimation = buyPanel.AddComponent<Animator>()).runtimeAnimatorController = energy;
			return buy;
		}

		static RectTransform ClubPanel(Transform canvas, RectTransform pushed)
		{
			// Uses MenuCountries without its first entry, 00Tutorial. The club list, buttons,
			// rewards and postcards therefore cover five countries, with index 0 being 01Germany.
			string[] countries = MenuCountries.Skip(1).ToArray();
			GameObject panel = UI("AdventureClubWindowPanel", canvas, false);
			AdventureClubWindowPanel club = panel.AddComponent<AdventureClubWindowPanel>();
			club.menuCountries = countries.Select(country => new MenuCountry { countryName = country }).ToArray();
			club.pushedButtonImage = pushed;
			club.scrollContent = Scroll("Map", panel.transform);
			club.scrollRect = club.scrollContent.parent.parent.GetComponent<ScrollRect>();
			Transform buttons = UI("buttons", club.scrollContent).transform;
			Transform clouds = UI("CountryClouds", club.scrollContent).transform;
			foreach (string country in countries)
			{
				Button button = Button(country, buttons, null, null);
				Wire(button.onClick, club, "OnCountryButtonClicked", button.gameObject);
				// The first club country gets a button but no cloud. Each later one gets a cloud
				// image with a CanvasGroup and an alpha animator that starts from 1 and runs over
				// 1.
				if (country == countries[0]) continue;
				GameObject cloud = Image(country, clouds).gameObject;
				cloud.AddComponent<CanvasGroup>();
				UIAlphaAnimator clear = cloud.AddComponent<UIAlphaAnimator>();
				clear.valueFrom = 1;
				clear.timeInSeconds = 1;
				clear.isReverse = false;
			}
			// These four buttons follow the On<Name>ButtonClicked pattern; the QR and achievement
			// buttons below are wired by their own handler names.
			foreach (string name in new[] { "Leaderboards", "Achievements", "Blueprints", "Geolocation" })
				Button(name + "Button", panel.transform, club, "On" + name + "ButtonClicked");
			Button("QRCodeButton", panel.transform, club, "OnQRCodeScannerButtonClicked");
			Button("GetAchievementButton", panel.transform, club, "OnGetAchievementButtonClicked");

			GachaRewardController gacha = club.gachaRewardController = Add<GachaRewardController>("GachaRewards", panel.transform);
			gacha.gachaPrefab = HostPrefab("GachaCanvas");
			// One part per club country, matched by index. With five entries here, a sixth club
			// country would make parts[i] throw IndexOutOfRangeException.
			string[] parts = { "SW.Volatus", "S.Volatus", "BW.Volatus", "SW.Falcon", "S.Falcon" };
			Reward Prize(string item, int value)
			{
				// Resources.Load returns null for a missing path, which leaves item null; an asset
				// of another type makes the GameObject cast throw.
				return new Reward { item = (GameObject)Resources.Load(item), value = value };
			}
			// Rewards grow with the index. For 03France, i = 2, the prizes are parts[2] once, gold
			// 100 * 3 = 300 and scrap 5 * 3 = 15, with rewardsCount set to 2.
			gacha.countryRewards = countries.Select((country, i) => new GachaRewardController.RewardsCountry
			{
				countryName = country,
				rewards = new[] { Prize("GliderPartImages/" + parts[i], 1), Prize("OtherImages/gold", 100 * (i + 1)), Prize("OtherImages/scrap", 5 * (i + 1)) },
				rewardsCount = 2
			}).ToArray();

			// Starts hidden. Postcards pair each club country with the sprite of the same name,
			// the lookup the play panel uses for its postcards.
			GameObject postcardPanel = UI("PostcardPanel", panel.transform, false);
			PostcardController postcard = club.postcardController = postcardPanel.AddComponent<PostcardController>();
			postcard.scrollView = ScrollView("Rewards", postcardPanel.transform);
			postcard.rewardItemPrefab = HostPrefab("PartButton");
			postcard.gachaRewardController = gacha;
			postcard.postcardImage = Image("PostcardImage", postcardPanel.transform);
			postcard.postcards = countries.Select(country => new PostcardController.Postcard { countryName = country, image = Named<Sprite>(country) }).ToArray();
			postcard.titleText = Text("TitleText", postcardPanel.transform);
			postcard.gachaInfoText = Text("GachaInfoText", postcardPanel.transform);
			postcard.timeText = Text("TimeText", postcardPanel.transform);
			postcard.timeProgress = Add<Slider>("TimeProgress", postcardPanel.transform);
			postcard.startGachaButton = Button("StartGachaButton", postcardPanel.transform, postcard, "OnStartGachaClicked");
			postcard.collectButton = Button("CollectButton", postcardPanel.transform, postcard, "OnCollectRewardsClicked");
			Button("CloseButton", postcardPanel.transform, postcard, "OnCloseClicked");

			// A hidden leaderboard panel whose rows come from the RankItem prefab. The player's
			// own row has position, name and score texts plus an avatar.
			GameObject boardPanel = UI("LeaderboardPanel", panel.transform, false);
			LeaderboardController board = club.leaderboard = boardPanel.AddComponent<LeaderboardController>();
			board.scrollView = ScrollView("Ranking", boardPanel.transform);
			board.rankItemPrefab = HostPrefab("RankItem");
			board.defaultAvatar = Named<Sprite>("DefaultAvatar");
			board.playerRank = UI("PlayerRank", boardPanel.transform);
			foreach (string text in new[] { "tfPosition", "tfName", "tfScore" })
				Text(text, board.playerRank.transform);
			Image("Avatar", board.playerRank.transform);
			board.infoText = Text("InfoText", boardPanel.transform);
			board.detailLine = UI("DetailLine", boardPanel.transform);
			Button("CloseButton", boardPanel.transform, board, "OnClose");

			GameObject blueprintsPanel = UI("BlueprintsPanel", panel.transform, false);
			BlueprintsController blueprints = club.blueprints = blueprintsPanel.AddComponent<BlueprintsController>();
			// Pieces named by the blueprint ids the levels' pickups carry.
			blueprints.pieces = Enumerable.Range(1, 6).Select(i => Image("Blueprint" + i, blueprintsPanel.transform).gameObject).ToArray();
			// The completion text is built and then hidden with SetActive(false), while the
			// counter text stays visible.
			blueprints.disabledColor = Color.gray;
			blueprints.tfComplete = Text("CompleteText", blueprintsPanel.transform, "Blueprint complete!");
			blueprints.tfComplete.gameObject.SetActive(false);
			blueprints.tfCounter = Text("CounterText", blueprintsPanel.transform);
			// This close button calls the club panel, not BlueprintsController.
			Button("CloseButton", blueprintsPanel.transform, club, "OnCloseBlueprintsButtonClicked");
			return (RectTransform)panel.transform;
		}

		/// <summary>
		/// Each character button passes its own name string to OnCharacterButtonClicked, so one
		/// handler tells the three apart.
		/// </summary>
		static RectTransform CharacterPanel(Transform canvas)
		{
			GameObject panel = UI("CharacterSelectorPanel", canvas, false);
			CharacterSelectorController selector = panel.AddComponent<CharacterSelectorController>();
			foreach (string name in new[] { "Emily", "Lawrence", "Ulula" })
				Button(name + "Button", panel.transform, selector, "OnCharacterButtonClicked", name);
			Button("CloseButton", panel.transform, selector, "OnCloseButtonClicked");
			return (RectTransform)panel.transform;
		}

		/// <summary>
		/// Builds a hidden overlay: a pointer, an arrow and two hidden raycast blockers, then seven
		/// hidden windows. Each window has a CanvasGroup, an OkButton with no wiring and a
		/// TutorialText. The panel is returned so MainMenu can hand it to the tutorial controller.
		/// </summary>
		static GameObject TutorialPanel(Transform canvas)
		{
			GameObject panel = UI("TutorialPanel", canvas, false);
			Image("Pointer", panel.transform);
			Image("Arrow", panel.transform);
			Image("BlockRaycast", panel.transform, false);
			Image("BlockLevelRaycast", panel.transform, false);
			foreach (string name in new[] { "CenterWindow", "ALeftWindow", "BRightWindow", "LawrenceWindow", "EmilyWindow", "UlulaWindow", "RuleWindow" })
			{
				GameObject window = UI(name, panel.transform, false);
				window.AddComponent<CanvasGroup>();
				Button("OkButton", window.transform, null, null);
				Text("TutorialText", window.transform);
			}
			return panel;
		}
	}
}
