/*
 * Reads the game config (Resources/GameConfig.xml): cockpits and their unlock prices, countries
 * with the checkpoint price of each chapter, blueprint piece count, scores, the maximum of each part
 * statistic and the shop rows.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public static class XMLGameConfigReader
{
	public const string SCORE_FOR_SECRET = "SCORE_FOR_SECRET";
	public const string SCORE_FOR_BLUEPRINT = "SCORE_FOR_BLUEPRINT";
	public const string SCORE_FOR_CHECKPOINT = "SCORE_FOR_CHECKPOINT";
	public const string SCORE_FOR_DISTANCE = "SCORE_FOR_DISTANCE";
	public const string SCORE_FOR_LEVEL_COMPLETE = "SCORE_FOR_LEVEL_COMPLETE";
	public const string SCORE_FOR_ACHIEVEMENT = "SCORE_FOR_ACHIEVEMENT";

	private static XmlDocument document;

	private static XmlElement Config
	{
		get
		{
			if (document == null)
			{
				document = new XmlDocument();
				document.LoadXml((Resources.Load("GameConfig") as TextAsset).text);
			}
			return document.DocumentElement;
		}
	}

	public static int TOTAL_BLUEPRINT_PIECES
	{
		get { return int.Parse(((XmlElement)Config.SelectSingleNode("blueprints")).GetAttribute("total")); }
	}

	public static List<string> GetCockpits()
	{
		List<string> cockpits = new List<string>();
		foreach (XmlElement cockpit in Config.SelectNodes("cockpits/cockpit"))
		{
			cockpits.Add(cockpit.GetAttribute("name"));
		}
		return cockpits;
	}

	// {price, currency}
	public static string[] GetCockpitUnlockPrice(string cockpitName)
	{
		XmlElement cockpit = (XmlElement)Config.SelectSingleNode("cockpits/cockpit[@name='" + cockpitName + "']");
		return new string[] { cockpit.GetAttribute("price"), cockpit.GetAttribute("currency") };
	}

	public static string[] GetCountryList()
	{
		XmlNodeList countries = Config.SelectNodes("countries/country");
		string[] countryList = new string[countries.Count];
		for (int i = 0; i < countries.Count; i++)
		{
			countryList[i] = ((XmlElement)countries[i]).GetAttribute("name");
		}
		return countryList;
	}

	// Energy to start a country from a chapter; 0 where the country has no price for it.
	public static int GetCheckpointPrice(string country, int chapter)
	{
		XmlElement chapterNode = (XmlElement)Config.SelectSingleNode("countries/country[@name='" + country + "']/chapter[@number='" + chapter + "']");
		if (chapterNode == null)
		{
			return 0;
		}
		return int.Parse(chapterNode.GetAttribute("checkpointPrice"));
	}

	public static int GetScore(string key)
	{
		return int.Parse(((XmlElement)Config.SelectSingleNode("scores/score[@key='" + key + "']")).GetAttribute("value"));
	}

	// Statistic name -> the value that fills its chart.
	public static Dictionary<string, float> GetPartStatistics()
	{
		Dictionary<string, float> statistics = new Dictionary<string, float>();
		foreach (XmlElement statistic in Config.SelectNodes("partStatistics/statistic"))
		{
			statistics.Add(statistic.GetAttribute("name"), float.Parse(statistic.GetAttribute("max"), System.Globalization.CultureInfo.InvariantCulture));
		}
		return statistics;
	}

	// Row number -> {list, kind, id, required currency, required amount, gained currency, gained amount}.
	public static Dictionary<int, string[]> GetShopItems()
	{
		Dictionary<int, string[]> items = new Dictionary<int, string[]>();
		foreach (XmlElement item in Config.SelectNodes("shop/item"))
		{
			items.Add(items.Count, new string[] {
				item.GetAttribute("list"),
				item.GetAttribute("kind"),
				item.GetAttribute("id"),
				item.GetAttribute("requiredCurrency"),
				item.GetAttribute("requiredAmount"),
				item.GetAttribute("gainedCurrency"),
				item.GetAttribute("gainedAmount")
			});
		}
		return items;
	}
}
