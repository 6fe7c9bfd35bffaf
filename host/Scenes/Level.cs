// The country levels (00Tutorial, 01Germany, ...): one builder for the path, the pickups, the gates and the flight's prefabs (canvas in LevelCanvas.cs).
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using Torroto;
using UnityEngine;
using UnityEngine.EventSystems;
using static Host.Build;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>
		/// This array is indexed by a country's place in MenuCountries: country i's secret pickup
		/// gives the part named at i.
		/// </summary>
		static readonly string[] BoostNames = { "speedBoost", "magnetBoost", "windBoost", "fireBoost", "electricBoost", "waterBoost" };

		static void LevelPrefabs()
		{
			// Each definition is a factory for the named prefab.
			Engine.DefinePrefab("Host/Glider", () => Glider(false));
			Engine.DefinePrefab("Host/GliderPrebuilt", () => Glider(true));
			for (int i = 1; i <= 6; i++)
			{
				// id is declared inside the loop, so each closure keeps its own Blueprint number.
				string id = "Blueprint" + i;
				Engine.DefinePrefab("Host/" + id, () =>
				{
					GameObject blueprint = UI(id);
					blueprint.AddComponent<UnityEngine.UI.Image>();
					blueprint.AddComponent<ItemControllerComponent>().item = new ItemController { type = ItemType.BLUEPRINT };
					return blueprint;
				});
			}
			Engine.DefinePrefab("Host/RewardParticles", () => Go("RewardParticles").AddComponent<ParticleSystem>().gameObject);
		}

		// The flying glider: the game builds it from the current build at spawn; the prebuilt one (a level entered before
		// any menu) carries the tutorial glider in its slots.
		static GameObject Glider(bool prebuilt)
		{
			GameObject glider = Go(prebuilt ? "GliderPrebuilt" : "Glider");
			GliderBaseController controller = glider.AddComponent<GliderBaseController>();
			controller.Speed = 15;
			controller.RotationSpeed = 9;
			Rigidbody body = glider.AddComponent<Rigidbody>();
			body.useGravity = false;
			// Only the prebuilt glider is built with parts. The plain one is just the controller
			// and the body.
			if (!prebuilt) return glider;
			// Each part is instantiated into slot 0 of the first matching slot group of the
			// cockpit. First throws if the cockpit has no such group.
			GliderCockpit cockpit = Object.Instantiate((GameObject)Resources.Load("GliderParts/C.Slipper"), glider.transform).GetComponent<GliderCockpit>();
			foreach (var (group, part) in new[] { (GliderSlotGroup.FrontLeftWings, "BW.SlipperBad"), (GliderSlotGroup.FrontRightWings, "BW.SlipperBad"),
				(GliderSlotGroup.BackLeftWings, "SW.Slipper"), (GliderSlotGroup.BackRightWings, "SW.Slipper"), (GliderSlotGroup.BackStabilizers, "S.Slipper"), (GliderSlotGroup.Boosters, "speedBoost") })
				Object.Instantiate((GameObject)Resources.Load("GliderParts/" + part), cockpit.gliderSlots.First(s => s.slotGroup == group).slots[0], false);
			return glider;
		}

		static int ChapterCount(string scene)
		{
			XmlDocument config = new XmlDocument();
			config.LoadXml(((TextAsset)Resources.Load("GameConfig")).text);
			// This counts the chapter nodes of the country whose name attribute equals the scene
			// name, parsing GameConfig again on every call. A scene with no entry gives 0.
			return config.SelectNodes("config/countries/country[@name='" + scene + "']/chapter").Count;
		}

		static Reward Prize(string item, int value, bool random = false, int distance = 0)
		{
			return new Reward { item = (GameObject)Resources.Load(item), value = value, isRandom = random, distanceRequired = distance };
		}

		static void Level(string scene)
		{
			bool tutorial = scene == "00Tutorial";
			// Stripping the digits turns "01Germany" into "Germany", which prefixes the pickup
			// names.
			string country = Regex.Replace(scene, @"\d", "");
			// For a scene not in MenuCountries this is -1, so its finish gold comes to 100 - 100 =
			// 0.
			int countryIndex = System.Array.IndexOf(MenuCountries, scene);
			int chapters = ChapterCount(scene);
			int chapterLength = scene == "06England" ? 600 : 200;
			// England's chapters are 600 m and the others 200 m, so four 200 m chapters make an
			// 800 m path.
			int length = chapters * chapterLength;
			// the path runs level; the tutorial glider sinks about 3 m per 100 m on it (others less), the pickups lie on that glide
			float height = length > 600 ? 100 : 50;
			// Glide drops 0.03 m per metre past from. At height 50, Glide(0, 90) lies at y 47.3.
			Vector3 Glide(float x, float z, float from = 0) { return new Vector3(x, height - 0.03f * (z - from), z); }
			// The gate box is centred at the path's height, so its height of twice that spans from
			// the ground to 2 × height. It is 60 m wide and 4 m deep.
			Vector3 gate = new Vector3(60, 2 * height, 4);

			GameObject camera = Go("Main Camera");
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>().farClipPlane = 1000;
			camera.AddComponent<GameCamera>();
			camera.AddComponent<TouchInput>();
			Add<EventSystem>("EventSystem", null);

			// a straight path, a node every 100 m; the glider changes segment in a node's trigger (ground to twice the height)
			Transform path = Go("Path").transform;
			// There is one node per 100 m plus the end: 800 m gives 9 nodes, at z 0 to 800.
			BezierPath[] nodes = new BezierPath[length / 100 + 1];
			for (int k = 0; k < nodes.Length; k++)
			{
				nodes[k] = Add<BezierPath>("Node" + k.ToString("00"), path);
				nodes[k].transform.position = new Vector3(0, height, 100 * k);
				Box(nodes[k].gameObject, gate, true);
			}
			// Linking runs in a second pass so both neighbours already exist. The end nodes get
			// empty arrays, not null.
			for (int k = 0; k < nodes.Length; k++)
			{
				nodes[k].controlPoint.prevPoints = k > 0 ? new[] { nodes[k - 1] } : new BezierPath[0];
				nodes[k].controlPoint.nextPoints = k < nodes.Length - 1 ? new[] { nodes[k + 1] } : new BezierPath[0];
			}
			// The ground is 10 m thick and centred at -5, so its top is at y 0. It reaches 500 m
			// past each end of the path.
			Box(Go("Ground"), new Vector3(1000, 10, length + 1000), false).transform.position = new Vector3(0, -5, length / 2f);
			// beside the path: a hard turn to the right ends head-on against it
			Box(Go("Rock"), new Vector3(130, 2 * height, 20), false).transform.position = new Vector3(85, height, 160);

			GameObject gameplay = Go("GameplayController");
			gameplay.tag = "GameplayController";
			GameplayController controller = gameplay.AddComponent<GameplayController>();
			controller.dynamicGliderObject = HostPrefab("Glider");
			controller.gliderObject = HostPrefab("GliderPrebuilt");
			LevelController level = gameplay.AddComponent<LevelController>();
			level.debugStartSpline = nodes[0];
			level.mainGameFinishSpline = nodes[nodes.Length - 1];
			// Scrap unlocks at 200 m and gold at 600 m. The random part has no distance, and one
			// random reward is drawn.
			level.rewardsAvailable = new[] { Prize("OtherImages/scrap", 5, false, 200), Prize("OtherImages/gold", 50, false, 600), Prize("GliderPartImages/SW.Slipper", 1, true) };
			level.randomRewardsCount = 1;
			// Finish gold grows with the country index: index 2 gives 300.
			level.rewardsFinishLevel = new[] { Prize("OtherImages/gold", 100 + 100 * countryIndex), Prize("GliderPartImages/BW.Slipper", 2) };
			if (scene == "03France")
				level.rewardsFinishLevel = level.rewardsFinishLevel.Append(Prize("GliderPartImages/G.Volatus", 1)).ToArray();

			Transform challenges = Go("Challenges").transform;
			level.levelChapters = new LevelChapter[chapters];
			for (int i = 0; i < chapters; i++)
			{
				// A chapter starts at the node at its distance. Chapter 2 of 200 m chapters is
				// nodes[4], and chapter 1 of 600 m chapters is nodes[6].
				BezierPath start = nodes[i * chapterLength / 100];
				GameObject parent = Go("Chapter" + i, challenges, false);
				// Only chapter 0 gets a challenge; every other chapter gets an empty array. The
				// chapter and challenge parents start inactive.
				level.levelChapters[i] = new LevelChapter { mainGameStartSpline = start, challengesChapterParent = parent, levelChallenges = new LevelChallenge[i == 0 ? 1 : 0] };
				for (int j = 0; j < level.levelChapters[i].levelChallenges.Length; j++)
				{
					GameObject challenge = Go("Challenge" + j, parent.transform, false);
					for (int c = 0; c < 3; c++)
						Pickup<PickupObjectController>(country + "Ch" + i + "Coin" + j + "_" + c, challenge.transform, EPickupType.Coin, 1, Glide(-4, i * chapterLength + 30 + 5 * c, i * chapterLength));
					level.levelChapters[i].levelChallenges[j] = new LevelChallenge { challengeParent = challenge, challengeStartSpline = start, rewardsAvailable = new[] { Prize("OtherImages/gold", 100) } };
				}
			}

			Transform checkpoints = Go("Checkpoints").transform;
			// There is one checkpoint per chapter boundary, 10 m before it. With 200 m chapters,
			// checkpoint 0 is at z 190. The last chapter ends at the finish gate instead.
			for (int i = 0; i < chapters - 1; i++)
			{
				CheckpointController checkpoint = Box(Go("Checkpoint" + i, checkpoints), gate, true).AddComponent<CheckpointController>();
				checkpoint.transform.position = new Vector3(0, height, (i + 1) * chapterLength - 10);
				checkpoint.checkpointType = ECheckpointType.Chapter;
				checkpoint.chapterNumber = i;
			}
			FinishGateController finish = Box(Go("FinishGate"), gate, true).AddComponent<FinishGateController>();
			// The finish sits 10 m before the path's end.
			finish.transform.position = new Vector3(0, height, length - 10);
			(finish.finishCameraPosition = Go("FinishCamera", finish.transform).transform).localPosition = new Vector3(20, 8, 20);
			finish.delayTime = 4;
			finish.finishAnimationTime = 3;

			Transform pickups = Go("Pickups").transform;
			for (int i = 0; i < 10; i++)
				Pickup<PickupObjectController>(country + "Coin" + i.ToString("00"), pickups, EPickupType.Coin, 1, Glide(0, 20 + 5 * i));
			Pickup<HealthPackController>("HealthPack", pickups, EPickupType.Health, 25, Glide(0, 90));
			for (int i = 0; i < (tutorial ? 1 : 6); i++)
				Pickup<FuelPickupController>(((BoostType)i).ToString().Replace("Boost", "Fuel"), pickups, EPickupType.SpeedFuel + i, 5, Glide(0, 100 + 5 * i));
			if (!tutorial)
			{
				for (int i = 0; i < 2; i++)
					Pickup<PickupObjectController>(country + "Scrap" + i, pickups, EPickupType.Scrap, 3, Glide(0, 75 + 5 * i));
				for (int i = 0; i < 3; i++)
					Pickup<PickupObjectController>(country + "MagnetCoin" + i, pickups, EPickupType.Coin, 1, Glide(8, 130 + 5 * i));
				Pickup<SecretPickupObjectController>(country + "Secret", pickups, EPickupType.Secret, 1, Glide(0, 160)).rewards = new[] { Prize("GliderPartImages/" + BoostNames[countryIndex], 1) };
				// England holds blueprints 5 and 6, and every other country holds the one at its
				// own index. Each loads the matching Host/Blueprint prefab.
				int[] blueprints = scene == "06England" ? new[] { 5, 6 } : new[] { countryIndex };
				for (int b = 0; b < blueprints.Length; b++)
					Pickup<SecretPickupObjectController>(country + "Blueprint" + blueprints[b], pickups, EPickupType.Blueprint, 1, Glide(0, 175 + 10 * b)).rewards = new[] { Prize("Host/Blueprint" + blueprints[b], 1) };

				// what the boosts' fields act on, in chapter 1, from the ground up to twice the path's height
				Transform environment = Go("Environment").transform;
				EnvironmentDamageble Hazard(string name, EnvironmentDamagebleType type, float z)
				{
					EnvironmentDamageble hazard = Box(Go(name, environment), new Vector3(10, 2 * height, 4), true).AddComponent<EnvironmentDamageble>();
					// Hazards are placed from chapter 1's start: with 200 m chapters, the fire
					// hazard is at z 250.
					hazard.transform.position = new Vector3(0, height, chapterLength + z);
					hazard.type = type;
					hazard.damage = 10;
					return hazard;
				}
				Hazard("FireHazard", EnvironmentDamagebleType.Fire, 50);
				Hazard("WaterHazard", EnvironmentDamagebleType.Water, 70).tag = "Water";
				// blows up (its forward)
				GameObject wind = Box(Go("WindGust", environment), new Vector3(20, 20, 2 * height), true);
				wind.AddComponent<EnvironmentBoost>();
				wind.transform.position = new Vector3(0, height, chapterLength + 110);
				// A rotation of -90 about x turns the gust's forward upward. Its long local z axis
				// then stands vertical, spanning 2 × height.
				wind.transform.rotation = Quaternion.Euler(-90, 0, 0);
				GameObject electric = Box(Go("ElectricSwitch", environment), new Vector3(4, 2 * height, 4), true);
				electric.transform.position = new Vector3(10, height, chapterLength + 150);
				// The lamp starts inactive under its switch.
				electric.AddComponent<EnvironmentElectricTrigger>().poweredObjects = new[] { Go("PoweredLamp", electric.transform, false) };
			}

			GameplayMainCanvas canvas = GameplayCanvas(camera.GetComponent<Camera>(), chapters);

			if (tutorial)
			{
				gameplay.AddComponent<TutorialHelper>().summaryPanelController = canvas.summaryController;
				// This lookup only finds TutorialPanel as a direct child of the canvas.
				GameObject panel = canvas.transform.Find("TutorialPanel").gameObject;
				Transform triggers = Go("TutorialTriggers").transform;
				void Lesson(string name, float z, BoostType? boost, params string[] stages)
				{
					GameObject trigger = Box(Go(name, triggers), gate, true);
					trigger.transform.position = new Vector3(0, height, z);
					TutorialTrigger check = trigger.AddComponent<TutorialTrigger>();
					// Requirements are checked only for a lesson with a boost. Otherwise the
					// SpeedBoost default is stored but not checked.
					check.checkRequirements = boost != null;
					check.checkBoostExistence = boost ?? BoostType.SpeedBoost;
					MenuTutorialController lesson = trigger.AddComponent<MenuTutorialController>();
					// The lesson controller starts disabled.
					lesson.enabled = false;
					lesson.tutorialPanel = panel;
					// Only the first stage carries a hint key, so "TutorialSteer" gives
					// "Tutorial.Steer".
					lesson.tutorialStages = stages.Select((s, i) => new TutorialStageInfo { tutorialCodeName = s, tutorialHintText = i == 0 ? "Tutorial." + name.Replace("Tutorial", "") : "" }).ToArray();
				}
				// stage ids are global in the save: the third token keeps them apart from the menu's
				// after a crash the tutorial level starts over (its summary shown a moment)
				Lesson("TutorialSteer", 10, null, "info_steer_U", "save", "waitforglidercrash", "delay_2", "switchlevel_00Tutorial");
				// The boost lesson waits for the SpeedBoost trigger event.
				Lesson("TutorialBoost", 60, BoostType.SpeedBoost, "waitforeventtrigger_SpeedBoost_B", "save", "stop");
				Lesson("TutorialPickups", 120, null, "info_pickups_E", "save", "stop");
			}
		}

		static GameObject Box(GameObject go, Vector3 size, bool trigger)
		{
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.size = size;
			box.isTrigger = trigger;
			return go;
		}

		static T Pickup<T>(string name, Transform parent, EPickupType type, float value, Vector3 position) where T : PickupObjectController
		{
			GameObject go = Box(Go(name, parent), new Vector3(2, 6, 2), true);
			go.transform.position = position;
			T pickup = go.AddComponent<T>();
			pickup.pickupType = type;
			pickup.value = value;
			pickup.containerToHide = Go("Model", go.transform);
			pickup.containerToHide.AddComponent<MeshRenderer>();
			return pickup;
		}
	}
}
