/*
 * Looks up display text by key in a table parsed from a Resources text asset named after the
 * language code saved in PlayerPrefs. GetString reloads the table only when the saved code differs
 * from the last one loaded, falling back to the default language's file and then to an empty
 * table, while UseLanguage saves a code only after its file loads.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's strings per language, from Resources/Languages/&lt;code&gt;.txt (key=value lines, \n for a
/// new line). The chosen language is saved; an unknown key gives the key itself.
/// </summary>
public static class Translator
{
	public const string defaultLanguage = "en";
	private static Dictionary<string, string> strings;
	private static string loadedLanguage;

	public static string CurrentLanguage { get { return PlayerPrefs.GetString("Language", defaultLanguage); } }

	public static string GetString(string key) {
		string language = CurrentLanguage;
		if(language != loadedLanguage) {
			if(!Load(language) && !Load(defaultLanguage)) strings = new Dictionary<string, string>();
			// The requested code is recorded even after a fallback, so a missing file is not
			// looked up again on every call.
			loadedLanguage = language;
		}
		string value;
		return strings.TryGetValue(key, out value) ? value : key;
	}

	public static void UseLanguage(string code) {
		if(!Load(code)) {
			Debug.LogWarning("[Translator] no strings for language " + code);
			return;
		}
		PlayerPrefs.SetString("Language", code);
		Debug.Log("[Translator] language " + code);
	}

	static bool Load(string code) {
		TextAsset file = Resources.Load<TextAsset>("Languages/" + code);
		if(file == null) return false;
		strings = new Dictionary<string, string>();
		foreach(string line in file.text.Split('\n')) {
			int i = line.IndexOf('=');
			// Lines starting with # or with no key before '=' are skipped, and a repeated key
			// keeps its last value.
			if(i > 0 && !line.StartsWith("#")) strings[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim().Replace("\\n", "\n");
		}
		loadedLanguage = code;
		return true;
	}
}
