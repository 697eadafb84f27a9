// The headless engine host for Narwhal, not part of the game. It does the Unity engine's part and no more: builds in
// code the scene and prefabs that the game's scripts (src/) expect (Scene.cs, Prefabs.cs, Kit.cs, LevelObjects.cs)
// and runs the frame loop of the engine stand-in (stubs/) on input typed on standard input, one frame a line:
//   tap                 mouse button 0 and Space pressed this frame
//   key <KeyCode>       a key pressed this frame; hold <KeyCode> / release <KeyCode> keep it down / let it go
//   click <button>      that button's ButtonOnClick, as a click would ("Parent/Child" picks among equal names)
//   unfocus / focus     the application loses / gets the focus
//   wait <n>            n frames without input; an empty line is one frame
//   screen              prints what a screen would show now and the sources playing, with their volume (no frame)
// A line starting with # is a comment.
// It prints the transcript (sounds, animations, requests) on stdout as it goes (the log goes to stderr), and stops at the
// end of input or on Application.Quit.   dotnet run --project example [-- --seed <n>] < example/play.txt
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program {
	static int sFrame;

	// The prefabs and the scene builder; EngineHost.LoadScene() then starts the game.
	public static void Setup() {
		Prefabs.Create();
		EngineHost.RegisterScene(Scene.Build);
	}

	public static void Main(string[] args) {
		int seed = Array.IndexOf(args, "--seed");
		if (seed >= 0) {
			EngineHost.Seed(int.Parse(args[seed + 1]));
		}
		EngineHost.Recorded += line => Console.WriteLine("  " + line);
		Setup();
		EngineHost.LoadScene();
		string input;
		while (!EngineHost.QuitRequested && (input = Console.ReadLine()) != null) {
			Do(input);
		}
		Console.WriteLine(EngineHost.QuitRequested ? "quit" : "end of input");
	}

	// One line of input: its command, then its frames.
	public static void Do(string line) {
		string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		string command = words.Length > 0 ? words[0] : "", arg = words.Length > 1 ? words[1].Trim() : "";
		if (command.StartsWith("#")) {
			return;
		}
		int frames = 1;
		if (command != "") {
			Console.WriteLine("> " + line.Trim() + "   [frame " + sFrame + "]");
		}
		try {
			switch (command) {
				case "": break;
				case "tap": EngineHost.PressMouse(0); EngineHost.PressKey(KeyCode.Space); break;
				case "key": EngineHost.PressKey(Key(arg)); break;
				case "hold": EngineHost.HoldKey(Key(arg)); break;
				case "release": EngineHost.ReleaseKey(Key(arg)); break;
				case "click": Click(arg); break;
				case "focus": case "unfocus": EngineHost.SetFocus(command == "focus"); break;
				case "wait": frames = int.Parse(arg); break;
				case "screen": Show(); return;
				default: Console.WriteLine("  (unknown command)"); return;
			}
			for (int i = 0; i < frames && !EngineHost.QuitRequested; i++, sFrame++) {
				EngineHost.Step();
			}
		}
		catch (Exception e) {
			Console.WriteLine("  (" + e.GetType().Name + ": " + e.Message + ")");
		}
	}

	static KeyCode Key(string name) { return Enum.Parse<KeyCode>(name, true); }

	static string Path(GameObject go) {
		Transform parent = go.transform.parent;
		return parent == null ? go.name : Path(parent.gameObject) + "/" + go.name;
	}

	static void Click(string name) {
		ButtonOnClick button = EngineHost.SceneObjects.Where(o => o.activeInHierarchy && (o.name == name || Path(o).EndsWith("/" + name)))
			.Select(o => o.GetComponent<ButtonOnClick>()).FirstOrDefault(b => b != null);
		if (button == null) {
			Console.WriteLine("  (no button " + name + " on screen)");
			return;
		}
		button.OnClick();
		if (button.target2 != "") {
			button.OnClick2();
		}
	}

	static string At(Transform t) { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", t.position.x, t.position.y); }

	// What a screen would show: camera and narwhal, the canvases, the panels and images, and the texts.
	static void Show() {
		Camera camera = Camera.main;
		GameObject narwhal = GameObject.Find("Narwhal");
		Console.WriteLine("  screen: camera " + At(camera.transform) + " size " + camera.orthographicSize.ToString("F1", CultureInfo.InvariantCulture) + " "
			+ GameCamera.followMode + (narwhal && sFrame > 0 ? "; narwhal " + At(narwhal.transform) + " " + narwhal.GetComponent<UnitySM>().GetStateName() : ""));
		var shown = EngineHost.SceneObjects.Where(o => o.activeInHierarchy && (o.GetComponent<CanvasRenderer>() == null || o.GetComponent<CanvasRenderer>().GetAlpha() > 0)).ToList();
		Console.WriteLine("  canvases: " + string.Join(", ", shown.Where(o => o.GetComponent<Canvas>() != null).Select(o => o.name)));
		Console.WriteLine("  panels: " + string.Join(", ", shown.Select(o => o.GetComponent<Image>()).Where(i => i != null)
			.Select(i => i.name + (i.sprite != null && i.sprite.name != i.name ? " [" + i.sprite.name + "]" : ""))));
		foreach (Text text in shown.Select(o => o.GetComponent<Text>()).Where(t => t != null && t.text != "")) {
			Console.WriteLine("  text " + text.name + ": " + text.text);
		}
		Console.WriteLine("  playing: " + string.Join(", ", EngineHost.SceneObjects.Select(o => o.GetComponent<AudioSource>())
			.Where(a => a != null && a.isPlaying).Select(a => a.name + " " + a.volume.ToString("F2", CultureInfo.InvariantCulture))));
	}
}
