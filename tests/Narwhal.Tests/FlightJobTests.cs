// Jobs 2 to 8 of shared/JOBS.md, one short test each, through the example's scene and its input lines.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class FlightJobTests {
	// A player who has seen the tutorials (but those named) and holds the clams given, launched from the Play button.
	static Narwhal Run(int clams = 0, params string[] unseen) {
		// Currency is written after the flags and before the scene loads.
		Game.StartSeen(unseen);
		PlayerPrefs.SetInt("Currency", clams);
		EngineHost.LoadScene();
		return Game.Launch();
	}

	// A level object as GOManager hands it to LevelGen, put in the narwhal's path; the next frames bring the touch.
	static void Hit(string name) {
		Narwhal n = Game.Narwhal();
		GOManager.GetObj(name).transform.position = n.transform.position + n.GetVelocity() * 2f;
		Game.Play("wait 4");
	}

	static void MoveTo(Narwhal n, float x, float y) { n.transform.position = new Vector3(x, y, 0f); }

	static string State(Narwhal n) { return n.GetComponent<UnitySM>().GetStateName(); }

	static int Count(string line) { return EngineHost.Transcript.Count(l => l == line); }

	/// <summary>
	/// Counts every bounce sound by its prefix, whatever follows.
	/// </summary>
	static int Flaps() { return EngineHost.Transcript.Count(l => l.StartsWith("sound bounce")); }

	static bool Visible(Narwhal n, string slot) { return n.skelAnim.skeleton.FindSlot(slot).visible; }

	[Fact]
	public void PlayAndLaunch() {
		Game.Start();
		Game.Play("", "click Play", "");
		Assert.NotNull(Game.Find("HUD(Clone)"));
		Assert.Null(Game.Find("Title"));
		Assert.Equal(GameCamera.FollowMode.SinkIntoOcean, GameCamera.followMode);
		Assert.True(Game.Heard("sound music_sky on SkyMusicPlayer") && Game.Heard("music stop TitleMusicPlayer"));
		Narwhal n = Game.Narwhal();
		// at the bottom the launch; its animation event holds it on the intro tutorial until a tap
		Game.Play("wait 240", "wait 60");
		Assert.True(Game.Heard("spine launchNarwhal launch"));
		Assert.Equal("Launch", State(n));
		Assert.Equal("Tap to flap!", Game.Text("Tutorial One Text"));
		Game.Play("tap", "wait 40");
		Assert.Null(Game.Find("Tutorial One"));
		Assert.Equal("Fly", State(n));
		Assert.Equal(GameCamera.FollowMode.Gameplay, GameCamera.followMode);
		Game.Play("wait 30");
		// Once in gameplay mode, the camera leads the narwhal by 5 to 6.5 units.
		Assert.InRange(Camera.main.transform.position.x - n.transform.position.x, 5f, 6.5f);
	}

	[Fact]
	public void Flight() {
		// OutOfDonuts is left unseen so that the first tap with no donut shows it.
		Narwhal n = Run(0, "OutOfDonuts");
		// no donut yet: the out-of-donuts tutorial; then the intro's donut trail feeds the flaps
		Game.Play("tap", "");
		Assert.NotNull(Game.Find("Out Of Donuts Tutorial"));
		// The tutorial holds time at 0 until OK is clicked.
		Assert.Equal(0f, Time.timeScale);
		Game.Play("click Out Of Donuts OK", "wait 30");
		Assert.Equal(2, PlayerProfile.currentDonuts);
		Game.Play("tap", "");
		Assert.True(n.GetVelocity().y > 0.7f);
		Assert.True(Game.Heard("anim HUD(Clone) UI_donutUse"));
		Game.Play("wait 20");
		Assert.Equal("1", Game.Text("DonutCount"));
		// Distance shows as whole meters from launchXPos, with group separators.
		Assert.Equal((n.transform.position.x - n.launchXPos).ToString("n0") + "m", Game.Text("Distance"));
		// none left: no flap, and the tutorial only the first time
		PlayerProfile.currentDonuts = 0;
		int flaps = Flaps();
		Game.Play("tap", "");
		Assert.Equal(flaps, Flaps());
		// Its flag is saved by now, so the tutorial does not come back.
		Assert.Null(Game.Find("Out Of Donuts Tutorial"));

		// the snorkel floats it up out of the water, where it is lost with a splash and an ice hole
		MoveTo(n, 10f, 30f);
		Hit("snorkel");
		Assert.True(n.IsWearing("snorkel"));
		MoveTo(n, n.transform.position.x, -30f);
		// Counted before surfacing, so only this splash is added.
		int splashes = Count("sound splash on SFXPlayer");
		Game.Play("wait 10");
		Assert.Equal("Fly", State(n));
		Game.Play("wait 60");
		Assert.True(n.transform.position.y > -5f);
		Assert.False(n.IsWearing("snorkel"));
		Assert.Equal(splashes + 1, Count("sound splash on SFXPlayer"));
		Assert.True(Game.Heard("spine SnorkelLoss(Clone) animation"));
		// The ice hole sits at y -3, past where the snorkel was taken.
		Assert.Contains(EngineHost.SceneObjects, o => o.name == "IceHole(Clone)" && o.transform.position.x > 10f && o.transform.position.y == -3f);
		// Gravity is full near the water and halved at 400 up.
		Assert.Equal(1f, n.gravityScalar);
		MoveTo(n, n.transform.position.x, 400f);
		Game.Play("");
		Assert.Equal(0.5f, n.gravityScalar);
		MoveTo(n, n.transform.position.x, -8f);
		Game.Play("wait 2");
		Assert.Equal("Fallen", State(n));
	}

	[Fact]
	public void LevelGeneration() {
		// a first run ends in the water; the second meets its buoy while zones fill ahead and empty behind
		Narwhal n = Run();
		// the combos laid out before the launch stand once each; an unknown object gets the default bounds
		Vector3[] combos = GameObject.Find("Level").GetComponentsInChildren<Item>().Where(i => i.isComboParent).Select(i => i.transform.position).ToArray();
		Assert.NotEmpty(combos);
		Assert.Equal(combos.Distinct().Count(), combos.Length);
		Assert.Equal(new Vector3(5f, 5f, 0f), GOManager.GetObjectBounds("nothing").size);
		// Below the water at -8 the run ends; buoyX is where it stopped.
		MoveTo(n, 61.5f, -8f);
		Game.Play("wait 3");
		float buoyX = n.transform.position.x;
		Game.Play("click RetryButton", "wait 240", "tap", "wait 40");
		n = Game.Narwhal();
		GameObject level = GameObject.Find("Level");
		string data = Resources.Load<TextAsset>("levelData").text;
		var seen = new HashSet<string>();
		// Sweeps from 0 to 240 in steps of 20, ten frames each, collecting every name laid out.
		for (int x = 0; x <= 240; x += 20) {
			MoveTo(n, x, 30f);
			Game.Play("wait 10");
			seen.UnionWith(level.GetComponentsInChildren<Item>().Select(i => i.name));
			if (x == 0) {
				Assert.Contains(EngineHost.SceneObjects, o => o.name == "Buoy" && o.transform.position.x == buoyX);
			}
		}
		Assert.True(seen.Count > 8);
		Assert.All(seen, s => Assert.True(s.StartsWith("donut") || data.Contains("\"" + s + "\""), s));
		// This fresh profile has bought none of these unlockables, so none of them is drawn.
		Assert.Empty(seen.Intersect(new[] { "carrot", "topHat", "sleigh", "motorcycle", "rocket", "tornado" }));
		Item[] items = level.GetComponentsInChildren<Item>();
		Assert.DoesNotContain(items, i => i.transform.position.x < 150f && !i.disabled); // what was eaten stays hidden
		// Zones ahead are filled: more than five loose objects lie past 200.
		Assert.True(items.Count(i => i.transform.position.x > 200f && !i.isComboParent) > 5);
	}

	[Fact]
	public void ItemCollisions() {
		Narwhal n = Run();
		Hit("monkey");
		Assert.True(Game.Heard("spine flyNarwhal fly2 loop") && Game.Heard("spine visual hit"));
		Assert.True(n.GetVelocity().y > 0.8f);
		int donuts = PlayerProfile.currentDonuts;
		Hit("donut1");
		Assert.Equal(donuts + 1, PlayerProfile.currentDonuts);
		Assert.True(Game.Heard("anim HUD(Clone) UI_donutCollect"));
		Hit("clam");
		Assert.Equal(1, PlayerPrefs.GetInt("Currency"));

		// wearables dress it (two-part shoes, the carrot for the horn); the tornado strips and flings it
		Hit("stiletto");
		Hit("carrot");
		Assert.True(Game.Heard("spine flyNarwhal clothesSwap"));
		// Stilettos show in two slots and hide the back foot.
		Assert.True(n.IsWearing("stiletto") && Visible(n, "wearable_stiletto2") && !Visible(n, "footBack"));
		Assert.True(Visible(n, "wearable_carrot") && !Visible(n, "horn"));
		Hit("tornado");
		Assert.False(n.IsWearing("stiletto") || n.IsWearing("carrot"));
		Assert.True(Visible(n, "horn") && Visible(n, "footBack"));
		// The tornado throws it back, and its x speed drops under 0.3.
		Assert.True(n.GetVelocity().x < 0.3f);

		// custom handlers
		donuts = PlayerProfile.currentDonuts;
		Hit("thunderCloud");
		Assert.Equal(donuts - 1, PlayerProfile.currentDonuts);
		Hit("oldBird");
		Assert.NotNull(Game.Find("BirdStain(Clone)"));
		Hit("dreidel");
		// The dreidel spawns at least 85 donuts of types 10 to 12.
		Assert.True(EngineHost.SceneObjects.Count(o => o.name == "donut10" || o.name == "donut11" || o.name == "donut12") >= 85);

		// sugar rush: its backdrop and music, flaps free of donuts
		Hit("sugarRushDonut");
		Assert.NotNull(Game.Find("SugarRushVFX"));
		Assert.NotNull(Game.Find("SugarLayer1"));
		Assert.True(Game.Heard("sound music_sugarRush on SugarRushMusicPlayer"));
		PlayerProfile.currentDonuts = 0;
		int flaps = Flaps();
		Game.Play("tap", "");
		// With no donuts, the tap still flaps.
		Assert.Equal(flaps + 1, Flaps());

		// the parachute floats it level; the worm hole drops it
		Hit("parachute");
		float y = n.transform.position.y;
		Game.Play("wait 30");
		Assert.Equal(y, n.transform.position.y, 2);
		Hit("wormHole");
		// The worm hole drops it 10 units.
		Assert.Equal(y - 10f, n.transform.position.y, 2);
	}

	[Fact]
	public void Combos() {
		Narwhal n = Run();
		// a combo as the level lays it out, met in level flight at its first child: each bounce carries on to the next
		n.gameObject.SendMessage("OverrideVelocity", Vector3.right);
		Transform combo = GOManager.GetPrefab("combo_toiletSodaPig").transform;
		// The same offset moves every child, so the combo keeps its layout with the toilet 4 units
		// ahead.
		Vector3 offset = n.transform.position + Vector3.right * 4f - combo.Find("item_toilet").position;
		foreach (Transform child in Enumerable.Range(0, combo.childCount).Select(combo.GetChild).Where(c => c.name.StartsWith("item_"))) {
			// Remove(0, 5) strips "item_" to give the object's name.
			GOManager.GetObj(child.name.Remove(0, 5)).transform.position = child.position + offset;
		}
		Game.Play("wait 40");
		Assert.Equal(new[] { "Toilet", "Soda", "Pig" }, new[] { 1, 2, 3 }.Select(i => Game.Text("Combo Word " + i)));
		Assert.True(Game.Heard("anim ComboPanel combo_TSP"));
		Game.Play("wait 40");
		Assert.NotNull(Game.Find("Star Left"));
		// The voice line plays exactly once.
		Assert.Equal(1, Count("sound vo_TSP on SFXPlayer"));
	}

	[Fact]
	public void GameOver() {
		// 250m out with 13 clams: three more are counted, enough for the carrot (15)
		Narwhal n = Run(13);
		MoveTo(n, 226f, -8f);
		Game.Play("wait 3");
		Assert.Equal("Fallen", State(n));
		Assert.True(Game.Heard("ad game end") && Game.Heard("sound music_levelEnd on LevelEndMusicPlayer"));
		Assert.Contains(EngineHost.SceneObjects, o => o.name == "Buoy" && o.transform.position.x == n.transform.position.x);
		// There is no badge before the wrap-up; 16 clams then afford the carrot at 15.
		Assert.Null(Game.Find("Wrap Store Badge"));
		int sky = Count("sound music_sky on SkyMusicPlayer");
		Game.Play("wait 240");
		Assert.Equal("250m", Game.Text("WrapUpDist"));
		Assert.Equal("+3", Game.Text("clamText"));
		Assert.Equal("16", Game.Text("currencyText"));
		Assert.Equal(16, PlayerPrefs.GetInt("Currency"));
		Assert.Equal("250m", Game.Text("BestDist"));
		Assert.True(Game.Heard("anim BestDistanceRoot wrap_newHighScore"));
		Assert.NotNull(Game.Find("Wrap Store Badge"));
		// Sky music starts once more after the wrap-up.
		Assert.Equal(sky + 1, Count("sound music_sky on SkyMusicPlayer"));

		// a shorter run keeps the best distance
		Game.Play("click RetryButton", "wait 240", "tap", "wait 40");
		MoveTo(Game.Narwhal(), 126f, -8f);
		Game.Play("wait 240");
		Assert.Equal("150m", Game.Text("WrapUpDist"));
		Assert.Equal("250m", Game.Text("BestDist"));
		// The saved best is the unrounded distance, which shows as 250m.
		Assert.InRange(PlayerPrefs.GetFloat("BestDist"), 250f, 251f);
		// Only the first, longer run plays the new-high-score animation.
		Assert.Equal(1, Count("anim BestDistanceRoot wrap_newHighScore"));
	}

	[Fact]
	public void Pause() {
		Narwhal n = Run();
		Game.Play("click Pause", "");
		Assert.NotNull(Game.Find("PauseMenu(Clone)"));
		Vector3 at = n.transform.position;
		Game.Play("wait 30");
		// While paused, the narwhal does not move over 30 frames.
		Assert.Equal(at, n.transform.position);
		Game.Play("click Resume", "wait 5");
		Assert.Null(Game.Find("PauseMenu(Clone)"));
		Assert.NotEqual(at, n.transform.position);
		// losing focus or Escape pauses; Escape while paused, or the Quit button, returns to the title
		Game.Play("unfocus", "");
		Assert.NotNull(Game.Find("PauseMenu(Clone)"));
		// A frame passes after Resume, so the Escape that follows finds play running.
		Game.Play("click Resume", "", "key Escape", "");
		Assert.NotNull(Game.Find("PauseMenu(Clone)"));
		Game.Play("key Escape", "wait 5");
		Assert.Equal("Play", Game.Text("Play Label"));
		Assert.Null(Game.Find("PauseMenu(Clone)"));
		Game.Play("click Play", "wait 240", "tap", "wait 40", "click Pause", "click Quit", "wait 5");
		Assert.Equal("Play", Game.Text("Play Label"));
		Assert.Equal("Idle", State(Game.Narwhal()));
	}
}
