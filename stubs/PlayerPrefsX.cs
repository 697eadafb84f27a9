// Stand-in for PlayerPrefsX (the PlayerPrefs array helper script): a string array is kept in one PlayerPrefs string as JSON.
using System.Text.Json;
using UnityEngine;

public static class PlayerPrefsX {
	public static string[] GetStringArray(string key) {
		string stored = PlayerPrefs.GetString(key, "");
		return (stored == "" ? null : JsonSerializer.Deserialize<string[]>(stored)) ?? new string[0];
	}

	public static void SetStringArray(string key, string[] stringArray) {
		PlayerPrefs.SetString(key, JsonSerializer.Serialize(stringArray));
	}
}
