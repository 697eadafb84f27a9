// Part of the headless engine host for Narwhal (example/), not part of the game: the prefab assets the scene's fields
// point at (HUD, pause menu, bird stain, the clam that flies to the counter, splash, ice and snorkel-loss effects),
// those the scripts load by path (Prefabs/IceHole, LevelObjects/Buoy, and LevelObjects.cs's level objects), and the
// narwhal's skeleton data.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Kit;

public static class Prefabs {
	public static GameObject HUD, PauseMenu, BirdStain, SandDollar, Splash, SplashExit, IceExplosion, SnorkelLoss;
	public static SkeletonDataAsset Narwhal, Water, Lightning, Bubbles;

	// The narwhal's slots (Narwhal and Buoy touch them): body parts, props and a wearable_ slot for each wearable.
	static string[] NarwhalSlots() {
		string[] parts = { "body", "horn", "toung", "footBack", "footFront", "prop", "prop1", "prop2", "prop3", "prop4", "engine" };
		return parts.Concat(LevelObjects.Wearables.Union(new[] { "carrot", "snorkel" }).Select(w => "wearable_" + w)).ToArray();
	}

	public static void Create() {
		LevelObjects.Register();
		EngineHost.CreatingAssets = true;
		Narwhal = Skeleton(NarwhalSlots(), "launch 2 getJiggyWithIt@1.5", "fly1 1", "fly2 0.9 scream@0.2", "fly3 0.6",
			"fly4 1.4 hideWearables@0.1 scream@0.3 showWearables@1.3", "clothesSwap 0.8", "electrocute 1 electrocute@0.05",
			"rocket 2.5", "submarine 2.5", "motorcycle 2.5", "broom 2.5", "parachute 3", "sleigh 2", "donutCollect 0.8",
			"donutJump 0.6", "rainbowJump 0.6", "rainbowMode 1");
		Water = Skeleton(new[] { "water" }, "animation 4");
		Lightning = Skeleton(new[] { "bolt" }, "animation 3");
		Bubbles = Skeleton(new[] { "bubbles" }, "animation 2");
		SkeletonDataAsset effect = Skeleton(new[] { "fx" }, "animation 1");
		Splash = Effect("Splash", effect);
		SplashExit = Effect("SplashExit", effect);
		IceExplosion = Effect("IceExplosion", effect);
		SnorkelLoss = Effect("SnorkelLoss", effect);

		GameObject iceHole = SpriteObj("IceHole", null).gameObject;
		EngineHost.RegisterPrefab("Prefabs/IceHole", iceHole);

		// the buoy left where a run ended: the narwhal's rig with what it wore
		GameObject buoy = Obj("Buoy");
		var item = Add<Item>(buoy);
		item.bounces = item.isBuoy = true;
		item.bounceAmt = new Vector3(1f, 1.2f, 0f);
		item.requiresUnlock = item.registersForCombos = false;
		item.maxAllowed = 10;
		item.collisionSFX = Clip("buoyBounce");
		var b = Add<Buoy>(buoy);
		b.skelAnim = Rig(Obj("visual", buoy), Skeleton(NarwhalSlots(), "idle 2", "hit 0.5"));
		b.iceHole = SpriteObj("iceHole", buoy, 0, -1f, "IceHole").gameObject;
		GameObject sub = Obj("subcollider", buoy);
		var trigger = Add<CircleCollider2D>(sub);
		trigger.radius = 1f;
		trigger.isTrigger = true;
		Add<ItemSubcollider>(sub);
		var bounds = Add<BoxCollider2D>(Obj("overlapbounds", buoy));
		bounds.size = new Vector2(3f, 3f);
		bounds.isTrigger = true;
		EngineHost.RegisterPrefab("LevelObjects/Buoy", buoy);

		SandDollar = Obj("SandDollar");
		SpriteObj("clam", SandDollar);
		Add<SandDollar>(SandDollar);

		BirdStain = Canvas("BirdStain");
		Panel("Stain", BirdStain, Screen.width / 2, Screen.height / 2, true, 900, 700);
		Add<DestroyInSeconds>(BirdStain).lifetime = 3f;

		MakeHUD();
		PauseMenu = Canvas("PauseMenu");
		Panel("Pause Scrim", PauseMenu, 960, 540, true, 1920, 1080);
		Label("Paused", PauseMenu, "Paused", 960, 760, null, 64);
		Button("Resume", PauseMenu, 960, 540, "UI", "PauseMenuButton", "Resume", "Resume");
		Button("Quit", PauseMenu, 960, 400, "UI", "PauseMenuButton", "Quit", "Quit");
		EngineHost.CreatingAssets = false;
	}

	static GameObject Effect(string name, SkeletonDataAsset data) {
		GameObject go = Obj(name);
		Rig(go, data, "animation").loop = false;
		Add<DestroyOnAnimEnd>(go);
		return go;
	}

	// HUD: donut count (DonutBG with the donut icons), distance, and the tutorial's dismiss button.
	static void MakeHUD() {
		HUD = Canvas("HUD");
		States(HUD, true, "UI_donutCollect 0.5", "UI_donutUse 0.4 TakeDonut@0.2");
		Add<AnimationDispatch>(HUD);
		Add<HUDScript>(HUD);
		Add<HUDData>(HUD);
		GameObject bg = Panel("DonutBG", HUD, 160, 1000, true, 260, 110).gameObject;
		Panel("DonutIcon_motion", bg, 110, 1000);
		Image donut = Panel("DonutIcon", bg, 110, 1000);
		Image x = Panel("CountX", bg, 170, 1000, true, 30, 30);
		Text count = Label("DonutCount", bg, "0", 230, 1000, null, 16);
		var counter = Add<DonutCounter>(count.gameObject);
		counter.renderers = new[] { bg, donut.gameObject, x.gameObject, count.gameObject }.Select(o => o.GetComponent<CanvasRenderer>()).ToArray();
		counter.mSpriteList = new[] { Sprite("donut"), Sprite("donutRed"), Sprite("countX"), Sprite("countXRed") };
		counter.mDonutRef = donut.gameObject;
		counter.mCountXRef = x.gameObject;
		Image distBG = Panel("DistanceBG", HUD, 1700, 1000, true, 300, 90);
		Text dist = Label("Distance", HUD, "", 1700, 1000, null, 40);
		Add<DistanceCounter>(dist.gameObject).renderers = new[] { distBG.GetComponent<CanvasRenderer>(), dist.GetComponent<CanvasRenderer>() };
		Panel("TutorialScrim", HUD, 960, 540, false, 1920, 1080);
		Panel("TutorialBackground", HUD, 960, 300, false, 900, 300);
		Button("TutorialButton", HUD, 960, 200, "TutorialManager", "DismissTutorial", "", "OK", null, false);
	}
}
