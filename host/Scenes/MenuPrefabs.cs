// Prefabs the menu's inspector fields point at (kept outside Resources): trolley, photo studio, list items, gacha canvas.
using UnityEngine;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>
		/// Loads a prefab by its path under Host/, the same prefix Register gives the menu prefabs;
		/// Resources.Load returns null when nothing is found at that path.
		/// </summary>
		static GameObject HostPrefab(string name)
		{
			return (GameObject)Resources.Load("Host/" + name);
		}

		// One of the three platforms of the workshop; the glider sits on GliderPivot, the build floor turns DummyZebatkaGlowna.
		static GameObject Trolley()
		{
			GameObject trolley = Go("Trolley");
			Animation rolls = trolley.AddComponent<Animation>();
			// The left and right clips shift the trolley 10 units along x, one each way from its
			// origin; the third clip has no position curve.
			rolls.AddClip("MechanizmGlownyLewo", 1).SetPositionCurve(Vector3.zero, new Vector3(-10, 0, 0));
			rolls.AddClip("MechanizmGlownyPrawo", 1).SetPositionCurve(Vector3.zero, new Vector3(10, 0, 0));
			rolls.AddClip("MechanizmGlownyDol", 1);
			// Nests the gear three levels deep: trolley, then DummyPunktCentralny, then
			// wozekGlowny, then DummyZebatkaGlowna.
			Transform gear = Go("DummyZebatkaGlowna", Go("wozekGlowny", Go("DummyPunktCentralny", trolley.transform).transform).transform).transform;
			TransformRotationAnimator turn = gear.gameObject.AddComponent<TransformRotationAnimator>();
			// Rotates the gear to 360 degrees about z over 1 second, forward only.
			turn.valueTo = new Vector3(0, 0, 360);
			turn.timeInSeconds = 1;
			turn.isReverse = false;
			// GliderPivot is a child of the gear, so a glider placed on it turns with the gear.
			Go("GliderPivot", gear);
			return trolley;
		}

		static GameObject PhotoStudio()
		{
			return Go("PhotoStudio");
		}

		// The evolution plates and fusion stars of a part's picture (UIHelper.SetEvolutionUILook).
		static void Plates(Transform item)
		{
			// Each plate gets Evolution0 shown and Evolution1 hidden.
			foreach (string plate in new[] { "Backplate", "FrontPlate" })
			{
				Transform t = UI(plate, item).transform;
				Image("Evolution0", t);
				Image("Evolution1", t, false);
			}
			Stars(item);
		}

		static void Stars(Transform item)
		{
			Transform stars = UI("Stars", item).transform;
			// Builds three stars, Star0 to Star2, each with a hidden Collected image.
			for (int i = 0; i < 3; i++)
				Image("Collected", Image("Star" + i, stars).transform, false);
		}

		// A part in a list: toolbox button, upgrade price item, postcard and gacha reward.
		static GameObject PartButton()
		{
			GameObject button = UI("PartButton");
			button.AddComponent<Button>();
			Image("Symbol", button.transform);
			Text("PartNameText", button.transform);
			Text("CountText", UI("Count", button.transform).transform);
			// The three status icons start hidden.
			foreach (string icon in new[] { "PlusIcon", "UnlockIcon", "CheckIcon" })
				Image(icon, button.transform, false);
			Plates(button.transform);
			return button;
		}

		static GameObject ShopItem()
		{
			GameObject item = UI("ShopItem");
			Image("Symbol", item.transform);
			Text("ItemNameText", item.transform);
			// BuyButton is given no target and no method, unlike OkButton in GachaCanvas.
			Transform buy = Button("BuyButton", item.transform, null, null).transform;
			Text("PriceText", buy);
			Image("Frame", buy);
			Transform icons = UI("CurrencyIcons", buy).transform;
			// Gold, Scrap and Energy all start hidden under CurrencyIcons.
			foreach (string currency in new[] { "Gold", "Scrap", "Energy" })
				Image(currency, icons, false);
			Plates(item.transform);
			return item;
		}

		static GameObject ListSelector()
		{
			GameObject selector = UI("ListSelector");
			selector.AddComponent<Image>();
			return selector;
		}

		static GameObject RankItem()
		{
			GameObject item = UI("RankItem");
			foreach (string text in new[] { "tfPosition", "tfName", "tfScore" })
				Text(text, item.transform);
			Image("bg", item.transform);
			// The userSelector highlight starts hidden.
			Image("userSelector", item.transform, false);
			Image("Avatar", item.transform);
			return item;
		}

		static GameObject GachaCanvas()
		{
			GameObject gacha = UI("GachaCanvas");
			gacha.AddComponent<Canvas>();
			GachaCanvasController controller = gacha.AddComponent<GachaCanvasController>();
			// The reward template is loaded through Resources rather than built here, so
			// Host/PartButton must already be defined.
			controller.rewardTemplate = HostPrefab("PartButton");
			// Five reward slots, numbered 1 to 5, Reward1 to Reward5.
			for (int i = 1; i <= 5; i++)
				UI("Reward" + i, gacha.transform);
			controller.starBoxContainer = UI("StarBoxContainer", gacha.transform).transform;
			Add<MeshRenderer>("StarBox", controller.starBoxContainer);
			// Wires OkButton to the controller's OnOkClick.
			Button("OkButton", gacha.transform, controller, "OnOkClick");
			// placed in front of an orthographic camera (the selfie zone)
			foreach (string particles in new[] { "ChestParticles", "BackParticles" })
				Add<ParticleSystem>(particles, gacha.transform);
			AnimatorController chest = new AnimatorController();
			chest.AddState("ChestIdle", 1, true);
			// ChestOpen lasts 4 and fires OnAnimationReady at 3.5, half a unit before it ends.
			chest.AddState("ChestOpen", 4).AddEvent(3.5f, "OnAnimationReady");
			gacha.AddComponent<Animator>().runtimeAnimatorController = chest;
			return gacha;
		}
	}
}
