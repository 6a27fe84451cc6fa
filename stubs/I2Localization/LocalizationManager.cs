// Stand-in for I2 Localization (plug-in not available here): current language, kept in PlayerPrefs between runs, and terms read from Resources/Terms.json.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		static string currentLanguage;
		static Dictionary<string, Dictionary<string, string>> terms;

		static LocalizationManager()
		{
			Engine.Resetting += () => { currentLanguage = null; terms = null; };
		}

		public static string CurrentLanguage
		{
			get { return currentLanguage ?? (currentLanguage = PlayerPrefs.HasKey("Language") ? PlayerPrefs.GetString("Language") : "English"); }
			set { currentLanguage = value; PlayerPrefs.SetString("Language", value); }
		}

		/// <summary>The term in the current language, else in English; null for an unknown term.</summary>
		public static string GetTermTranslation(string term)
		{
			if (terms == null)
				terms = LoadTerms();
			if (term == null || !terms.TryGetValue(term, out Dictionary<string, string> row))
				return null;
			if (row.TryGetValue(CurrentLanguage, out string text) && !string.IsNullOrEmpty(text))
				return text;
			return row.TryGetValue("English", out text) ? text : null;
		}

		static Dictionary<string, Dictionary<string, string>> LoadTerms()
		{
			string path = Path.Combine(Engine.ResourcesFolder, "Terms.json");
			if (!File.Exists(path))
			{
				Debug.LogWarning("Localization: no terms file at " + path);
				return new Dictionary<string, Dictionary<string, string>>();
			}
			return JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(path));
		}
	}
}
