// The rules the jobs rest on: the narwhal's animations, wearables and sugar rush; LevelGen's layout; GOManager's pools;
// PlayerProfile's donuts and buoys; UnlockManager's statuses and saved values.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using B = Item.BounceType;
using S = UnlockManager.LockedStatus;

/// <summary>
/// Every fact opens with one of Game's start calls, directly or through Fly or LoadUnlocks. The
/// helpers find the level and the unlock manager by scene name, so they need a loaded scene.
/// </summary>
public class GameRuleTests {
	// In flight with the tutorials done, held high above the level (no gravity) so nothing else touches it.
	static Narwhal Fly() {
		Game.StartSeen();
		EngineHost.LoadScene();
		Narwhal n = Game.Launch();
		n.gravity = 0f;
		n.transform.position = new Vector3(0f, 1000f, 0f);
		return n;
	}

	/// <summary>
	/// SendMessage hands the bounce type to whichever narwhal component handles ChangeBounceAnim,
	/// so a test can pick a bounce without an item to bounce on.
	/// </summary>
	static void Bounce(Narwhal n, B type) { n.gameObject.SendMessage("ChangeBounceAnim", type); }

	static string Anim(Narwhal n) { return n.skelAnim.state.ToString(); }

	static bool Shown(Narwhal n, string slot) { return n.skelAnim.skeleton.FindSlot(slot).visible; }

	/// <summary>
	/// ItemCollision is called directly with the narwhal, so the item takes effect wherever GetObj
	/// put it, with no contact needed.
	/// </summary>
	static void Hit(Narwhal n, string item) { GOManager.GetObj(item).GetComponent<Item>().ItemCollision(n.gameObject, true, true); }

	static LevelGen Level() { return GameObject.Find("Level").GetComponent<LevelGen>(); }

	static UnlockManager Unlocks() { return GameObject.Find("UnlockManager").GetComponent<UnlockManager>(); }

	// Moves the level on to zone z as the flight does and lets it lay the zone out; that zone's objects in a layer.
	static List<ZoneItem> Zone(LevelGen gen, int z, int layer) {
		// The same x, z * zoneWidth - 1, is sent z + 40 times: 40 times at x = -1 for zone 0, and
		// 45 times for zone 5. That is enough messages for the level to reach zone z and lay it
		// out.
		for (int i = 0; i < z + 40; i++) {
			gen.gameObject.SendMessage("CheckForZoneChange", z * gen.zoneWidth - 1f);
		}
		// Donuts are left out here; SectorCountsClamped counts a zone's donuts on their own.
		return gen.potentialItems.FindAll(i => i.zoneNumber == z && i.layer == layer && !i.type.StartsWith("donut"));
	}

	[Fact]
	public void AnimationPriorityAndQueue() {
		Narwhal n = Fly();
		Bounce(n, B.Long);
		Assert.Equal("fly4", Anim(n));
		// A Small bounce is expected to leave the Long bounce's fly4 playing.
		Bounce(n, B.Small);
		Assert.Equal("fly4", Anim(n));
		// A Wearable bounce does override fly4, and a High bounce can't cut clothesSwap short.
		Bounce(n, B.Wearable);
		Assert.Equal("clothesSwap", Anim(n));
		Bounce(n, B.High);
		Assert.Equal("clothesSwap", Anim(n));
		// After the swap ends fly2 plays, not fly4, so the High bounce sent during clothesSwap was
		// kept rather than dropped.
		Game.Play("wait 50");
		Assert.Equal("fly2", Anim(n));
		Bounce(n, B.Long);
		Game.Play("wait 90");
		Assert.Equal("fly1", Anim(n));
	}

	[Fact]
	public void WearablesBySlot() {
		Narwhal n = Fly();
		string[] props = { "prop", "prop1", "prop2", "prop3", "prop4", "engine" };
		Hit(n, "topHat");
		Assert.True(Shown(n, "wearable_topHat"));
		Assert.DoesNotContain(props, p => Shown(n, p));
		// The wig takes the hat's place: the hat is neither worn nor drawn.
		Hit(n, "wig");
		Assert.True(n.IsWearing("wig") && Shown(n, "wearable_wig"));
		Assert.False(n.IsWearing("topHat") || Shown(n, "wearable_topHat"));
		// The carrot hides the horn, the stilettos hide both feet, and the pacifier hides the
		// "toung" slot.
		Hit(n, "carrot");
		Assert.True(Shown(n, "wearable_carrot") && !Shown(n, "horn"));
		Hit(n, "stiletto");
		Hit(n, "pacifier");
		Assert.True(Shown(n, "wearable_stiletto1") && Shown(n, "wearable_stiletto2") && Shown(n, "wearable_pacifier"));
		Assert.False(Shown(n, "footBack") || Shown(n, "footFront") || Shown(n, "toung"));
		Hit(n, "snorkel");
		// This wait lets the snorkel's clothesSwap end, since no bounce can cut it short, so the
		// Long bounce below starts a spin.
		Game.Play("wait 50");
		// a spin hides all but the snorkel from its hideWearables event to its showWearables event
		Bounce(n, B.Long);
		Game.Play("wait 30");
		Assert.True(n.IsSpinning() && Shown(n, "wearable_snorkel"));
		Assert.False(Shown(n, "wearable_wig") || Shown(n, "wearable_carrot") || Shown(n, "wearable_stiletto2"));
		Game.Play("wait 60");
		Assert.False(n.IsSpinning());
		Assert.True(Shown(n, "wearable_wig") && Shown(n, "wearable_carrot") && Shown(n, "wearable_stiletto2"));
		// the tornado strips everything and brings back the props, the horn, shoes and tongue
		GOManager.GetObj("tornado").GetComponent<Tornado>().InvokeCustomCollision(n.gameObject);
		Assert.False(n.IsWearing("wig") || n.IsWearing("snorkel") || Shown(n, "wearable_carrot") || Shown(n, "wearable_pacifier"));
		Assert.True(props.All(p => Shown(n, p)) && Shown(n, "horn") && Shown(n, "footFront") && Shown(n, "toung"));
	}

	[Fact]
	public void SugarRushFlapsFreeUntilItEnds() {
		Narwhal n = Fly();
		// The donut collected first shows that taps during the rush leave it alone and only the
		// tap after the rush spends it.
		PlayerProfile.CollectDonut();
		n.gameObject.SendMessage("CollideWithSugarRush");
		Assert.NotNull(Game.Find("SugarLayer1"));
		Game.Play("wait 30", "tap", "wait 20", "tap", "wait 5");
		Assert.Equal(2, EngineHost.Transcript.Count(l => l == "spine flyNarwhal rainbowJump"));
		Assert.Equal(1, PlayerProfile.currentDonuts);
		// At 30 + 20 + 5 + 260 = 315 after the rush began, the rush is over: its layer is gone and
		// fly1 is back.
		Game.Play("wait 260");
		Assert.Null(Game.Find("SugarLayer1"));
		Assert.Equal("fly1", Anim(n));
		Game.Play("tap", "wait 5");
		Assert.Equal(0, PlayerProfile.currentDonuts);
		Assert.Equal("donutJump", Anim(n));
	}

	[Fact]
	public void WeightedDrawBySector() {
		Game.Start();
		LevelGen gen = Level();
		// With locking off, the submarine, which UnlockStatuses finds locked, can be drawn.
		gen.unlockManager.allowObjectsToBeLocked = false;
		SimpleJSON.JSONNode ocean = gen.levelData["layers"][0];
		ocean["objCounts"].Value = "20";
		// snorkel, eel, jellyfish, submarine, clam
		string[] weights = { "0", "9,0", "1,0", "0,1", "0" };
		for (int i = 0; i < weights.Length; i++) {
			ocean["objects"][i]["weight"].Value = weights[i];
		}
		Game.Play("");
		var drawn = Zone(gen, 0, 0).Select(i => i.type).ToList();
		Assert.Equal(new[] { "underwater_eel", "underwater_jellyfish" }, drawn.Distinct().OrderBy(t => t));
		// At 9 in 10, about 18 of the 20 draws should be eels; the bound of 16 leaves room for
		// chance.
		Assert.True(drawn.Count(t => t == "underwater_eel") >= 16);
		// sector 1, and sector 6 past the weights' list, draw by the last weights
		Assert.All(Zone(gen, 5, 0).Concat(Zone(gen, 30, 0)), i => Assert.Equal("underwater_submarine", i.type));
	}

	[Fact]
	public void SectorCountsClamped() {
		Game.Start();
		LevelGen gen = Level();
		gen.unlockManager.allowObjectsToBeLocked = false;
		Game.Play("");
		// Zones 0, 5 and 10 hold 3, 4 and 5 objects; zone 30, in sector 6, keeps zone 10's 5.
		Assert.Equal(new[] { 3, 4, 5, 5 }, new[] { 0, 5, 10, 30 }.Select(z => Zone(gen, z, 0).Count));
		Assert.Equal(3, gen.potentialItems.Count(i => i.zoneNumber == 30 && i.layer == 0 && i.type.StartsWith("donut")));
	}

	[Fact]
	public void OverlapsRejectedThenGivenUp() {
		Game.Start();
		LevelGen gen = Level();
		SimpleJSON.JSONNode ocean = gen.levelData["layers"][0];
		// Giving every ocean object one height crowds them onto a single line, so many draws
		// overlap.
		ocean["minY"].Value = ocean["maxY"].Value = "-50";
		ocean["objCounts"].Value = "30";
		Game.Play("");
		List<ZoneItem> items = Zone(gen, 0, 0);
		Assert.DoesNotContain(items, a => items.Any(b => a != b && a.bounds.Intersects(b.bounds)));
		// No placed bounds intersect, and fewer than the 30 asked for are placed, though at least
		// 8. Overlapping draws are rejected, and after enough rejections the draw is given up.
		Assert.InRange(items.Count, 8, 29);
		// The crowded ocean does not stop layer 4 of the same zone from being laid out.
		Assert.NotEmpty(Zone(gen, 0, 4));
	}

	[Fact]
	public void GravityByHeight() {
		Narwhal n = Fly();
		n.transform.position = new Vector3(0f, 300f, 0f);
		Game.Play("");
		Assert.Equal(0.7f, n.gravityScalar);
		LevelGen gen = Level();
		// Each upper edge is inclusive: 150 still gives 1 and 150.5 gives 0.85, while 600 still
		// gives 0.5 and 601 is back to 1.
		Assert.Equal(new[] { 1f, 1f, 1f, 0.85f, 0.85f, 0.5f, 1f }, new[] { -50f, 20f, 150f, 150.5f, 250f, 600f, 601f }.Select(gen.GetGravityScalarAt));
	}

	[Fact]
	public void PoolsLimitReuseAndRelease() {
		Game.Start();
		Game.Play("");
		var buoys = new List<GameObject>();
		for (int i = 0; i < 12; i++) {
			buoys.Add(GOManager.GetReusableObj("Buoy"));
		}
		// Two of the twelve requests are past the limit; they return null and are dropped.
		buoys.RemoveAll(b => b == null);
		// the buoy's maxAllowed is 10
		Assert.Equal(10, EngineHost.SceneObjects.Count(o => o.name == "Buoy"));
		Assert.Equal(buoys.Count, buoys.Distinct().Count());
		GOManager.ReleaseObject(buoys[3]);
		// A released buoy is the very object handed out next; once it is taken again, the pool is
		// empty.
		Assert.Same(buoys[3], GOManager.GetReusableObj("Buoy"));
		Assert.Null(GOManager.GetReusableObj("Buoy"));
		GameObject toilet = GOManager.GetObj("toilet");
		GOManager.ReleaseObject(toilet);
		Game.Play("");
		// toilet == null uses Unity's equality, which is true once the released, unpooled toilet
		// has been destroyed a run later.
		Assert.True(toilet == null);
		// one sleigh on screen at a time, until it is released or a new level starts
		GameObject sleigh = GOManager.GetObj("sleigh");
		Assert.NotNull(sleigh);
		Assert.Null(GOManager.GetObj("sleigh"));
		GOManager.ReleaseObject(sleigh);
		Assert.NotNull(GOManager.GetObj("sleigh"));
		EngineHost.LoadScene();
		Game.Play("");
		Assert.NotNull(GOManager.GetObj("sleigh"));
	}

	[Fact]
	public void DonutsEatenOnlyWhenHeld() {
		Game.Start();
		Game.Play("");
		// Eating with no donuts fails, opens the out-of-donuts tutorial and saves its flag.
		Assert.False(PlayerProfile.EatDonut());
		Assert.NotNull(Game.Find("Out Of Donuts Tutorial"));
		Assert.Contains("OutOfDonuts", PlayerPrefsX.GetStringArray("TutorialFlags"));
		PlayerProfile.CollectDonut();
		PlayerProfile.CollectDonut();
		Assert.True(PlayerProfile.EatDonut());
		// the HUD's count drops when its animation takes the donut
		Assert.Equal((1, 2), (PlayerProfile.currentDonuts, PlayerProfile.sVisibleDonuts));
		Assert.True(PlayerProfile.EatDonut());
		Assert.False(PlayerProfile.EatDonut());
		Assert.Equal(0, PlayerProfile.currentDonuts);
	}

	/// <summary>
	/// Exact comparison works because every x used is a multiple of 0.25, which a float holds
	/// exactly.
	/// </summary>
	static bool BuoyAt(float x) { return EngineHost.SceneObjects.Any(o => o.name == "Buoy" && o.transform.position.x == x); }

	[Fact]
	public void BuoysPlacedOncePerRun() {
		Game.Start(false);
		// Buoys are saved out of order, so placement goes by position, not by the order they were
		// created.
		PlayerProfile.CreateBuoy(91.25f, "", true, true);
		PlayerProfile.CreateBuoy(131.25f, "", true, true);
		// the first two zones' buoys, one wearing a hat, stand from the start
		PlayerProfile.CreateBuoy(20f, "topHat,", true, true);
		PlayerProfile.CreateBuoy(51.25f, "", true, true);
		EngineHost.LoadScene();
		Game.Play("", "");
		Assert.True(BuoyAt(20f) && BuoyAt(51.25f));
		GameObject level = Level().gameObject;
		// Reaching x = 1 places the buoy at 91.25, while the one at 131.25 waits for x = 41.
		level.SendMessage("CheckForZoneChange", 1f);
		Assert.True(BuoyAt(91.25f));
		Assert.False(BuoyAt(131.25f));
		// A placed buoy is no longer among the saved buoys GetBuoysWithin finds, so it is not
		// placed twice in a run.
		Assert.Empty(PlayerProfile.GetBuoysWithin(80f, 120f));
		level.SendMessage("CheckForZoneChange", 41f);
		Assert.True(BuoyAt(131.25f));
		// hitting a buoy forgets it; the next run places the others again
		EngineHost.SceneObjects.First(o => o.name == "Buoy" && o.transform.position.x == 131.25f).GetComponent<Item>().ItemCollision(Game.Narwhal().gameObject, true, true);
		// The next run places the buoy at 91.25, which was never hit, again, but not the hit one.
		EngineHost.LoadScene();
		Game.Play("", "");
		level = Level().gameObject;
		level.SendMessage("CheckForZoneChange", 1f);
		level.SendMessage("CheckForZoneChange", 41f);
		Assert.True(BuoyAt(91.25f));
		Assert.False(BuoyAt(131.25f));
	}

	/// <summary>
	/// Prefs are written between Game.Start(false) and the scene load, so UnlockManager starts from
	/// the given values.
	/// </summary>
	static UnlockManager LoadUnlocks(int currency, string[] unlocked, string[] newUnlocks) {
		Game.Start(false);
		PlayerPrefs.SetInt("Currency", currency);
		PlayerPrefsX.SetStringArray("UnlockedItems", unlocked);
		PlayerPrefsX.SetStringArray("NewUnlocks", newUnlocks);
		EngineHost.LoadScene();
		Game.Play("");
		return Unlocks();
	}

	[Fact]
	public void UnlockStatuses() {
		UnlockManager um = LoadUnlocks(0, new[] { "topHat" }, new[] { "carrot" });
		Assert.Equal(new[] { S.Unlocked, S.Unlocked, S.Unlocked, S.Locked, S.Locked, S.Unlocked, S.NewUnlock },
			new[] { "toilet", "donut3", "underwater_eel", "sleigh", "underwater_submarine", "topHat", "carrot" }.Select(um.GetLockedStatus));
		// the first hit makes a new unlock a plain unlock, saved
		Hit(Game.Narwhal(), "carrot");
		Assert.Equal(S.Unlocked, um.GetLockedStatus("carrot"));
		Assert.Equal(new[] { "topHat", "carrot" }, PlayerPrefsX.GetStringArray("UnlockedItems"));
		Assert.Empty(PlayerPrefsX.GetStringArray("NewUnlocks"));
	}

	[Fact]
	public void UnlockPercentage() {
		Assert.Equal(30f / 38f, LoadUnlocks(0, new string[0], new string[0]).GetUnlockPercentage());
		UnlockManager um = LoadUnlocks(0, new[] { "topHat", "rocket" }, new[] { "carrot" });
		// Unlocking topHat and rocket plus a new carrot adds three, giving 33 of 38, so a new
		// unlock counts as unlocked.
		Assert.Equal(33f / 38f, um.GetUnlockPercentage());
		um.allowObjectsToBeLocked = false;
		Assert.Equal(1f, um.GetUnlockPercentage());
	}

	[Fact]
	public void BadgeWhenLockedItemAffordable() {
		UnlockManager um = LoadUnlocks(14, new string[0], new string[0]);
		// With nothing unlocked, 14 is too little and 15 is enough; with the carrot unlocked, 19
		// is too little. So the carrot costs exactly 15, and every other locked item costs more
		// than 19.
		Assert.False(um.DisplayAvailableContentBadge());
		um.AddUserCurrency(1);
		Assert.True(um.DisplayAvailableContentBadge());
		um = LoadUnlocks(19, new[] { "carrot" }, new string[0]);
		Assert.False(um.DisplayAvailableContentBadge());
		um = LoadUnlocks(100, new[] { "carrot", "topHat", "sleigh", "submarine", "motorcycle", "broom", "rocket", "tornado" }, new string[0]);
		Assert.False(um.DisplayAvailableContentBadge());
	}

	[Fact]
	public void SavedValuesVerified() {
		// Loading checks saved values: currency -5 becomes 0, the unknown names are dropped, and
		// topHat stays a new unlock.
		UnlockManager um = LoadUnlocks(-5, new[] { "carrot", "bogus" }, new[] { "ghost", "topHat" });
		Assert.Equal(0, PlayerPrefs.GetInt("Currency"));
		Assert.Equal(new[] { "carrot" }, PlayerPrefsX.GetStringArray("UnlockedItems"));
		Assert.Equal(new[] { "topHat" }, PlayerPrefsX.GetStringArray("NewUnlocks"));
		Assert.Equal(S.NewUnlock, um.GetLockedStatus("topHat"));
	}
}
