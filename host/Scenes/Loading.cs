// Scene "Loading": the loader with the intro, the sound manager and analytics, which live on into the game.
using UnityEngine;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>
		/// Builds the loading scene from code in three groups: a sound manager whose clip fields
		/// are filled by name, one object holding the analytics components, and a canvas whose
		/// LoadingObject is given the intro panel controller and the cover that fades in.
		/// </summary>
		static void Loading()
		{
			SoundManager sound = Add<SoundManager>("SoundManager", null);
			sound.introClip = Clip("Intro", 9);
			sound.levelFinishedClip = Clip("LevelFinished");
			sound.menuAmbient = Clips("MenuAmbient", 1);
			sound.gameAmbient = Clips("GameAmbient", 7);
			sound.hudAudioClips = Clips("Hud", 14);
			sound.effectClips = Clips("Effect", 11);
			sound.windClips = Clips("Wind", 3);
			sound.coinClips = Clips("Coin", 1);
			sound.healthClips = Clips("Health", 1);
			sound.boostLoopClips = Clips("BoostLoop", 6);

			GameObject analytics = Go("AnalyticsController");
			// Both components sit on the same object, and the controller's field is set to the
			// second component in the same statement, so it needs no lookup later.
			analytics.AddComponent<AnalyticsController>().googleAnalytics = analytics.AddComponent<GoogleAnalyticsV4>();

			GameObject canvas = UI("LoadingCanvas");
			canvas.AddComponent<Canvas>();
			LoadingObject loading = canvas.AddComponent<LoadingObject>();

			GameObject intro = UI("IntroPanel", canvas.transform);
			// The chained assignment stores one controller both in LoadingObject and in the local
			// used below.
			IntroPanelController introPanel = loading.introPanelController = intro.AddComponent<IntroPanelController>();
			introPanel.textWriteAnimators = new TextWriteAnimator[3];
			// Slides are named Slide1 to Slide3 and keyed Intro.Slide1 to Intro.Slide3, so names
			// count from 1 while the array counts from 0. The array size and the loop bound must
			// change together.
			for (int i = 0; i < 3; i++)
			{
				Text slide = Text("Slide" + (i + 1), intro.transform);
				introPanel.textWriteAnimators[i] = slide.gameObject.AddComponent<TextWriteAnimator>();
				introPanel.textWriteAnimators[i].textKeySmartLocalization = "Intro.Slide" + (i + 1);
			}
			AnimatorController introController = new AnimatorController();
			introController.AddState("IntroIdle", 1, true);
			// Intro has length 9, does not loop and moves on to IntroEnd; its OnChangeSlide events
			// at 0, 3 and 6 give one event per slide.
			introController.AddState("Intro", 9, false, "IntroEnd").AddEvent(0, "OnChangeSlide").AddEvent(3, "OnChangeSlide").AddEvent(6, "OnChangeSlide")
				.AddBehaviour(new IntroCanvasBehaviourController());
			introController.AddState("IntroEnd", 1, true);
			intro.AddComponent<Animator>().runtimeAnimatorController = introController;

			Button("SkipButton", canvas.transform, loading, "OnSkipButtonClicked");
			Image cover = Image("BlackCover", canvas.transform);
			// The cover starts fully transparent and its animator runs alpha from 0 to 1 over 0.5,
			// so playing it darkens the screen; unlike the main menu cover, autoStart is not set
			// here.
			cover.gameObject.AddComponent<CanvasGroup>().alpha = 0;
			UIAlphaAnimator fade = loading.blackCover = cover.gameObject.AddComponent<UIAlphaAnimator>();
			fade.valueFrom = 0;
			fade.valueTo = 1;
			fade.timeInSeconds = 0.5f;
			fade.isReverse = false;
		}

		// The dialog every message of the game opens (UIHelper.CreateDialogWindow).
		static GameObject DialogWindow()
		{
			GameObject dialog = UI("DialogWindow");
			dialog.AddComponent<Canvas>();
			DialogWindowController controller = dialog.AddComponent<DialogWindowController>();
			Transform panel = UI("Panel", dialog.transform).transform;
			controller.infoText = Text("InfoText", panel);
			controller.buttonOk = Button("OkButton", panel, controller, "OnConfirmClick").gameObject;
			controller.buttonClose = Button("CloseButton", panel, controller, "OnCloseClick").gameObject;
			controller.buttonPositive = Button("PositiveButton", panel, controller, "OnPositiveClick", null, false).gameObject;
			controller.buttonNegative = Button("NegativeButton", panel, controller, "OnNegativeClick", null, false).gameObject;
			controller.buttonAction = Button("ActionButton", panel, controller, "OnActionButtonClick", null, false).gameObject;
			// The true argument includes inactive children, so a button that starts inactive still
			// gets its Label. The loop runs after all five buttons exist, so none is missed.
			foreach (Button b in panel.GetComponentsInChildren<Button>(true))
				Text("Label", b.transform);
			return dialog;
		}
	}
}
