// Resources prefabs: glider cockpits (menu and flying), parts, pilots, item pictures and the flight's effects.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
	public static partial class Scenes
	{
		static void ResourcePrefabs()
		{
			// Flight (GliderBaseController.FixedUpdate): cruise speed settles where 0.25 v = 2.2e-4 x resistance x v^3, lift
			// peaks near 14 m/s and is gone at 21.5 m/s, above 14 m/s the velocity turns toward the nose in proportion to
			// the lift. The tutorial build (resistance 4.1, lift 5.6) cruises at 16.7 m/s and sinks 0.5 m/s (level path, mass 1).
			// cockpit: resistance, lift, max health, booster slots
			var cockpits = new (string name, float resistance, float lift, float health, int boosters)[] {
				("C.Slipper", 1.1f, 1f, 100, 1), ("C.Eagle", 1.05f, 1.2f, 110, 1), ("C.Barrel", 1.2f, 0.8f, 160, 2),
				("C.Dragonfly", 1f, 1.3f, 100, 2), ("C.Grommet", 1.15f, 1f, 180, 2), ("C.Ribbon", 0.95f, 1.4f, 110, 2),
				("C.Flourish", 0.9f, 1.5f, 130, 2), ("C.Volatus", 0.85f, 1.8f, 150, 3), ("C.Falcon", 0.8f, 1.8f, 150, 3),
				("C.Butterfly", 0.9f, 2f, 120, 3) };
			// part: resistance (aerodynamics = 1/resistance), lift, steering, tipping, max health, wear (durability = health/wear)
			var parts = new (string name, float resistance, float lift, float steering, float tipping, float health, float wear)[] {
				("BW.Slipper", 0.6f, 1.8f, 0.3f, 0.08f, 80, 2), ("BW.SlipperBad", 0.7f, 1.5f, 0.25f, 0.1f, 60, 4),
				("BW.Volatus", 0.5f, 2.4f, 0.35f, 0.05f, 140, 1), ("BW.Falcon", 0.45f, 2.3f, 0.45f, 0.05f, 120, 1),
				("SW.Slipper", 0.45f, 0.8f, 0.35f, 0.05f, 60, 2), ("SW.Volatus", 0.38f, 1.2f, 0.45f, 0.03f, 110, 1),
				("SW.Falcon", 0.35f, 1.1f, 0.55f, 0.03f, 100, 1), ("S.Slipper", 0.35f, 0.3f, 0.6f, 0, 60, 2),
				("S.Volatus", 0.3f, 0.4f, 0.8f, 0, 110, 1), ("S.Falcon", 0.28f, 0.4f, 0.9f, 0, 100, 1) };
			// boost: component, power (speed: push along the booster; magnet: pull speed; wind: push of a driven wind), fuel, use per second, field radius
			var boosts = new (string name, BoostType type, Type component, float power, float fuel, float usage, float radius)[] {
				("speedBoost", BoostType.SpeedBoost, typeof(BoostBaseController), 20, 40, 10, 0),
				("magnetBoost", BoostType.MagnetBoost, typeof(MagnetBoost), 20, 50, 10, 12),
				("windBoost", BoostType.WindBoost, typeof(WindBoost), 15, 50, 10, 15),
				("fireBoost", BoostType.FireBoost, typeof(FireBoost), 10, 60, 10, 10),
				("electricBoost", BoostType.ElectricBoost, typeof(ElectricBoost), 15, 50, 10, 12),
				("waterBoost", BoostType.WaterBoost, typeof(WaterBoost), 10, 60, 10, 10) };

			// Part shapes: a wing reaches out along -x from its slot (a right slot mirrors it), a stabilizer likewise (its slot stands it up).
			Bounds Shape(string name)
			{
				if (name.StartsWith("BW.")) return new Bounds(new Vector3(-1.5f, 0, 0), new Vector3(3, 0.1f, 1));
				if (name.StartsWith("SW.")) return new Bounds(new Vector3(-0.8f, 0, 0), new Vector3(1.6f, 0.08f, 0.6f));
				if (name.StartsWith("S.")) return new Bounds(new Vector3(-0.5f, 0, -0.2f), new Vector3(1, 0.06f, 0.6f));
				return new Bounds(Vector3.zero, new Vector3(0.3f, 0.3f, 0.8f));
			}

			GameObject Cockpit(string name, float resistance, float lift, float health, int boosters, bool menu)
			{
				GameObject root = Go(name);
				GliderCockpit cockpit = root.AddComponent<GliderCockpit>();
				cockpit.resistanceFactor = resistance;
				cockpit.liftFactor = lift;
				cockpit.maxHealth = health;
				// the flying cockpit is hit as the glider's body (cockpit damage, wind and fire zones); in the menu a tap must hit a slot
				if (!menu) root.AddComponent<BoxCollider>().size = new Vector3(0.8f, 0.8f, 2.2f);
				List<GliderSlots> groups = new List<GliderSlots>();
				void Group(GliderSlotGroup group, Vector3 euler, Bounds shape, params Vector3[] positions)
				{
					GliderSlots slots = new GliderSlots { slotGroup = group, slots = new Transform[positions.Length] };
					for (int i = 0; i < positions.Length; i++)
					{
						Transform slot = slots.slots[i] = Go(group.ToString() + i, root.transform).transform;
						slot.localPosition = positions[i];
						slot.localEulerAngles = euler;
						if (menu)
						{
							BoxCollider box = slot.gameObject.AddComponent<BoxCollider>();
							box.center = positions[i].x > 0 ? Vector3.Scale(shape.center, new Vector3(-1, 1, 1)) : shape.center;
							box.size = shape.size;
						}
						Go("Placeholder", slot).AddComponent<MeshRenderer>();
					}
					groups.Add(slots);
				}
				Group(GliderSlotGroup.FrontLeftWings, Vector3.zero, Shape("BW."), new Vector3(-0.4f, 0, 0.3f));
				Group(GliderSlotGroup.FrontRightWings, Vector3.zero, Shape("BW."), new Vector3(0.4f, 0, 0.3f));
				Group(GliderSlotGroup.BackLeftWings, Vector3.zero, Shape("SW."), new Vector3(-0.25f, 0, -1.2f));
				Group(GliderSlotGroup.BackRightWings, Vector3.zero, Shape("SW."), new Vector3(0.25f, 0, -1.2f));
				// the fin stands up (GliderCockpit.Update keeps it at z -90): no lift, steering only (GliderPart.Lift/Steering)
				Group(GliderSlotGroup.BackStabilizers, new Vector3(0, 0, -90), Shape("S."), new Vector3(0, 0.2f, -1.5f));
				Vector3[] boosterPositions = new Vector3[boosters];
				for (int i = 0; i < boosters; i++)
					boosterPositions[i] = new Vector3(0.4f * i - 0.2f * (boosters - 1), -0.35f, -0.5f);
				Group(GliderSlotGroup.Boosters, Vector3.zero, Shape("boost"), boosterPositions);
				cockpit.gliderSlots = groups.ToArray();
				(cockpit.cameraPivotPoint = Go("CameraPivot", root.transform).transform).localPosition = new Vector3(0, 1.2f, -4.5f);
				(cockpit.pilotPivotPoint = Go("PilotPivot", root.transform).transform).localPosition = new Vector3(0, 0.3f, 0);
				return root;
			}

			GameObject Part(string name, float resistance, float lift, float steering, float tipping, float health, float wear)
			{
				GameObject go = Go(name);
				GliderPart part = go.AddComponent<GliderPart>();
				part.resistanceBaseFactor = resistance;
				part.liftBaseFactor = lift;
				part.steeringFactor = steering;
				part.tippingForceFactor = tipping;
				part.maxHealth = health;
				part.wearFactor = wear;
				Bounds shape = Shape(name);
				BoxCollider box = go.AddComponent<BoxCollider>();
				box.center = shape.center;
				box.size = shape.size;
				go.AddComponent<MeshFilter>().mesh = new Mesh { bounds = shape };
				go.AddComponent<MeshRenderer>();
				return go;
			}

			// A picture of an item (part list, rewards, shop): the reward code reads its type and the prefab's name.
			GameObject Picture(string name, ItemType? type)
			{
				GameObject go = UI(name);
				go.AddComponent<Image>();
				if (type != null) go.AddComponent<ItemControllerComponent>().item = new ItemController { type = type.Value };
				return go;
			}

			foreach (var c in cockpits)
			{
				Engine.DefinePrefab("GliderParts/menu" + c.name, () => Cockpit("menu" + c.name, c.resistance, c.lift, c.health, c.boosters, true));
				Engine.DefinePrefab("GliderParts/" + c.name, () => Cockpit(c.name, c.resistance, c.lift, c.health, c.boosters, false));
			}
			foreach (var p in parts)
				Engine.DefinePrefab("GliderParts/" + p.name, () => Part(p.name, p.resistance, p.lift, p.steering, p.tipping, p.health, p.wear));
			foreach (var b in boosts)
				Engine.DefinePrefab("GliderParts/" + b.name, () =>
				{
					GameObject go = Part(b.name, 0.35f, 0, 0, 0, 80, 2);
					BoostBaseController boost = (BoostBaseController)go.AddComponent(b.component);
					boost.boostType = b.type;
					boost.boostPower = b.power;
					boost.boostFuel = b.fuel;
					boost.boostFuelUsage = b.usage;
					if (boost is BoostImpulsableController) ((BoostImpulsableController)boost).boostRadius = b.radius;
					return go;
				});
			Engine.DefinePrefab("GliderParts/EmptySlotCloth", () => Go("EmptySlotCloth"));
			foreach (string pilot in Enum.GetNames(typeof(GameCharacter)))
				Engine.DefinePrefab("Characters/" + pilot, () => Go(pilot));

			foreach (var p in parts)
				Engine.DefinePrefab("GliderPartImages/" + p.name, () => Picture(p.name, ItemType.PART));
			foreach (var b in boosts)
				Engine.DefinePrefab("GliderPartImages/" + b.name, () => Picture(b.name, ItemType.BOOSTER));
			Engine.DefinePrefab("GliderPartImages/G.Volatus", () => Picture("G.Volatus", ItemType.GLIDER));
			foreach (ItemType currency in new[] { ItemType.GOLD, ItemType.SCRAP, ItemType.ENERGY })
				Engine.DefinePrefab("OtherImages/" + currency.ToString().ToLower(), () => Picture(currency.ToString().ToLower(), currency));
			foreach (string item in new[] { "gold_pack_small", "gold_pack_large", "scrap_pack_small", "scrap_pack_large", "energy_small", "energy_large" })
				Engine.DefinePrefab("ShopImages/" + item, () => Picture(item, null));
			Engine.DefinePrefab("UI/LockAnimation", () => Picture("LockAnimation", null));
			Engine.DefinePrefab("UI/CheckpointIcon", () => Picture("CheckpointIcon", null));

			// What a flying glider brings along (GliderBaseController.OnSpawn, OnInitGliderParts).
			Engine.DefinePrefab("GliderFX/BoostRadiusFX", () =>
			{
				GameObject go = Go("BoostRadiusFX");
				BoostRadiusFXController fx = go.AddComponent<BoostRadiusFXController>();
				fx.effectFire = Go("EffectFire", go.transform, false);
				fx.effectMagnet = Go("EffectMagnet", go.transform, false);
				fx.effectWind = Go("EffectWind", go.transform, false);
				fx.effectElectric = Go("EffectElectric", go.transform, false);
				fx.effectWater = Go("EffectWater", go.transform, false);
				return go;
			});
			Engine.DefinePrefab("ParticlesPool", () =>
			{
				GameObject go = Go("ParticlesPool");
				go.AddComponent<ParticlesPool>();
				Fill(go);
				// one-shot bursts, so an instance is free again once played out
				foreach (ParticleSystem particles in go.GetComponentsInChildren<ParticleSystem>(true))
				{
					ParticleSystem.MainModule main = particles.main;
					main.loop = false;
					main.duration = 1;
				}
				return go;
			});
			Engine.DefinePrefab("GliderTrail", () =>
			{
				GameObject go = Go("GliderTrail");
				GliderTrailController trail = go.AddComponent<GliderTrailController>();
				// off until a lifting front wing turns it on
				(trail.leftTrail = Add<TrailRenderer>("LeftTrail", go.transform)).enabled = false;
				(trail.rightTrail = Add<TrailRenderer>("RightTrail", go.transform)).enabled = false;
				return go;
			});
			Engine.DefinePrefab("SecretRewardPopup", () =>
			{
				GameObject go = UI("SecretRewardPopup");
				go.AddComponent<Canvas>();
				SecretRewardPopupController popup = go.AddComponent<SecretRewardPopupController>();
				popup.header = Text("Header", go.transform);
				Transform reward = popup.rewardContainer = (RectTransform)UI("RewardContainer", go.transform).transform;
				Image("FrontPlate", reward);
				Image("Symbol", reward);
				popup.rewardName = Text("SecretRewardName", reward);
				popup.countValue = Text("CountText", UI("Count", reward).transform);
				return go;
			});
		}
	}
}
