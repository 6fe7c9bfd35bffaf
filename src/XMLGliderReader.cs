/*
 * Reads the glider parts data (Resources/GliderPartsData.xml): each part's category, unlock
 * and one-piece prices, fusion steps (parts and gold for each level) and evolution price lists.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public static class XMLGliderReader
{
	private static XmlDocument document;

	private static XmlElement Parts
	{
		get
		{
			if (document == null)
			{
				document = new XmlDocument();
				document.LoadXml((Resources.Load("GliderPartsData") as TextAsset).text);
			}
			return document.DocumentElement;
		}
	}

	private static XmlElement GetPart(string partName)
	{
		return (XmlElement)Parts.SelectSingleNode("part[@name='" + partName + "']");
	}

	// Part name -> category, in data order.
	public static Dictionary<string, string> GetAllParts()
	{
		Dictionary<string, string> parts = new Dictionary<string, string>();
		foreach (XmlElement part in Parts.SelectNodes("part"))
		{
			parts.Add(part.GetAttribute("name"), part.GetAttribute("category"));
		}
		return parts;
	}

	public static Dictionary<string, string> GetAllPartsFromCategory(string category)
	{
		Dictionary<string, string> parts = new Dictionary<string, string>();
		foreach (XmlElement part in Parts.SelectNodes("part[@category='" + category + "']"))
		{
			parts.Add(part.GetAttribute("name"), category);
		}
		return parts;
	}

	// {price, currency}
	public static string[] GetPartUnlockPrice(string partName)
	{
		XmlElement part = GetPart(partName);
		return new string[] { part.GetAttribute("unlockPrice"), part.GetAttribute("unlockCurrency") };
	}

	// {price, currency}
	public static string[] GetPartOnePiecePrice(string partName)
	{
		XmlElement part = GetPart(partName);
		return new string[] { part.GetAttribute("piecePrice"), part.GetAttribute("pieceCurrency") };
	}

	public static int GetMaxFusion(string partName)
	{
		return GetPart(partName).SelectNodes("fusion").Count;
	}

	// Parts used up to fuse from fusionLevel to the next level.
	public static int GetFusionUpgradeItemCount(string partName, int fusionLevel)
	{
		return int.Parse(GetFusion(partName, fusionLevel).GetAttribute("items"));
	}

	// Gold paid to fuse from fusionLevel to the next level.
	public static long GetFusionUpgradePrice(string partName, int fusionLevel)
	{
		return long.Parse(GetFusion(partName, fusionLevel).GetAttribute("price"));
	}

	private static XmlElement GetFusion(string partName, int fusionLevel)
	{
		return (XmlElement)GetPart(partName).SelectSingleNode("fusion[@level='" + fusionLevel + "']");
	}

	// The price list to evolve from evolutionLevel: the list of that level with the highest fusion
	// attribute the part has reached.
	public static List<ItemController> GetEvolutionPrices(string partName, int fusionLevel, int evolutionLevel)
	{
		XmlElement evolution = null;
		foreach (XmlElement candidate in GetPart(partName).SelectNodes("evolution[@level='" + evolutionLevel + "']"))
		{
			int fusion = int.Parse(candidate.GetAttribute("fusion"));
			if (fusion <= fusionLevel && (evolution == null || fusion > int.Parse(evolution.GetAttribute("fusion"))))
			{
				evolution = candidate;
			}
		}

		List<ItemController> prices = new List<ItemController>();
		foreach (XmlElement item in evolution.SelectNodes("item"))
		{
			ItemController price = new ItemController();
			price.type = (ItemType)Enum.Parse(typeof(ItemType), item.GetAttribute("type"));
			price.ItemName = item.GetAttribute("name");
			price.Value = long.Parse(item.GetAttribute("value"));
			prices.Add(price);
		}
		return prices;
	}
}
