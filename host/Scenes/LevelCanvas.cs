// The flight's canvas of a country level: currencies, boost buttons, part health, progress bar, pause, options, summary, tutorial.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
	public static partial class Scenes
	{
		static UIScaleAnimator Bounce(GameObject go, float scale, float seconds, bool loop = false)
		{
			UIScaleAnimator animator = go.AddComponent<UIScaleAnimator>();
			// The scale goes from 1 to the given value in x and y, with z kept at 1.
			animator.valueFrom = Vector3.one;
			animator.valueTo = new Vector3(scale, scale, 1);
			animator.timeInSeconds = seconds;
			animator.isLoop = loop;
			return animator;
		}

		static GameplayMainCanvas GameplayCanvas(Camera camera, int chapters)
		{
			GameObject canvasObject = UI("GameplayCanvas");
			((RectTransform)canvasObject.transform).sizeDelta = new Vector2(1280, 720);
			// The canvas renders through the level's camera.
			canvasObject.AddComponent<Canvas>().worldCamera = camera;
			GameplayMainCanvas canvas = canvasObject.AddComponent<GameplayMainCanvas>();
			canvasObject.AddComponent<Animator>();
			Transform c = canvasObject.transform;

			CurrenciesPanelController currencies = Add<CurrenciesPanelController>("CurrenciesPanel", c);
			currencies.coinsText = Text("CoinsText", currencies.transform);
			currencies.coinsUIAnimator = Bounce(currencies.coinsText.gameObject, 1.3f, 0.15f);
			currencies.energyText = Text("EnergyText", currencies.transform);

			// only the six buttons (named after the boosts) and their places: a restart hides every child
			BoostsCanvasController boosts = Add<BoostsCanvasController>("BoostsPanel", c);
			// There is one button per BoostType name. Its pointer-down and pointer-up triggers
			// both pass the button itself as the argument.
			foreach (string boost in Enum.GetNames(typeof(BoostType)))
			{
				GameObject button = Image(boost, boosts.transform).gameObject;
				Bounce(button, 1.2f, 0.2f);
				Trigger(button, EventTriggerType.PointerDown, boosts, "OnBoostPointerDown", button);
				Trigger(button, EventTriggerType.PointerUp, boosts, "OnBoostPointerUp", button);
				Image("Fuel", button.transform);
			}
			// Six slot places sit 80 apart along x, from 0 to 400.
			for (int i = 0; i < 6; i++)
				RT("Slot" + i, boosts.transform).anchoredPosition = new Vector2(80 * i, 0);

			HealthPanelCanvasController health = Add<HealthPanelCanvasController>("HealthPanel", c);
			GameObject cockpit = Image("CockpitSymbol", health.transform).gameObject;
			health.cockpitScaleAnimator = Bounce(cockpit, 1.2f, 0.2f);
			Transform slots = UI("Slots", cockpit.transform).transform;
			// Boosters get six fill images (Boosters0 to Boosters5), each other group gets one,
			// and None gets none.
			foreach (GliderSlotGroup group in Enum.GetValues(typeof(GliderSlotGroup)))
				for (int i = 0; group != GliderSlotGroup.None && i < (group == GliderSlotGroup.Boosters ? 6 : 1); i++)
					Image("Fill", UI(group.ToString() + i, slots).transform);

			ProgressFlightPanelController progress = Add<ProgressFlightPanelController>("ProgressFlightPanel", c);
			Transform bar = UI("Bar", progress.transform).transform;
			progress.progressHandle = RT("Handle", bar);
			(progress.finishIcon = RT("FinishIcon", bar)).anchoredPosition = new Vector2(0, 300);
			// The checkpoint animation starts inactive, with a controller holding a single
			// CheckpointReach state.
			progress.checkpointAnimation = RT("CheckpointAnimation", bar, false);
			AnimatorController reach = new AnimatorController();
			reach.AddState("CheckpointReach", 1);
			progress.checkpointAnimation.gameObject.AddComponent<Animator>().runtimeAnimatorController = reach;
			// There is one marker per chapter boundary, labelled from 1: four chapters give
			// Checkpoint0 to Checkpoint2, labelled 1 to 3. This matches the level's checkpoints.
			progress.checkpoints = Enumerable.Range(0, chapters - 1).Select(i =>
			{
				RectTransform checkpoint = RT("Checkpoint" + i, bar);
				Text("ChapterNr", checkpoint, (i + 1).ToString());
				UI("Detail", checkpoint, false);
				return checkpoint;
			}).ToArray();
			progress.activeChapterColor = Color.yellow;
			progress.inactiveChapterColor = Color.gray;
			progress.tfSpeed = Text("SpeedText", progress.transform);
			progress.tfDistanceMeters = Text("MetersText", progress.transform);
			progress.tfDistanceKilometers = Text("KilometersText", progress.transform);

			Button("PauseButton", c, canvas, "OnPauseButtonClicked");
			Transform pause = (canvas.pausePanel = RT("PausePanel", c, false));
			// Each pause button calls On<Name>ButtonClicked on the canvas. The menu button passes
			// true as its argument.
			foreach (string name in new[] { "Resume", "Restart", "Options" })
				Button(name + "Button", pause, canvas, "On" + name + "ButtonClicked");
			Button("MenuButton", pause, canvas, "OnMenuButtonClicked", true);
			Transform cheats = UI("Cheats", pause).transform;
			foreach (string cheat in new[] { "RefillCockpits", "RefillEquipment", "RefillCurrency", "UnlockLevels" })
				Button(cheat + "Button", cheats, canvas, cheat);

			canvas.optionsPanel = OptionsPanel(c, null);
			// The close button calls the OptionsController found on the options panel itself.
			Button("CloseButton", canvas.optionsPanel, canvas.optionsPanel.GetComponent<OptionsController>(), "OnCloseOptionsButtonClicked");

			canvas.summaryController = SummaryPanel(c, chapters);
			TutorialPanel(c);
			// The fader is added last, so as the last child it draws over the rest of the canvas.
			canvas.fader = Image("Fader", c);
			return canvas;
		}

		static SummaryPanelController SummaryPanel(Transform canvas, int chapters)
		{
			// The summary panel starts inactive.
			GameObject panel = UI("SummaryPanel", canvas, false);
			SummaryPanelController summary = panel.AddComponent<SummaryPanelController>();
			Transform p = panel.transform;
			(summary.tfHeader = Text("HeaderText", p)).color = Color.white;
			summary.tfMaxSpeed = Text("MaxSpeedText", p);
			summary.tfDistance = Text("DistanceText", p);
			summary.tfLevelName = Text("LevelNameText", p);
			summary.tfScore = Text("ScoreText", p);
			summary.rewardsContainer = Scroll("Rewards", p);
			// The ScrollRect is on the "Rewards" object that Scroll created, found by name among
			// the panel's children.
			summary.scrollView = p.Find("Rewards").GetComponent<ScrollRect>();
			summary.rewardTemplate = HostPrefab("PartButton");
			summary.gachaPrefab = HostPrefab("GachaCanvas");
			summary.particlesRewardPrefab = HostPrefab("RewardParticles");

			ChaptersMenuController menu = summary.chaptersMenu = Add<ChaptersMenuController>("Chapters", p);
			// There are at most four chapter buttons, matching the chapters 0 to 3 that SaveReport
			// checks. Each one pulses in a loop.
			menu.chapterButtons = Enumerable.Range(0, Math.Min(chapters, 4)).Select(i =>
			{
				GameObject button = Add<Button>("Chapter" + i, menu.transform).gameObject;
				Bounce(button, 1.1f, 0.5f, true);
				UI("Open", button.transform);
				Text("Number", button.transform, (i + 1).ToString());
				UI("Lock", button.transform, false);
				return button.transform;
			}).ToArray();
			menu.goldChain = Image("GoldChain", menu.transform);
			menu.cup = UI("Cup", menu.transform);

			// no inspector listener: the summary adds its own
			GameObject workshop = Add<Button>("WorkshopButton", p).gameObject;
			Bounce(workshop, 1.1f, 0.5f, true);
			Text("Label", workshop.transform);
			summary.buttonWorkshop = workshop.transform;
			summary.levelCompleteParticles = Add<ParticleSystem>("LevelCompleteParticles", p);

			// The buy panel is given both energy particle systems, created here on the summary
			// panel.
			summary.buyInfoPanel = BuyResumingChapter(p, Add<ParticleSystem>("EnergyFlyParticles", p), Add<ParticleSystem>("EnergyDestroyParticles", p));
			return summary;
		}
	}
}
