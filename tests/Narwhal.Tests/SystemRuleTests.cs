// The rules the jobs rest on: state machine, combos, tutorials, audio, settings, copy, input and log forwarding.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Apart from the state machine fact, which steps a bare UnitySM after EngineHost.Reset, each fact
/// starts the game through Game and checks the transcript, scene and prefs.
/// </summary>
public class SystemRuleTests {
	/// <summary>
	/// Counts exact transcript lines, so a sound heard twice counts as 2.
	/// </summary>
	static int Count(string line) { return EngineHost.Transcript.Count(l => l == line); }

	[Fact]
	public void StateMachineLinksAndForcedStates() {
		EngineHost.Reset();
		// A bare object holding only UnitySM keeps the log down to the states built here.
		UnitySM sm = new GameObject("SM").AddComponent<UnitySM>();
		var log = new List<string>();
		bool go = false, force = false;
		USMState a = sm.CreateState("A"), b = sm.CreateState("B"), c = sm.CreateState("C");
		a.OnEnter = () => log.Add("A+");
		a.OnExit = () => log.Add("A-");
		a.OnLateUpdate = () => log.Add("A.late");
		a.LinkTo("B", () => go);
		b.OnEnter = () => log.Add("B+");
		b.OnExit = () => log.Add("B-");
		b.OnUpdate = () => { if (force) sm.ForceSetState("C"); };
		c.OnEnter = () => log.Add("C+");
		c.OnLateUpdate = () => log.Add("C.late");
		sm.Begin("A");
		EngineHost.Step();
		go = true;
		EngineHost.Step();
		Assert.Equal("B", sm.GetStateName());
		// On the step where go turns true, A's late update still runs before A exits and B enters,
		// so a link is tested after the late update, within the same step.
		Assert.Equal("A+ A.late A.late A- B+", string.Join(" ", log));
		log.Clear();
		force = true;
		EngineHost.Step();
		Assert.Equal("C", sm.GetStateName());
		// ForceSetState called from B's update switches at once, B- then C+, and C's late update
		// waits for the next step.
		Assert.Equal("B- C+", string.Join(" ", log));
		EngineHost.Step();
		Assert.Equal("B- C+ C.late", string.Join(" ", log));
		sm.SetState("Nowhere");
		EngineHost.Step();
		Assert.Equal("C", sm.GetStateName());
		// An unknown state name is ignored: C stays current and keeps running its late update.
		Assert.Equal("B- C+ C.late C.late", string.Join(" ", log));
	}

	[Fact]
	public void ComboSequences() {
		Game.Start();
		Game.Play("wait 5");
		ComboPanel panel = GameObject.Find("ComboPanel").GetComponent<ComboPanel>();
		// Joins the four word labels and trims empty ones off the ends.
		string Words() { return string.Join(" ", Enumerable.Range(1, 4).Select(i => Game.Text("Combo Word " + i))).Trim(); }
		foreach (string bounce in new[] { "toilet", "pig", "soda", "toilet", "soda" }) {
			panel.RegisterBounce(bounce);
		}
		Game.Play("wait 60");
		// Five bounces with no combo among them show no words, no star and no voice line.
		Assert.Equal("", Words());
		Assert.Null(Game.Find("Star Left"));
		Assert.DoesNotContain(EngineHost.Transcript, l => l.StartsWith("sound vo_"));
		// the last four bounces hold the sequence
		panel.RegisterBounce("pig");
		Game.Play("wait 60");
		Assert.Equal("Toilet Soda Pig", Words());
		Assert.NotNull(Game.Find("Star Left"));
		Assert.Equal(1, Count("sound vo_TSP on SFXPlayer"));
		// cleared after the combo: the next bounce does not fire it again
		panel.RegisterBounce("monkey");
		Game.Play("wait 60");
		// A combo fires once; monkey alone does not fire it again.
		Assert.Equal(1, Count("sound vo_TSP on SFXPlayer"));
		foreach (string bounce in new[] { "dollar", "dollar", "monkey", "toilet" }) {
			panel.RegisterBounce(bounce);
		}
		Game.Play("wait 60");
		Assert.Equal("Double Money Monkey Toilet", Words());
		Assert.Equal(1, Count("sound vo_DMMT on SFXPlayer"));
		// a combo the level lays out: its children, in the order the narwhal meets them
		Transform combo = GOManager.GetPrefab("combo_duckyCornTeeth").transform;
		foreach (string child in Enumerable.Range(0, combo.childCount).Select(i => combo.GetChild(i).name).Where(c => c.StartsWith("item_"))) {
			// "item_" is cut from each child's name, and the children are registered in the
			// prefab's order.
			panel.RegisterBounce(child.Remove(0, 5));
		}
		Game.Play("wait 60");
		Assert.Equal("Rubber Ducky Corn Dentures", Words());
		Assert.Equal(1, Count("sound vo_RDCD on SFXPlayer"));
	}

	[Fact]
	public void TutorialsOnceAndSaved() {
		Game.StartSeen("SugarRush");
		EngineHost.LoadScene();
		Game.Play("", "click Play", "wait 240");
		// With the launch tutorials seen, only Tap To Flap shows.
		Assert.NotNull(Game.Find("Tap To Flap"));
		Assert.Null(Game.Find("Tutorial One"));
		Game.Play("tap", "wait 5");
		Assert.Null(Game.Find("Tap To Flap"));
		TutorialManager.CallTutorialEvent(TutorialManager.TutorialEvent.SugarRush);
		Game.Play("");
		Assert.NotNull(Game.Find("Sugar Rush Tutorial"));
		// The tutorial stops time until its OK is clicked.
		Assert.Equal(0, Time.timeScale);
		Game.Play("click Sugar Rush OK", "");
		Assert.Null(Game.Find("Sugar Rush Tutorial"));
		Assert.Equal(1, Time.timeScale);
		TutorialManager.CallTutorialEvent(TutorialManager.TutorialEvent.SugarRush);
		Game.Play("");
		// A second SugarRush event in the same run shows nothing.
		Assert.Null(Game.Find("Sugar Rush Tutorial"));
		// the next run remembers it; "How To Play" forgets every event
		EngineHost.LoadScene();
		Game.Play("wait 5");
		TutorialManager.CallTutorialEvent(TutorialManager.TutorialEvent.SugarRush);
		Game.Play("");
		Assert.Null(Game.Find("Sugar Rush Tutorial"));
		Assert.Contains("SugarRush", PlayerPrefsX.GetStringArray("TutorialFlags"));
		Game.Play("click Settings Button", "click How To Play Button");
		Assert.Empty(PlayerPrefsX.GetStringArray("TutorialFlags"));
		Game.Play("wait 240");
		Assert.NotNull(Game.Find("Tutorial One"));
		Assert.Null(Game.Find("Tap To Flap"));
	}

	[Fact]
	public void AudioZonesAndMute() {
		Game.StartSeen();
		EngineHost.LoadScene();
		Game.Launch();
		AudioManager audio = GameObject.Find("CrossFadeManager").GetComponent<AudioManager>();
		// a run starts with only the sky track heard
		Assert.Equal(0.65f, audio.mSkyTrack.volume, 0.01f);
		Assert.All(new[] { audio.mTwilightTrack, audio.mSpaceTrack, audio.mUnderWaterTrack }, t => Assert.Equal(0f, t.volume));
		audio.SetZone(2);
		Game.Play("wait 30");
		// Sky starts at 0.65 and twilight ends at 0.5. Thirty waits in, a quarter of the fade is
		// done: 0.65 × 0.75 = 0.4875 and 0.5 × 0.25 = 0.125.
		Assert.Equal(0.4875f, audio.mSkyTrack.volume, 0.01f);
		Assert.Equal(0.125f, audio.mTwilightTrack.volume, 0.01f);
		// a crossfade in progress is neither restarted nor turned to another zone (the narwhal asks for zone 1 each frame)
		audio.SetZone(3);
		Game.Play("wait 30");
		// Thirty more waits bring twilight to half, 0.25, on the same fade, and zone 3's space
		// track stays silent.
		Assert.Equal(0.25f, audio.mTwilightTrack.volume, 0.01f);
		Assert.Equal(0f, audio.mSpaceTrack.volume);
		// music off in the saved settings: no title track, no zone tracks, the effects still play
		Game.Start(false);
		PlayerPrefs.SetInt("MusicState", 0);
		PlayerPrefs.SetInt("SFXState", 1);
		EngineHost.LoadScene();
		Game.Play("wait 5", "click Play", "wait 5");
		// With MusicState 0 no music line is heard, while SFXState 1 still lets effects play.
		Assert.DoesNotContain(EngineHost.Transcript, l => l.StartsWith("sound music_"));
		Assert.True(Game.Heard("sound play on SFXPlayer"));
	}

	[Fact]
	public void SettingsTogglesSaved() {
		Game.Start();
		Game.Play("wait 5");
		Assert.Equal(1, PlayerPrefs.GetInt("SFXState"));
		Assert.Equal(1, PlayerPrefs.GetInt("MusicState"));
		Game.Play("click Settings Button", "click Sound Button", "click Music Toggle", "");
		Assert.Equal(0, PlayerPrefs.GetInt("MusicState"));
		// Turning music off saves 0 and leaves SFXState at 1.
		Assert.Equal(1, PlayerPrefs.GetInt("SFXState"));
		// the next start reads the saved toggles, whatever the last session had
		Game.Start(false);
		PlayerPrefs.SetInt("SFXState", 0);
		PlayerPrefs.SetInt("MusicState", 1);
		EngineHost.LoadScene();
		Game.Play("wait 5", "click Play", "wait 5");
		Assert.True(Game.Heard("sound music_sky on SkyMusicPlayer"));
		// SFXState 0 silences every SFXPlayer line while the sky music still plays.
		Assert.DoesNotContain(EngineHost.Transcript, l => l.EndsWith(" on SFXPlayer"));
	}

	[Fact]
	public void CopyByLanguage() {
		string saved = Environment.GetEnvironmentVariable("LC_ALL");
		try {
			// ja_JP falls back to the English "Play" in LatinBold.
			foreach (var (locale, play, font) in new[] { ("de_DE.UTF-8", "Spielen", "Latin"), ("ru_RU", "Играть", "Cyrillic"), ("ko_KR", "플레이", "CJK"), ("ja_JP", "Play", "LatinBold") }) {
				Environment.SetEnvironmentVariable("LC_ALL", locale);
				Game.Start();
				Game.Play("wait 2");
				Text label = Game.Find("Play Label").GetComponent<Text>();
				Assert.Equal(play, label.text);
				Assert.Equal(font, label.font.name);
			}
			// An unknown text ID gives null.
			Assert.Null(GameObject.Find("CopyMachine").GetComponent<CopyMachine>().getTextByID("nope"));
		}
		finally {
			Environment.SetEnvironmentVariable("LC_ALL", saved);
		}
	}

	[Fact]
	public void EscapeDebounceAndTaps() {
		Game.Start();
		Game.Play("", "click Settings Button");
		InputManager.EscapeCaptured();
		Game.Play("wait 13", "key Escape");
		// Thirteen waits after the capture fall short of the quarter second, so Escape is ignored.
		Assert.NotNull(Game.Find("Main Menu"));
		Game.Play("", "key Escape");
		// One frame later, Escape gets through.
		Assert.Null(Game.Find("Main Menu"));
		// closing the settings by Escape captured it: reopened at once, they ignore Escape for 0.25 s
		Game.Play("click Settings Button", "wait 12", "key Escape");
		Assert.NotNull(Game.Find("Main Menu"));
		Game.Play("wait 2", "key Escape");
		Assert.Null(Game.Find("Main Menu"));
		// a tap in the top tenth of the screen (the pause button's row) does not end the launch intro
		Game.Play("click Play", "wait 240");
		EngineHost.MousePosition = new Vector3(80f, 1000f);
		Game.Play("tap");
		// A tap at y 1000 is ignored; one at y 900, lower down, ends the intro.
		Assert.NotNull(Game.Find("Tutorial One"));
		EngineHost.MousePosition = new Vector3(960f, 900f);
		Game.Play("tap");
		Assert.Null(Game.Find("Tutorial One"));
	}

	[Fact]
	public void LogForwardingSkipsWarnings() {
		Game.Start();
		int requests = EngineHost.Transcript.Count(l => l.StartsWith("request "));
		Debug.LogWarning("low on donuts");
		// Warnings are not forwarded, so the count of request lines stays the same.
		Assert.Equal(requests, EngineHost.Transcript.Count(l => l.StartsWith("request ")));
		TutorialManager.CallTutorialEvent(TutorialManager.TutorialEvent.None);
		Assert.True(Game.Heard("request http://logs-01.loggly.com/inputs/YOUR_LOGGLY_TOKEN/tag/Unity3D/ LEVEL=Error"
			+ " Message=Event Fired with No Event Handler: None Stack_Trace= Project=Narwhal Device_Model=headless"));
	}
}
