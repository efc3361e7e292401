// Stand-in for the cloud key-value store binding: values are kept in the engine's PlayerPrefs.
using UnityEngine;

public static class iCloudPrefsBinding
{
	public static int GetInt(string key, int defaultValue, bool fromCloud = false) { return PlayerPrefs.GetInt(key, defaultValue); }
	public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }
	public static string GetString(string key, string defaultValue) { return PlayerPrefs.GetString(key, defaultValue); }
	public static void SetString(string key, string value) { PlayerPrefs.SetString(key, value); }
}
