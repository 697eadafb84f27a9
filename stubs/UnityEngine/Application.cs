// Stand-in for Unity's Application, Time, Debug, SystemInfo and WWW (UnityEngine), not the engine: requests are only recorded.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	/// <summary>
	/// This enum has fewer members than Unity's SystemLanguage, so the numbers behind these names
	/// differ from Unity's.
	/// </summary>
	public enum SystemLanguage {
		Chinese, Dutch, English, French, German, Italian, Korean, Norwegian, Polish, Portuguese, Russian, Spanish, Swedish, Unknown
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Application {
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		internal static LogCallback sLogCallback;

		public static int targetFrameRate { get; set; } = -1;
		/// <summary>
		/// This is always 0 in this stub, whatever was loaded, where Unity gives the index of the
		/// last loaded level.
		/// </summary>
		public static int loadedLevel { get { return 0; } }

		// From LC_ALL or LANG ("de_DE.UTF-8" is German); English when unset or "C".
		public static SystemLanguage systemLanguage {
			get {
				string locale = Environment.GetEnvironmentVariable("LC_ALL");
				if (string.IsNullOrEmpty(locale)) {
					locale = Environment.GetEnvironmentVariable("LANG");
				}
				switch (string.IsNullOrEmpty(locale) ? "en" : locale.Split('_', '.', '-', '@')[0].ToLowerInvariant()) {
					case "en": case "c": case "posix": return SystemLanguage.English;
					case "zh": return SystemLanguage.Chinese;
					case "nl": return SystemLanguage.Dutch;
					case "fr": return SystemLanguage.French;
					case "de": return SystemLanguage.German;
					case "it": return SystemLanguage.Italian;
					case "ko": return SystemLanguage.Korean;
					case "no": case "nb": case "nn": return SystemLanguage.Norwegian;
					case "pl": return SystemLanguage.Polish;
					case "pt": return SystemLanguage.Portuguese;
					case "ru": return SystemLanguage.Russian;
					case "es": return SystemLanguage.Spanish;
					case "sv": return SystemLanguage.Swedish;
					default: return SystemLanguage.Unknown;
				}
			}
		}

		public static void RegisterLogCallback(LogCallback handler) { sLogCallback = handler; }

		// Sets EngineHost.QuitRequested; Step does nothing after it.
		public static void Quit() { EngineHost.QuitRequested = true; }

		// The scene is rebuilt at the end of the frame (there is one scene).
		public static void LoadLevel(int index) { EngineHost.sLoadPending = true; }
	}

	public static class Time {
		internal static double sTime, sFixedTime;
		internal static float sDeltaTime;
		internal static bool sInFixedUpdate;

		public static float time { get { return (float)(sInFixedUpdate ? sFixedTime : sTime); } }
		public static float deltaTime { get { return sInFixedUpdate ? fixedDeltaTime : sDeltaTime; } }
		public static float timeScale { get; set; } = 1;
		public static float fixedDeltaTime { get; set; } = 0.02f;

		internal static void Reset() {
			sTime = sFixedTime = 0;
			sDeltaTime = 0;
			timeScale = 1;
			fixedDeltaTime = 0.02f;
		}
	}

	public static class Debug {
		static bool sInCallback;

		public static void Log(object message) { Write(LogType.Log, message, ""); }
		public static void LogWarning(object message) { Write(LogType.Warning, message, ""); }
		public static void LogError(object message) { Write(LogType.Error, message, ""); }

		internal static void Write(LogType type, object message, string stackTrace) {
			string text = message == null ? "Null" : message.ToString();
			Console.Error.WriteLine((type == LogType.Log ? text : type + ": " + text) + (type == LogType.Exception ? "\n" + stackTrace : ""));
			if (Application.sLogCallback != null && !sInCallback) {
				sInCallback = true;
				try {
					Application.sLogCallback(text, stackTrace, type);
				}
				finally {
					sInCallback = false;
				}
			}
		}
	}

	public static class SystemInfo {
		/// <summary>
		/// A fixed name here, where Unity reports the device's model.
		/// </summary>
		public static string deviceModel { get { return "headless"; } }
	}

	public class WWWForm {
		internal List<(string name, string value)> mFields = new List<(string, string)>();

		public void AddField(string fieldName, string value) { mFields.Add((fieldName, value)); }
	}

	// Records "request <url> <field>=<value> ..." (line breaks in values written as \n) and sends nothing.
	public class WWW {
		public WWW(string url, WWWForm form) {
			EngineHost.Record("request " + url + string.Concat(form.mFields.Select(f => " " + f.name + "=" + (f.value ?? "").Replace("\r", "").Replace("\n", "\\n"))));
		}
	}
}
