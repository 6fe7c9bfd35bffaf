/*
 * Applies one reward to the saved game according to the item type on its controller. Gold, scrap
 * and max energy add the reward value to the stored total. Energy is raised only while below the
 * maximum and is clamped to that maximum. Parts are added to equipment, blueprints are marked
 * collected and cockpits are unlocked by item name. Gliders go through SaveGachaGlider instead,
 * and types matching no branch are ignored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Torroto;

public class GachaSaver
{
	public static void SaveGachaRewards(ItemControllerComponent rewardItemController, Reward reward)
	{
		if (rewardItemController.item.type == ItemType.PART)
		{
			SaveGameController.instance.AddPartToEquipment(reward.item.name, reward.value);
		}
		else if (rewardItemController.item.type == ItemType.GOLD)
		{
			long goldValue = SaveGameController.instance.GetGoldValue();
			SaveGameController.instance.SaveGoldValue(goldValue + reward.value);
		}
		else if (rewardItemController.item.type == ItemType.ENERGY_MAX)
		{
			long maxEnergyValue = SaveGameController.instance.GetMaxEnergyValue();
			SaveGameController.instance.SaveMaxEnergyValue(maxEnergyValue + reward.value);
		}
		else if (rewardItemController.item.type == ItemType.ENERGY)
		{
			// Example: energy 8, max 10 and a reward of 5 saves 10. Energy already at or above the
			// maximum is left unchanged.
			if (SaveGameController.instance.GetEnergyValue() < SaveGameController.instance.GetMaxEnergyValue())
			{
				SaveGameController.instance.SaveEnergyValue((int)Mathf.Clamp(SaveGameController.instance.GetEnergyValue() + reward.value, 0f, SaveGameController.instance.GetMaxEnergyValue()));
			}
		}
		else if (rewardItemController.item.type == ItemType.SCRAP)
		{
			long scrapValue = SaveGameController.instance.GetScrapValue();
			SaveGameController.instance.SaveScrapValue(scrapValue + reward.value);
		}
		else if (rewardItemController.item.type == ItemType.BLUEPRINT)
		{
			SaveGameController.instance.SetBlueprintCollected(reward.item.name);
		}
		else if (rewardItemController.item.type == ItemType.COCKPIT)
		{
			SaveGameController.instance.UnlockNewCockpit(reward.item.name);
		}
	}
	public static void SaveGachaGlider(ItemControllerComponent rewardItemController, Reward reward, List<Reward> gliderParts = null)
	{
		if (rewardItemController.item.type == ItemType.GLIDER)
		{
			// A value of 0 targets index count − 1, the last existing glider; any other value
			// targets index count, one past it. The new glider's name is the item name with "G."
			// replaced by "C.".
			int index = (reward.value != 0) ? SaveGameController.instance.GetGlidersCount() : (SaveGameController.instance.GetGlidersCount() - 1);
			SaveGameController.instance.CreateNewGlider(index, reward.item.name.Replace("G.", "C."), gliderParts);
		}
	}
}
