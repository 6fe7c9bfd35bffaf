// Scene "MainMenu": the workshop with its camera, the glider trolleys and gates, and the menu canvas (panels in MainMenuPanels.cs).
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>
		/// Country scene names in menu order. PlayPanel lists them all and strips the first two
		/// characters with Substring(2) for challenge text, so "01Germany" gives "Germany".
		/// ClubPanel skips the first entry, and the chapter button count is the maximum over all of
		/// them.
		/// </summary>
		static readonly string[] MenuCountries = { "00Tutorial", "01Germany", "02Switzerland", "03France", "05Japan", "06England" };

		// Stage code (see MenuTutorialController) and the localization key of its hint; the tutorial runs on the
		// return from 00Tutorial, which lands on the build floor.
		static readonly string[,] MenuTutorialStages =
		{
			{ "info_E", "Tutorial.Welcome" },
			{ "info_L", "Tutorial.Lawrence" },
			{ "addgold_200", "" },
			{ "point_ShopButton_R", "Tutorial.Shop" },
			{ "delay_1", "" },
			{ "waitforgliderslotselect_FrontLeftWings0_A", "Tutorial.SelectSlot" },
			{ "addpart_BW.Slipper_2", "" },
			{ "waitforbutton_BW.Slipper_C", "Tutorial.PickPart" },
			{ "info_U", "Tutorial.GliderReady" },
			{ "save", "" },
			{ "waitforbutton_PlayButton_C", "Tutorial.PlayButton" },
			{ "waitforbutton_PlayFromStartButton_B", "Tutorial.SelectCountry" },
			{ "save", "" },
			{ "stop", "" },
		};

		/// <summary>
		/// Casts the new object's transform to RectTransform; the explicit cast throws
		/// InvalidCastException if the transform is a plain Transform.
		/// </summary>
		static RectTransform RT(string name, Transform parent, bool active = true)
		{
			return (RectTransform)UI(name, parent, active).transform;
		}

		/// <summary>
		/// Adds an Animation on a new object and registers one clip with the given length and loop
		/// flag. The component is returned so callers can add more clips, as the gates do.
		/// </summary>
		static Animation Animated(string name, Transform parent, string clip, float length = 1, bool loop = false)
		{
			Animation animation = Add<Animation>(name, parent);
			animation.AddClip(clip, length, loop);
			return animation;
		}

		/// <summary>
		/// Builds the menu scene in order: the camera with its state machine, the event system, the
		/// controller object with its tutorial parts, trolleys and gates, particle systems, then
		/// the canvas. The canvas comes last because its panels are handed the controller, camera
		/// and particle systems made before it.
		/// </summary>
		static void MainMenu()
		{
			GameObject cameraObject = Go("Main Camera");
			cameraObject.tag = "MainCamera";
			cameraObject.transform.position = new Vector3(0, 1, -5);
			Camera camera = cameraObject.AddComponent<Camera>();
			camera.fieldOfView = 50;
			cameraObject.AddComponent<TouchInput>();
			cameraObject.AddComponent<MainMenuCamera>();
			AnimatorController cameraStates = new AnimatorController();
			// Every camera state gets its own MainMenuCameraEvents behaviour through this helper.
			AnimatorController.State CameraState(string name, float length, bool loop, string next = null)
			{
				return cameraStates.AddState(name, length, loop, next).AddBehaviour(new MainMenuCameraEvents());
			}
			// From the top idle, CameraState 1 leads down and 3 leads to the launch; the bottom
			// idle goes back up on 0. The two moves do not loop and name the opposite idle as
			// their next state after 1.2. CameraLaunch loops and has no transition out defined
			// here.
			CameraState("CameraTopFloorIdle", 1, true).AddTransition("CameraState", 1, "CameraTopToBottom").AddTransition("CameraState", 3, "CameraLaunch");
			CameraState("CameraTopToBottom", 1.2f, false, "CameraBottomFloorIdle");
			CameraState("CameraBottomFloorIdle", 1, true).AddTransition("CameraState", 0, "CameraBottomToTop");
			CameraState("CameraBottomToTop", 1.2f, false, "CameraTopFloorIdle");
			CameraState("CameraLaunch", 1, true);
			cameraObject.AddComponent<Animator>().runtimeAnimatorController = cameraStates;

			Add<EventSystem>("EventSystem", null);

			GameObject menu = Go("MainMenuController");
			MainMenuController controller = menu.AddComponent<MainMenuController>();
			menu.AddComponent<ScreenshotService>();
			MenuTutorialController tutorial = menu.AddComponent<MenuTutorialController>();
			// The tutorial component is added disabled. Its stages are filled below, and the
			// enabler next to it is given the prefs key and the value 00Tutorial to compare
			// against.
			tutorial.enabled = false;
			// Each table row becomes one TutorialStageInfo, with column 0 as the code name and
			// column 1 as the hint key. GetLength(0) is the row count, 14 here, so adding a row
			// needs no other change.
			tutorial.tutorialStages = Enumerable.Range(0, MenuTutorialStages.GetLength(0))
				.Select(i => new TutorialStageInfo { tutorialCodeName = MenuTutorialStages[i, 0], tutorialHintText = MenuTutorialStages[i, 1] }).ToArray();
			MenuTutorialEnabler enabler = menu.AddComponent<MenuTutorialEnabler>();
			enabler.prefsKeyToCheck = "ProjectV.CountryCompleted";
			enabler.prefsStringToExpect = "00Tutorial";
			controller.photoStudioPrefab = HostPrefab("PhotoStudio");
			controller.finishFogColor = Color.white;
			controller.finishFogStartDistance = 1;
			controller.finishFogEndDistance = 10;

			// The chained assignment hands the trolleys component to the controller and keeps it
			// local for the prefab and animated parts below.
			MenuTrolleysController trolleys = controller.trolleysController = Add<MenuTrolleysController>("Trolleys", null);
			trolleys.trolleyPrefab = HostPrefab("Trolley");
			trolleys.verticalTrolley = Animated("VerticalTrolley", null, "MechanizmGlownyDol").gameObject;
			trolleys.backgroundGears1 = Animated("BackgroundGears1", null, "GearsTurn");
			trolleys.backgroundGears2 = Animated("BackgroundGears2", null, "GearsTurn");
			trolleys.gliderStarter = Animated("GliderStarter", null, "GliderStart", 2).gameObject;
			Transform gates = Go("Gates").transform;
			// Two gates go under Gates. Each has a looping clip of length 1 and a second,
			// non-looping clip of length 1.5 added afterwards. gateObjects holds them left first,
			// then right.
			controller.gateObjects = new[] { "GateLeft", "GateRight" }.Select(name =>
			{
				Animation gate = Animated(name, gates, "BramaLoopAnim", 1, true);
				gate.AddClip("BramaOtwieraAnim", 1.5f);
				return gate.gameObject;
			}).ToArray();

			// A turning system gets a TransformRotationAnimator to 360 on Y over 1. Four of the
			// ten systems below turn, and the other six stay still.
			ParticleSystem Particles(string name, bool turning = false)
			{
				ParticleSystem particles = Add<ParticleSystem>(name, null);
				if (turning)
				{
					TransformRotationAnimator turn = particles.gameObject.AddComponent<TransformRotationAnimator>();
					turn.valueTo = new Vector3(0, 360, 0);
					turn.timeInSeconds = 1;
					turn.isReverse = false;
				}
				return particles;
			}
			ParticleSystem steam = Particles("SteamParticles"), partsGold = Particles("PartsGoldParticles", true),
				partsUnlock = Particles("PartsUnlockParticles", true), selectGold = Particles("SelectGoldParticles", true),
				shopGold = Particles("ShopGoldParticles", true), selectSmoke = Particles("SelectSmokeParticles"),
				fusion = Particles("UpgradeFusionParticles"), evolution = Particles("UpgradeEvolutionParticles"),
				energyFly = Particles("EnergyFlyParticles"), energyDestroy = Particles("EnergyDestroyParticles");

			// The canvas rect is sized 1280 by 720, and its Canvas renders against the menu camera
			// built above.
			GameObject canvasObject = UI("MainMenuCanvas");
			((RectTransform)canvasObject.transform).sizeDelta = new Vector2(1280, 720);
			canvasObject.AddComponent<Canvas>().worldCamera = camera;
			MainMenuCanvas canvas = canvasObject.AddComponent<MainMenuCanvas>();
			// CanvasInit has length 1 and the four others 0.5. No loop flag, next state or
			// transition is set for any of them here.
			AnimatorController canvasStates = new AnimatorController();
			canvasStates.AddState("CanvasInit", 1);
			foreach (string state in new[] { "MenuBuildEnter", "MenuBuildExit", "SelectCanvasExit", "BuildCanvasExit" })
				canvasStates.AddState(state, 0.5f);
			canvasObject.AddComponent<Animator>().runtimeAnimatorController = canvasStates;
			Transform c = canvasObject.transform;

			Transform top = UI("TopBar", c).transform;
			canvas.coinsText = Text("CoinsText", top);
			canvas.energyText = Text("EnergyText", top);
			canvas.scrapsText = Text("ScrapsText", top);
			canvas.nextEnergyProgress = UI("NextEnergyProgress", top);
			canvas.timeForNextEnergyText = Text("TimeText", canvas.nextEnergyProgress.transform);
			canvas.timeForNextEnergyProgress = Image("ProgressImage", canvas.nextEnergyProgress.transform);
			canvas.alwaysRotatingBigGear1 = RT("BigGear1", c);
			canvas.alwaysRotatingBigGear2 = RT("BigGear2", c);

			Transform bottom = UI("BottomMenu", c).transform;
			// Each bottom button calls On<Name>ButtonClicked on MainMenuCanvas; for example,
			// PlayButton calls OnPlayButtonClicked. Only Club differs and maps to
			// OnAdventureClubButtonClicked.
			foreach (string name in new[] { "Select", "Build", "Shop", "Upgrade", "Club", "Options", "Play", "Character" })
				Button(name + "Button", bottom, canvas, name == "Club" ? "OnAdventureClubButtonClicked" : "On" + name + "ButtonClicked");
			// Find depends on the name built in the loop above. If the two differ, Find returns
			// null for the three character images that follow.
			Transform character = bottom.Find("CharacterButton");
			canvas.characterEmily = (RectTransform)Image("CharacterEmily", character).transform;
			canvas.characterLawrence = (RectTransform)Image("CharacterLawrence", character).transform;
			canvas.characterUlula = (RectTransform)Image("CharacterUlula", character).transform;
			canvas.removeSelectedPartButton = Button("RemoveSelectedPartButton", bottom, canvas, "OnRemoveSelectedPartButtonClicked", null, false);
			// Overlay images for the bottom buttons start inactive unless asked, so only Select
			// starts active. Select and Build are stored on the canvas; the other four are passed
			// into their panels.
			RectTransform Pushed(string name, bool active = false)
			{
				return (RectTransform)Image(name + "PushedButtonImage", bottom, active).transform;
			}
			canvas.selectPushedButtonImage = Pushed("Select", true);
			canvas.buildPushedButtonImage = Pushed("Build");
			RectTransform shopPushed = Pushed("Shop"), upgradePushed = Pushed("Upgrade"), clubPushed = Pushed("Club"), optionsPushed = Pushed("Options");

			GliderSelectPanel(c, controller, selectGold, selectSmoke);
			GliderStatsPanel(c, controller);
			// The toolbox must exist before the shop and upgrade panels, because both receive it.
			PartsToolboxPanelController toolbox = canvas.partsToolboxPanelController = PartsToolbox(c, steam, partsGold, partsUnlock);
			toolbox.buyPartInfoPanel = BuyPartInfo(c);
			canvas.optionsPanel = OptionsPanel(c, optionsPushed);
			canvas.shopWindowPanel = ShopPanel(c, toolbox, shopPushed, shopGold);
			canvas.upgradeWindowPanel = UpgradePanel(c, toolbox, upgradePushed, fusion, evolution);
			canvas.playWindowPanel = PlayPanel(c, energyFly, energyDestroy);
			canvas.adventureClubWindowPanel = ClubPanel(c, clubPushed);
			canvas.characterSelectorPanel = CharacterPanel(c);
			tutorial.tutorialPanel = TutorialPanel(c);

			// This cover starts opaque and auto-starts a fade from 1 to 0 over 0.5, the reverse of
			// the loading scene's cover. It is built after every panel.
			Image cover = Image("BlackCover", c);
			cover.gameObject.AddComponent<CanvasGroup>().alpha = 1;
			UIAlphaAnimator fade = canvas.blackCover = cover.gameObject.AddComponent<UIAlphaAnimator>();
			fade.valueFrom = 1;
			fade.valueTo = 0;
			fade.timeInSeconds = 0.5f;
			fade.isReverse = false;
			fade.autoStart = true;
		}
	}
}
