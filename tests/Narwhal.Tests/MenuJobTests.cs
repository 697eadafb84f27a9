// One short test a job of shared/JOBS.md, jobs 9 to 17 (menus, tutorial, store, language, sound, camera, utilities, log),
// through the game's own code as the example's scene joins it.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each fact drives the game through Game.Play input lines ("click", "tap", "key", "wait"). It then
/// checks the scene, the saved prefs and EngineHost's transcript.
/// </summary>
public class MenuJobTests {
	static T Get<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }
	/// <summary>
	/// Transform.Find also reaches inactive children, which GameObject.Find skips, so a hidden
	/// record line can be found and switched on.
	/// </summary>
	static Transform Child(string parent, string name) { return GameObject.Find(parent).transform.Find(name); }

	// The transcript lines the input lines bring.
	static string[] During(params string[] lines) {
		// Only the lines added during these inputs are returned, counted from the transcript's
		// length beforehand.
		int count = EngineHost.Transcript.Count;
		Game.Play(lines);
		return EngineHost.Transcript.Skip(count).ToArray();
	}

	static void Fall() {
		// Up to 400 waits of 10 are allowed for the fall, and the loop stops as soon as the
		// narwhal has fallen.
		for (int i = 0; i < 400 && !Game.Narwhal().IsFallen(); i++) {
			Game.Play("wait 10");
		}
		Assert.True(Game.Narwhal().IsFallen());
	}

	[Fact]
	public void Settings() {
		Game.Start();
		InputManager.EscapeCaptured(); // the Escape debounce outlives a scene: start it over at this run's time
		Game.Play("wait 20", "click Settings Button");
		// Each entry reads buttons/screen/back. The comma-separated buttons are clicked in turn,
		// and the screen must open in place of the main menu. The back button must then close it
		// and bring the menu back; "About Button,Support Button", for example, reaches No
		// Connection.
		foreach (string s in new[] { "About Button/About/About Back", "About Button,Support Button/No Connection/No Connection Back", "Sound Button/Sound/Sound Back",
			"Credits Button/Credits/Credits Back", "Privacy Button,Privacy Policy/Web Content/Web Back", "Quit Button/Really Quit/Really Quit No" }) {
			string[] p = s.Split('/');
			Game.Play(p[0].Split(',').Select(b => "click " + b).ToArray());
			Assert.NotNull(Game.Find(p[1]));
			Assert.Null(Game.Find("Main Menu"));
			Game.Play("click " + p[2]);
			Assert.Null(Game.Find(p[1]));
			Assert.NotNull(Game.Find("Main Menu"));
		}
		Game.Play("click Sound Button", "click Music Toggle", "click SFX Toggle");
		Assert.True(Get<AudioSource>("TitleMusicPlayer").mute);
		// With music and effects both off, the title track is muted and leaving the sound screen
		// plays no ui sound.
		Assert.DoesNotContain("sound ui on SFXPlayer", During("click Sound Back"));

		// the next start reads them from the saved file
		EngineHost.PrefsPath = EngineHost.PrefsPath;
		// Clearing the transcript lets the check below show that the reloaded scene plays no sound
		// until music is turned back on.
		EngineHost.Transcript.Clear();
		EngineHost.LoadScene();
		Game.Play("wait 5", "click Settings Button", "click Sound Button");
		// The music toggle shows its saved off state.
		Assert.Equal("musicOff", Game.Find("Music Toggle").GetComponent<Image>().sprite.name);
		Assert.DoesNotContain(EngineHost.Transcript, l => l.StartsWith("sound"));
		Assert.Contains("sound music_title on TitleMusicPlayer", During("click Music Toggle"));
		Game.Play("click Close");
		Assert.Null(Game.Find("Scrim"));
		// After Close no scrim is left, and the web view has reported closing.
		Assert.True(Game.Heard("web closed"));
		Game.Play("click Settings Button", "key Escape");
		Assert.Null(Game.Find("Main Menu"));

		// the Apple TV menu gesture asks first; Escape does not answer for the player
		Game.Play("wait 20", "click Menu Gesture", "key Escape");
		Assert.NotNull(Game.Find("Really Quit"));
		Game.Play("click Really Quit Yes");
		Assert.True(EngineHost.QuitRequested);
	}

	[Fact]
	public void Tutorial() {
		Game.Start();
		// The launch intro takes 240 waits before the first tutorial appears.
		Game.Play("wait 5", "click Play", "wait 240");
		Assert.NotNull(Game.Find("Tutorial One"));
		Game.Play("tap", "wait 40");
		Assert.Null(Game.Find("Tutorial One"));
		Assert.NotNull(Game.Find("Tutorial Two"));
		// Tutorial Two stops time; its buttons set it running again.
		Assert.Equal(0f, Time.timeScale);
		Game.Play("click Donut OK", "wait 10", "click TutorialButton", "wait 10");
		Assert.Null(Game.Find("Tutorial Three"));
		Assert.Equal(1f, Time.timeScale);
		// Donuts are set to 0 so the tap tries to eat with none, which opens the out-of-donuts
		// tutorial.
		PlayerProfile.currentDonuts = 0;
		Game.Play("tap", "");
		Assert.NotNull(Game.Find("Out Of Donuts Tutorial"));
		Game.Play("click Out Of Donuts OK", "wait 40"); // past the intro's donuts
		PlayerProfile.currentDonuts = 0;
		// The same tap a second time opens nothing, because the flag saved the first time keeps
		// the tutorial from opening again.
		Game.Play("tap", "");
		Assert.Null(Game.Find("Out Of Donuts Tutorial"));
		// The flags are saved in the order their events fired.
		Assert.Equal(new[] { "LaunchEvent", "DonutEvent", "OutOfDonuts" }, PlayerPrefsX.GetStringArray("TutorialFlags"));

		// the last clam of the wrap-up brings the store tip; once it is seen the flags are kept
		for (int i = 0; i < 90 && Game.Find("Tutorial Text") == null; i++) {
			Game.Play("wait 20");
		}
		Assert.NotNull(Game.Find("Tutorial Text"));
		Game.Play("tap", "");
		EngineHost.PrefsPath = EngineHost.PrefsPath;
		Game.Play("click Store Back", "wait 5", "click Play", "wait 240");
		// On the next run only Tap To Flap shows, since Tutorial One's flag is kept.
		Assert.Null(Game.Find("Tutorial One"));
		Assert.NotNull(Game.Find("Tap To Flap"));

		Game.Play("click Pause", "click Quit", "wait 5", "click Settings Button", "click How To Play Button");
		// How To Play clears every flag, so the next run shows Tutorial One again.
		Assert.Empty(PlayerPrefsX.GetStringArray("TutorialFlags"));
		Game.Play("wait 240");
		Assert.NotNull(Game.Find("Tutorial One"));
		Game.Play("tap"); // GameCamera.pause, static, would outlast the test
	}

	[Fact]
	public void UnlocksAndStore() {
		string[] costly = { "carrot", "topHat", "sleigh", "submarine", "motorcycle", "broom", "rocket", "tornado" };
		// 30 of the 38 unlockables are free: 2 of the ocean's 3 objects, none of the locked ones; all unlocked: 3
		foreach (bool all in new[] { false, true }) {
			Game.Start(false);
			PlayerPrefsX.SetStringArray("UnlockedItems", all ? costly : new string[0]);
			EngineHost.LoadScene();
			Game.Play("wait 100");
			Assert.Equal(all ? 3 : 2, EngineHost.SceneObjects.Count(o => o.activeInHierarchy && o.name.StartsWith("underwater_")));
			if (!all) {
				// Names are matched without the "underwater_" prefix, so an underwater_submarine
				// in the scene counts as the costly submarine.
				Assert.DoesNotContain(EngineHost.SceneObjects, o => costly.Contains(o.name.Replace("underwater_", "")));
			}
		}

		Game.StartSeen();
		PlayerPrefs.SetInt("Currency", 24);
		PlayerPrefsX.SetStringArray("UnlockedItems", new[] { "topHat" });
		PlayerPrefsX.SetStringArray("NewUnlocks", new[] { "carrot" });
		EngineHost.LoadScene();
		Game.Play("wait 100");
		// the new carrot weighs half more in the sky until it is hit
		Assert.Equal(48.5f, Get<LevelGen>("Level").levelData["layers"][1]["sumOfWeights"].AsFloat);

		Narwhal n = Game.Launch();
		// The carrot is put on the narwhal so the collision happens within three waits.
		GOManager.GetObj("carrot").transform.position = n.transform.position;
		Game.Play("wait 3");
		Assert.Empty(PlayerPrefsX.GetStringArray("NewUnlocks"));
		Assert.Equal(new[] { "topHat", "carrot" }, PlayerPrefsX.GetStringArray("UnlockedItems"));
		n.transform.position = new Vector3(5f, -6f, 0f); // into the water before anything else is hit
		Game.Play("");
		// Right after the splash, the currency still reads the starting 24.
		Assert.Equal("24", Game.Text("currencyText"));
		Assert.NotNull(Game.Find("WrapScreen/Wrap Store")); // nothing affordable: the plain store button
		Game.Play("wait 200");
		// a clam brings 25: the sleigh is affordable
		EngineHost.PrefsPath = EngineHost.PrefsPath;
		Assert.Equal(25, PlayerPrefs.GetInt("Currency"));
		Assert.Equal("25", Game.Text("currencyText"));
		// At 25 the badged button shows and the plain store button is gone.
		Assert.NotNull(Game.Find("Wrap Store Badge"));
		Assert.Null(Game.Find("WrapScreen/Wrap Store"));
		Game.Play("click Wrap Store", "wait 60");
		Assert.NotNull(Game.Find("Store"));
		// Opening the store hands the camera to StoreFollow, which brings it to y = -15.1.
		Assert.Equal(GameCamera.FollowMode.StoreFollow, GameCamera.followMode);
		Assert.Equal(-15.1f, Camera.main.transform.position.y, 2);
	}

	[Fact]
	public void Localization() {
		string saved = Environment.GetEnvironmentVariable("LC_ALL");
		try {
			// Each entry reads locale/title/font/size/logo. The "C" locale gives the English
			// title, and ru_RU.UTF-8 next to de_DE shows a locale is read with or without its
			// encoding.
			foreach (string s in new[] { "ru_RU.UTF-8/Нарвал/Cyrillic/62/russian", "de_DE/Narwal/Latin/76/german", "ko_KR/일각고래/CJK/76/korean", "C/Narwhal/LatinBold/96/english" }) {
				string[] p = s.Split('/');
				Environment.SetEnvironmentVariable("LC_ALL", p[0]);
				Game.Start();
				Game.Play("");
				Text title = Get<Text>("Title Text");
				Assert.Equal(p[1], title.text);
				Assert.Equal(p[2], title.font.name);
				Assert.Equal(int.Parse(p[3]), title.fontSize);
				Assert.Equal("logo_" + p[4], Get<Image>("Logo").sprite.name);
				// the record line of the wrap-up keeps its size in every language
				Transform best = Child("BestDistanceRoot", "Best Background");
				// Best Background is switched on and run once before its record line's size is
				// checked.
				best.gameObject.SetActive(true);
				Game.Play("");
				Assert.Equal(40, best.Find("New Record").GetComponent<Text>().fontSize);
			}
		}
		finally {
			// LC_ALL is restored even when an assertion fails, so later tests see the usual
			// locale.
			Environment.SetEnvironmentVariable("LC_ALL", saved);
		}
	}

	[Fact]
	public void Audio() {
		Game.StartSeen();
		EngineHost.LoadScene();
		AudioManager audio = Get<AudioManager>("CrossFadeManager");
		Game.Play("wait 400"); // lightning on the title: no thunder yet
		Assert.DoesNotContain(EngineHost.Transcript, l => l.EndsWith("on ThunderSFX"));
		// Each clip plays at once on SFXPlayer, so it is the transcript's last line without any
		// wait.
		foreach (string clip in "coin play splash woosh purchase negative highscore snorkel eww sugarrush scream electrocute sledBounce".Split(' ')) {
			audio.PlayAudio(clip);
			Assert.Equal("sound " + clip + " on SFXPlayer", EngineHost.Transcript.Last());
		}
		// lightning brings thunder once a run plays in the sky
		Game.Play("click Play", "wait 240");
		// Up to ten waits of 180 are given for lightning to bring thunder.
		for (int i = 0; i < 10 && !EngineHost.Transcript.Any(l => l.EndsWith("on ThunderSFX")); i++) {
			Game.Play("wait 180");
		}
		Assert.Contains(EngineHost.Transcript, l => l.EndsWith("on ThunderSFX"));
		Game.Play("tap", "wait 40");

		AudioSource sky = Get<AudioSource>("SkyMusicPlayer"), twilight = Get<AudioSource>("TwlightMusicPlayer"), rush = Get<AudioSource>("SugarRushMusicPlayer");
		Narwhal n = Game.Narwhal();
		n.transform.position = new Vector3(n.transform.position.x, 300f, 0f); // up in the twilight: 2 s crossfade
		Game.Play("wait 30");
		// At one wait per 1/60 s frame, wait 30 is a quarter of the 2 s crossfade, so sky and
		// twilight are both part way. After 130 waits in all, the sky is silent.
		Assert.InRange(sky.volume, 0.4f, 0.55f);
		Assert.InRange(twilight.volume, 0.05f, 0.3f);
		Game.Play("wait 100");
		Assert.Equal(0f, sky.volume);
		Assert.InRange(twilight.volume, 0.45f, 0.5f);

		n.SendMessage("CollideWithSugarRush"); // its track takes over
		Assert.True(Game.Heard("sound music_sugarRush on SugarRushMusicPlayer"));
		Game.Play("wait 40");
		Assert.Equal(0f, twilight.volume);
		// Within 40 waits the rush track has fully taken over, at 0.6 to 0.65.
		Assert.InRange(rush.volume, 0.6f, 0.65f);
		Fall();
		// The fall ends the run with the level-end track.
		Assert.True(Game.Heard("sound music_levelEnd on LevelEndMusicPlayer"));
	}

	[Fact]
	public void CameraAndBackdrop() {
		// Shorthand for the transform of an object found by name.
		static Transform T(string name) { return GameObject.Find(name).transform; }
		Game.StartSeen();
		Parallax.globalScroll = new Vector3(50f, 0f, 0f); // what an earlier run leaves
		EngineHost.LoadScene();
		Transform cam = Camera.main.transform;
		var improved = cam.GetComponent<ImprovedCamera>();
		Game.Play("");
		// The mountains start at -20, whatever globalScroll an earlier run left.
		Assert.Equal(-20f, T("Mountains").position.x, 2);
		improved.SetTracking(ImprovedCamera.TrackingMode.WorldPoint, new Vector3(-30.7f, 4f, -10f), null, 0.5f);
		Game.Play("wait 12");
		Assert.Equal(-35.7f, cam.position.x, 2);
		improved.SetTracking(ImprovedCamera.TrackingMode.RelativePoint, new Vector3(0f, 52f, -10f), Game.Narwhal().transform, 0.5f);
		Game.Play("wait 12");
		Assert.Equal(-40.7f, cam.position.x, 2);
		improved.SetTracking(ImprovedCamera.TrackingMode.Stationary, Vector3.zero, null);

		Game.Play("click Play", "wait 30");
		// After Play the camera first sinks into the ocean, follows softly during the launch, and
		// switches to gameplay follow once the first tap flies.
		Assert.Equal(GameCamera.FollowMode.SinkIntoOcean, GameCamera.followMode);
		Assert.True(cam.position.y < 0f);
		Game.Play("wait 210");
		Assert.Equal(GameCamera.FollowMode.Soft, GameCamera.followMode);
		Game.Play("tap", "wait 40");
		Assert.Equal(GameCamera.FollowMode.Gameplay, GameCamera.followMode);

		// 3 s of flight: the backdrop keeps with the camera
		float camX = cam.position.x, mountainX = T("Mountains").position.x, oceanX = T("Ocean").position.x - camX;
		// Twenty donuts let each of the six taps flap.
		PlayerProfile.currentDonuts = 20;
		for (int i = 0; i < 6; i++) {
			Game.Play("tap", "wait 30");
		}
		float x = cam.position.x;
		Assert.True(x - camX > 60f);
		Assert.InRange(x - Game.Narwhal().transform.position.x, 5f, 6f);
		Assert.Equal(14f, Camera.main.orthographicSize, 2);
		// The mountains move half as far as the camera: if the camera goes 80, they go 40. The
		// ocean keeps its offset from the camera.
		Assert.Equal(mountainX + (x - camX) / 2, T("Mountains").position.x, 1);
		Assert.Equal(oceanX, T("Ocean").position.x - x, 2);
		// Snow follows the camera's x at a fixed height of 30.
		Assert.Equal(new Vector3(x, 30f, -10f), T("Snow").position);
		foreach (string name in new[] { "BG_Follower", "BG_earth", "Horizon" }) {
			Assert.Equal(x, T(name).position.x, 2);
		}
		foreach (string name in new[] { "Cloud A", "Cloud B", "Lightning", "Moon" }) {
			Assert.InRange(T(name).position.x, x - 50f, x + 150f);
		}
		Assert.Equal("Background", T("Stars").GetComponent<SpriteRenderer>().sortingLayerName);

		Fall();
		Game.Play("wait 70");
		Assert.Equal(GameCamera.FollowMode.WrapUp, GameCamera.followMode);
		// In wrap-up the camera sits 1 ahead of the fallen narwhal at y 4, zoomed in from size 14
		// to 10.
		Assert.Equal(Game.Narwhal().transform.position.x + 1f, cam.position.x, 2);
		Assert.Equal(4f, cam.position.y, 2);
		Assert.Equal(10f, Camera.main.orthographicSize, 2);
	}

	[Fact]
	public void FrameRate() {
		Game.Start(); // written each half second
		try {
			Game.Play("wait 25");
			// At 60 frames a second the half-second refresh falls at frame 30: after 25 waits
			// nothing is written, and after 35 it reads 60.00.
			Assert.Equal("", Game.Text("UI Debug"));
			Game.Play("wait 10");
			Assert.Equal("60.00 FPS", Game.Text("UI Debug"));
			EngineHost.FrameTime = 1f / 20f;
			Game.Play("wait 25");
			// At 1/20 s per frame, 25 waits are 1.25 s, long enough for a refresh that reads
			// 20.00.
			Assert.Equal("20.00 FPS", Game.Text("UI Debug"));
		}
		finally {
			// The frame time is static, so it is put back even when an assertion fails.
			EngineHost.FrameTime = 1f / 60f;
		}
	}

	[Fact]
	public void Utilities() {
		Game.StartSeen();
		EngineHost.LoadScene();
		InputManager.EscapeCaptured();
		// a second Escape within a quarter second does nothing
		Game.Play("wait 20", "click Settings Button", "key Escape", "click Settings Button", "key Escape");
		Assert.NotNull(Game.Find("Main Menu"));
		Game.Play("wait 15", "key Escape");
		// Fifteen waits, a quarter second at 1/60 s, let the next Escape through.
		Assert.Null(Game.Find("Main Menu"));

		var button = new GameObject("Test Button").AddComponent<ButtonOnClick>();
		button.target = "Settings Canvas";
		button.message = "OpenSubMenu";
		button.param = "credits";
		// OnClick sends OpenSubMenu with "credits" to Settings Canvas, which opens the credits and
		// plays the ui sound.
		button.OnClick();
		Assert.NotNull(Game.Find("Credits"));
		Assert.Equal("sound ui on SFXPlayer", EngineHost.Transcript.Last());
		button.target = "Nowhere";
		button.OnClick();
		// A target that can't be found is logged, and the log line reaches the transcript.
		Assert.Contains("Message=Trying to Find On CLick for Null Target Nowhere ", EngineHost.Transcript.Last());

		Animator best = Get<Animator>("BestDistanceRoot");
		best.enabled = true;
		best.Play("wrap_newHighScore");
		Game.Play("wait 40");
		Assert.True(Game.Heard("sound highscore on SFXPlayer"));
		// With no run yet, the best distance reads 0m.
		Assert.Equal("0m", Child("BestDistanceRoot", "BestDist").GetComponent<Text>().text);

		Narwhal n = Game.Narwhal();
		Get<Framework>("UI").StartBirdStain();
		UnityEngine.Object.Instantiate(n.splashVFXPrefab);
		Assert.NotNull(Game.Find("Splash(Clone)"));
		Game.Play("wait 70");
		// The splash is gone by 70 waits, while the bird stain outlasts it and is gone by 190.
		Assert.Null(Game.Find("Splash(Clone)"));
		Assert.NotNull(Game.Find("BirdStain(Clone)"));
		Game.Play("wait 120");
		Assert.Null(Game.Find("BirdStain(Clone)"));

		UnitySM sm = n.GetComponent<UnitySM>();
		Game.Play("click Play", "wait 30");
		Assert.Equal("Idle", sm.GetStateName());
		Game.Play("wait 210");
		Assert.Equal("Launch", sm.GetStateName());
		// The machine remembers Idle as the state before Launch.
		Assert.Equal("Idle", sm.GetLastStateName());
		PlayerProfile.currentDonuts = 2;
		PlayerProfile.sVisibleDonuts = 3;
		HUDScript.UseDonut();
		Game.Play("wait 20");
		// UseDonut brings the shown count from 3 down to the 2 held in currentDonuts.
		Assert.Equal("2", Game.Text("DonutCount"));

		// a tap on the top strip (the pause button's) is no tap; a touch is
		EngineHost.MousePosition = new Vector3(80f, 1000f, 0f);
		Game.Play("tap");
		Assert.NotNull(Game.Find("Tap To Flap"));
		// A touch at (960, 300), well below the top strip, counts: the intro ends and flight
		// starts.
		EngineHost.SetTouches(new Touch { position = new Vector2(960f, 300f), phase = TouchPhase.Began });
		Game.Play("", "wait 40");
		Assert.Null(Game.Find("Tap To Flap"));
		Assert.Equal("Fly", sm.GetStateName());
	}

	[Fact]
	public void LogForwarding() {
		Game.Start();
		Game.Play("");
		TutorialManager.CallTutorialEvent(TutorialManager.TutorialEvent.None);
		// The error reaches the transcript as a single request line carrying its level, message,
		// project and device model.
		Assert.Equal("request http://logs-01.loggly.com/inputs/YOUR_LOGGLY_TOKEN/tag/Unity3D/ LEVEL=Error Message=Event Fired with No Event Handler: None"
			+ " Stack_Trace= Project=Narwhal Device_Model=headless", EngineHost.Transcript.Last());
		int count = EngineHost.Transcript.Count;
		Debug.LogWarning("Animation State NULL : toilet");
		// A warning adds no line to the transcript at all.
		Assert.Equal(count, EngineHost.Transcript.Count);
	}
}
