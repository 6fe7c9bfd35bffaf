// Stand-in for the localization plugin's manager (SmartLocalization.LanguageManager): reads Resources/Localization/Language.<code>.txt
// ("Key=Value" lines, "#" starts a comment line, "\n" in a value is a line break); an unknown language falls back to English, an unknown key answers the key itself.
using System.Collections.Generic;
using UnityEngine;

namespace SmartLocalization
{
	public class LanguageManager : MonoBehaviour
	{
		private const string DefaultLanguage = "en";

		private static LanguageManager instance;

		private Dictionary<string, string> texts = new Dictionary<string, string>();

		public static LanguageManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new GameObject("LanguageManager").AddComponent<LanguageManager>();
					instance.ChangeLanguage(DefaultLanguage);
				}
				return instance;
			}
		}

		public bool VerboseLogging { get; set; } = true;

		public static void SetDontDestroyOnLoad()
		{
			DontDestroyOnLoad(Instance.gameObject);
		}

		public void ChangeLanguage(string languageCode)
		{
			TextAsset file = Resources.Load<TextAsset>("Localization/Language." + languageCode);
			if (file == null)
			{
				if (VerboseLogging)
					Debug.LogWarning("LanguageManager: no language file for " + languageCode + ", using " + DefaultLanguage);
				file = Resources.Load<TextAsset>("Localization/Language." + DefaultLanguage);
			}

			texts.Clear();
			foreach (string rawLine in file.text.Split('\n'))
			{
				string line = rawLine.TrimEnd('\r');
				int separator = line.IndexOf('=');
				if (line.StartsWith("#") || separator <= 0)
					continue;
				texts[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Replace("\\n", "\n");
			}
		}

		public string GetTextValue(string key)
		{
			string value;
			if (texts.TryGetValue(key, out value))
				return value;

			if (VerboseLogging)
				Debug.LogWarning("LanguageManager: no text for key " + key);
			return key;
		}
	}
}
