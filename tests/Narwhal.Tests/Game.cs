// Drives the game as the example host does: the example's scene and prefabs, a fresh PlayerPrefs file, typed input lines.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game {
	static string sPrefs;

	// A fresh engine, the example's prefabs; the scene loads unless the test first writes saved values.
	public static void Start(bool load = true) {
		EngineHost.Reset();
		GOManager.ResetManager();
		// The index goes to 0 first so the sweep returns every buoy; each removal then steps it
		// back, leaving no buoys and index 0.
		PlayerProfile.ResetBuoyIndex();
		PlayerProfile.GetBuoysWithin(float.MinValue, float.MaxValue).ForEach(PlayerProfile.DestroyBuoy);
		// Each test gets a new prefs file, so no saved value carries over.
		if (sPrefs != null) {
			File.Delete(sPrefs);
		}
		sPrefs = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "narwhal-test-" + Guid.NewGuid().ToString("N") + ".json");
		EngineHost.PrefsPath = sPrefs;
		Program.Setup();
		// the game's statics outlive a scene, as in Unity; each test starts them as a first run would
		TutorialManager.NukeTutorialData();
		InputManager.EscapeCaptured();
		if (load) {
			EngineHost.LoadScene();
		}
	}

	static readonly string[] sTutorials = { "LaunchEvent", "DonutEvent", "OutOfDonuts", "SugarRush", "StoreBadgeEvent", "ParachuteTutorial", "SnorkelPrep", "Snorkel" };

	// A returning player: as Start(false), with every tutorial seen but those named; the test may save more, then
	// loads the scene.
	public static void StartSeen(params string[] unseen) {
		Start(false);
		// Saved while no scene is loaded, ahead of EngineHost.LoadScene.
		PlayerPrefsX.SetStringArray("TutorialFlags", sTutorials.Except(unseen).ToArray());
	}

	// Input lines as the example reads them: tap, key K, click Button, wait n, "" for one frame...
	public static void Play(params string[] lines) {
		foreach (string line in lines) {
			Program.Do(line);
		}
	}

	// Starts a run from the Play button (after the first frame) and flies past the launch and its intro tutorial.
	public static Narwhal Launch() {
		Play("", "click Play", "wait 240", "tap", "wait 40");
		Narwhal narwhal = Narwhal();
		Assert.Equal("Fly", narwhal.GetComponent<UnitySM>().GetStateName());
		return narwhal;
	}

	public static Narwhal Narwhal() { return GameObject.Find("Narwhal").GetComponent<Narwhal>(); }

	public static GameObject Find(string path) {
		// Only active objects match, by name or by the end of their path; the first match wins,
		// and a hidden object gives null.
		return EngineHost.SceneObjects.FirstOrDefault(o => o.activeInHierarchy && (o.name == path || Path(o).EndsWith("/" + path)));
	}

	static string Path(GameObject go) {
		Transform parent = go.transform.parent;
		return parent == null ? go.name : Path(parent.gameObject) + "/" + go.name;
	}

	// The text a screen shows on an active object, null when it is not shown.
	public static string Text(string name) {
		GameObject go = Find(name);
		return go == null ? null : go.GetComponent<Text>().text;
	}

	public static bool Heard(string line) { return EngineHost.Transcript.Contains(line); }
}
