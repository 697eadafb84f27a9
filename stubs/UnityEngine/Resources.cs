// Stand-in for Unity's Resources and TextAsset (UnityEngine), not the engine: registered prefabs and text files.
// A TextAsset is read from <AppContext.BaseDirectory>/Resources/<path>.<any extension>.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public class TextAsset : Object {
		internal string mText;

		public string text { get { return mText; } }
	}

	public static class Resources {
		public static Object Load(string path) {
			return EngineHost.sPrefabs.TryGetValue(path, out Object asset) && asset ? asset : LoadText(path);
		}

		public static Object Load(string path, Type systemTypeInstance) {
			Object found = systemTypeInstance == typeof(TextAsset) ? LoadText(path) : Load(path);
			return systemTypeInstance.IsInstanceOfType(found) ? found : null;
		}

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		/// <summary>
		/// Unity frees the given asset from memory here, but this stub has an empty body, so the
		/// object stays loaded and usable.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload) { }

		static TextAsset LoadText(string path) {
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f).FirstOrDefault() : null;
			return file == null ? null : new TextAsset { name = Path.GetFileName(path), mText = File.ReadAllText(file) };
		}
	}
}
