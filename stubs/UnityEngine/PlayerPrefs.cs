// Stand-in for Unity's PlayerPrefs (UnityEngine), not the engine: ints, floats and strings kept in a JSON file.
// The file is $NARWHAL_PREFS (default ~/.narwhal/prefs.json, or EngineHost.PrefsPath), written on every change.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine {
	public static class PlayerPrefs {
		static string sPath;
		static Dictionary<string, object> sValues;

		internal static string FilePath {
			get {
				string env = Environment.GetEnvironmentVariable("NARWHAL_PREFS");
				return sPath ??= string.IsNullOrEmpty(env) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".narwhal", "prefs.json") : env;
			}
			set {
				sPath = value;
				sValues = null;
			}
		}

		// {"int": {...}, "float": {...}, "string": {...}}
		static Dictionary<string, object> Values {
			get {
				if (sValues == null) {
					sValues = new Dictionary<string, object>();
					JsonObject root = File.Exists(FilePath) ? JsonNode.Parse(File.ReadAllText(FilePath)).AsObject() : new JsonObject();
					foreach (KeyValuePair<string, JsonNode> pair in root["int"]?.AsObject() ?? new JsonObject()) {
						sValues[pair.Key] = (int)pair.Value;
					}
					foreach (KeyValuePair<string, JsonNode> pair in root["float"]?.AsObject() ?? new JsonObject()) {
						sValues[pair.Key] = (float)pair.Value;
					}
					foreach (KeyValuePair<string, JsonNode> pair in root["string"]?.AsObject() ?? new JsonObject()) {
						sValues[pair.Key] = (string)pair.Value;
					}
				}
				return sValues;
			}
		}

		public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0) { return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static void DeleteAll() {
			Values.Clear();
			// The emptied store is written to the file at once here, where Unity would defer
			// writing until Save or quit.
			Save();
		}

		public static void Save() {
			var root = new JsonObject { ["int"] = Section<int>(), ["float"] = Section<float>(), ["string"] = Section<string>() };
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
			File.WriteAllText(FilePath, root.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
		}

		static JsonObject Section<T>() {
			return new JsonObject(Values.Where(p => p.Value is T).Select(p => KeyValuePair.Create(p.Key, (JsonNode)JsonValue.Create((T)p.Value))));
		}

		static void Set(string key, object value) {
			Values[key] = value;
			// Unity keeps PlayerPrefs changes in memory and writes them to disk only on Save or
			// when the application quits, but this stub rewrites the whole JSON file on every set.
			Save();
		}
	}
}
