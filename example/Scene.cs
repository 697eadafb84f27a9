// Part of the headless engine host for Narwhal (example/), not part of the game: the one scene, built in code as the
// Unity scene held it: every object the scripts find by name, every script of src/ on the object it lives on, and the
// fields the inspector filled. Creation order is the order of Awake and Start.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Kit;

/// <summary>
/// Builds the single game scene through the Kit helpers, in a fixed order from Build. The static
/// fields set early carry shared objects to the later builders: the copy machine, the audio
/// manager, the tutorial manager and the camera script. Build has to keep that order, because Level
/// reads the camera script, Settings reads the audio manager and Tutorials reads the tutorial
/// manager. The scene also reads prefabs directly. UI takes Prefabs.HUD and its siblings, and Level
/// loads LevelObjects/donut1 to donut5 through Resources, so Prefabs.Create must run before Build
/// (Program.Setup runs it before registering the scene).
/// </summary>
public static class Scene {
	// the narwhal's flight speed and gravity in units per physics step (the example's tuning; combos are laid out by it)
	public const float FlightSpeed = 0.6f, Gravity = -0.01f;
	/// <summary>
	/// Given to every Label and Button that carries a copy id, so it must be set before UI,
	/// Tutorials and Settings run.
	/// </summary>
	static CopyMachine sCopy;
	/// <summary>
	/// Set by Audio and read later by ThunderSFX and by SettingsController.
	/// </summary>
	static AudioManager sAudio;
	/// <summary>
	/// Created in Build before UI runs, so that Tutorials can fill in its panel fields.
	/// </summary>
	static TutorialManager sTutorials;
	/// <summary>
	/// Set in MainCamera; Level hands it to SnowCenter, which is why MainCamera is called first.
	/// </summary>
	static GameCamera sCamera;
	/// <summary>
	/// The same four Sprite instances go both to the backdrop renderers in Level and to the
	/// narwhal's sprite fields.
	/// </summary>
	static Sprite sEarth = Sprite("earth"), sEarthSugar = Sprite("earthSugarRush"), sSpace = Sprite("space"), sSpaceSugar = Sprite("spaceSugarRush");

	public static void Build() {
		Add<LogOutputHandler>(Obj("LogOutputHandler"));
		sCopy = Add<CopyMachine>(Obj("CopyMachine"));
		// The gameFont is the first entry of this array, LatinBold.
		sCopy.availableFonts = new[] { Font("LatinBold"), Font("Latin"), Font("Cyrillic"), Font("CJK") };
		sCopy.gameFont = sCopy.availableFonts[0];
		AudioSource sfx = Add<AudioSource>(Obj("SFXPlayer"));
		// The AudioManager gets the SFXPlayer source that was created just before it.
		sAudio = Audio(sfx);
		var thunder = Add<ThunderSFX>(Obj("ThunderSFX"));
		// ThunderSFX has its own AudioSource on its object, separate from the SFX player.
		Add<AudioSource>(thunder.gameObject);
		thunder.audioManager = sAudio;
		thunder.thunderClips = Clips("thunder1", "thunder2", "thunder3");
		Add<UnlockManager>(Obj("UnlockManager"));
		sTutorials = Add<TutorialManager>(Obj("TutorialManager"));
		Add<InputManager>(Obj("InputManager"));
		Add<WebContainerLoader>(Obj("WebLoader"));
		Add<UpsightScript>(Obj("UpsightScript"));
		Add<AppleTVControl>(Obj("AppleTVControl"));
		// The camera object is kept so Narwhal can parent the sugar rush overlays to it.
		GameObject camera = MainCamera();
		Level();
		UI();
		Settings();
		Narwhal(camera);
	}

	static AudioManager Audio(AudioSource sfx) {
		GameObject go = Obj("CrossFadeManager");
		var a = Add<AudioManager>(go);
		// Each track is a child of CrossFadeManager with a placeholder clip under the given name;
		// the volume defaults to 1.
		AudioSource Track(string name, string clip, float volume = 1f) {
			var s = Add<AudioSource>(Obj(name, go));
			s.clip = Clip(clip);
			s.volume = volume;
			return s;
		}
		a.sfxPlayer = sfx;
		// the zone tracks all play through a run: the sky is heard at the top volume a crossfade gives it, the rest silent
		a.mSkyTrack = Track("SkyMusicPlayer", "music_sky", 0.65f);
		a.mTwilightTrack = Track("TwlightMusicPlayer", "music_twilight", 0f);
		a.mSpaceTrack = Track("SpaceMusicPlayer", "music_space", 0f);
		a.mUnderWaterTrack = Track("UnderWaterMusicPlayer", "music_underwater", 0f);
		// The sugar rush, level end and title tracks start at full volume.
		a.mSugarRushTrack = Track("SugarRushMusicPlayer", "music_sugarRush");
		a.mLevelEndTrack = Track("LevelEndMusicPlayer", "music_levelEnd");
		a.mTitleTrack = Track("TitleMusicPlayer", "music_title");
		a.mUIAudio = Clip("ui");
		a.mPlayAudio = Clip("play");
		a.mSplashAudio = Clip("splash");
		a.mCoinAudio = Clip("coin");
		a.mWooshAudio = Clip("woosh");
		a.mPurchaseAudio = Clip("purchase");
		a.mHighScoreAudio = Clip("highscore");
		a.mNegativeAudio = Clip("negative");
		a.mSnorkelAudio = Clip("snorkel");
		a.mEwwAudio = Clip("eww");
		a.mSugarRushAudio = Clip("sugarrush");
		a.mScreamAudio = Clip("scream");
		a.mElectrocuteAudio = Clip("electrocute");
		a.mSledBounce = Clip("sledBounce");
		a.mBounceAudioArray = Clips("bounce1", "bounce2", "bounce3");
		return a;
	}

	static GameObject MainCamera() {
		GameObject go = Obj("Main Camera");
		// The camera starts at x -40.7, the same x as the narwhal, BG_Follower and the earth; its
		// z of -10 puts it in front of the z 0 plane that Obj uses.
		go.transform.position = new Vector3(-40.7f, 4f, -10f);
		Add<Camera>(go).orthographicSize = 10f;
		sCamera = Add<GameCamera>(go);
		sCamera.offset = new Vector3(6f, 0f, -10f);
		sCamera.vOffsetScaleY = 4f;
		sCamera.lerpSpeed = 0.1f;
		sCamera.lerpSpeedUp = 0.15f;
		sCamera.orthoMin = 10f;
		Add<ImprovedCamera>(go);
		// The confetti object is created inactive as a child of the camera.
		Add<ParticleSystem>(Obj("confetti explosions", go, -40.7f, 10f, false));
		return go;
	}

	// The level: LevelGen, the water, the sky backdrop and the intro area; the space backdrop follows the camera.
	static void Level() {
		GameObject level = Obj("Level");
		var gen = Add<LevelGen>(level);
		// The list holds three percentages.
		gen.mComboSpawnChancePerSector = new List<int> { 25, 35, 50 };
		Rig(Obj("waterAtmosphere", level, -40f, -20f), Prefabs.Water, "animation");
		GameObject bg = Obj("Background", level);
		// Obj sets the world position after parenting, so every coordinate here is a world
		// coordinate. This loop makes four inactive layers at y 80, 160, 240 and 320, each with
		// two tiles at x -20 and 20.
		for (int i = 1; i < 5; i++) {
			GameObject layer = Obj("SugarLayer" + i, bg, 0f, 80f * i, false);
			SpriteObj("BGTex1", layer, -20f, 80f * i);
			SpriteObj("BGTex2", layer, 20f, 80f * i);
		}
		Add<Parallax>(SpriteObj("Mountains", bg, -20f, -2f).gameObject).parallaxSpeeds = new Vector3(0.5f, 0.8f, 1f);
		Add<SkyObj>(SpriteObj("Cloud A", bg, -30f, 20f, "cloud").gameObject);
		Add<SkyObj>(SpriteObj("Cloud B", bg, 30f, 45f, "cloud").gameObject);
		// The moon starts at y 200, with an increment of 150 for LargeSkyObj.
		Add<LargeSkyObj>(SpriteObj("Moon", bg, 0f, 200f).gameObject).increment = 150f;
		GameObject ocean = Obj("Ocean", bg, -40f, -30f);
		SpriteObj("Ocean Left", ocean, -20f, -30f, "ocean");
		SpriteObj("Ocean Right", ocean, 20f, -30f, "ocean");
		// Only the ocean's CenterSkyObj is flagged mIsOcean; the horizon's is not.
		Add<CenterSkyObj>(ocean).mIsOcean = true;
		Add<CenterSkyObj>(SpriteObj("Horizon", bg, 0f, 0f).gameObject);
		GameObject lightning = Obj("Lightning", bg, 10f, 60f);
		// The Lightning object carries a looping rig, the Lightning script and a SkyObj.
		Rig(lightning, Prefabs.Lightning, "animation");
		Add<Lightning>(lightning);
		Add<SkyObj>(lightning);
		Add<SnowCenter>(SpriteObj("Snow", bg, 0f, 30f).gameObject).camera = sCamera;
		var stars = Add<SetSortingLayer>(SpriteObj("Stars", bg, 0f, 400f).gameObject);
		// The sorting layer is given both by name and by an ID of 1.
		stars.sortingLayerName = "Background";
		stars.sortingLayerID = 1;

		// the intro area (gone once the narwhal reaches the first zone): the ice it launches through and a donut trail
		gen.introArea = Obj("IntroArea", level);
		SpriteObj("Ice Floe", gen.introArea, -26f, -3f);
		// Row i places donut(i+1); for example, row 0 puts donut1 at (-16, 30). The trail falls
		// from y 30 to 14 as x goes from -16 to 8.
		float[,] donuts = { { -16f, 30f }, { -10f, 27.5f }, { -4f, 24f }, { 2f, 19.5f }, { 8f, 14f } };
		for (int i = 0; i < donuts.GetLength(0); i++) {
			var donut = (GameObject)Object.Instantiate(Resources.Load("LevelObjects/donut" + (i + 1)));
			// The instance is named after its prefab so it can be found as donut1 to donut5.
			donut.name = "donut" + (i + 1);
			donut.transform.parent = gen.introArea.transform;
			donut.transform.position = new Vector3(donuts[i, 0], donuts[i, 1], 0f);
		}

		// BG_Follower has no parent, so it stays outside Level; the earth and the space corners
		// hang under it.
		GameObject follower = Obj("BG_Follower", null, -40.7f, 0f);
		Add<BGFollower>(follower);
		GameObject earth = SpriteObj("BG_earth", follower, -40.7f, 300f).gameObject;
		earth.GetComponent<SpriteRenderer>().sprite = sEarth;
		// The earth's animator is enabled and holds the single state earthRise, one second long.
		Add<Earth_AnimHandler>(earth).earthAnim = States(earth, true, "earthRise 1");
		string[] corners = { "Bottom Left Space", "Bottom Right Space", "Top Left Space", "Top Right Space" };
		for (int i = 0; i < 4; i++) {
			// An even i puts a corner at x -70.7 and an odd i at -10.7, and the first two sit at y
			// 400. So Bottom Left is at (-70.7, 400) and Top Right at (-10.7, 500).
			SpriteObj(corners[i], follower, -40.7f + (i % 2 == 0 ? -30f : 30f), i < 2 ? 400f : 500f).sprite = sSpace;
		}
	}

	// The UI canvas: title, pause button, HUD place, wrap-up screen, best distance, store badge and button, combo
	// banner, the tutorials' panels and the store.
	static void UI() {
		GameObject ui = Canvas("UI");
		var scaler = Add<CanvasScaler>(ui);
		// The positions below are laid out on a 1920 by 1080 grid, while the scaler's reference
		// resolution is 1024 by 768.
		scaler.referenceResolution = new Vector2(1024f, 768f);
		// The UI animator starts disabled and holds only the wrap_score state.
		States(ui, false, "wrap_score 1");
		var fw = Add<Framework>(ui);
		// These three prefabs exist only after Prefabs.Create has run.
		fw.mHUDPrefab = Prefabs.HUD;
		fw.mPauseMenuPrefab = Prefabs.PauseMenu;
		fw.mBirdStainPrefab = Prefabs.BirdStain;

		fw.mTitle = Ui("Title", ui);
		var logo = Add<LocalizedGraphic>(Panel("Logo", fw.mTitle, 960f, 820f, true, 800f, 300f).gameObject);
		// Every public Sprite field of LocalizedGraphic gets a sprite named logo_ plus its field
		// name lowercased from the eighth character on. Each such field name therefore needs at
		// least seven characters.
		foreach (var f in typeof(LocalizedGraphic).GetFields().Where(f => f.FieldType == typeof(Sprite))) {
			f.SetValue(logo, Sprite("logo_" + f.Name.Substring(7).ToLowerInvariant()));
		}
		Label("Title Text", fw.mTitle, "title", 960f, 820f, sCopy, 96);
		Button("Play", fw.mTitle, 960f, 450f, "UI", "PlayButton", "", "play", sCopy);
		Button("Settings Button", fw.mTitle, 1800f, 1000f, "Settings Canvas", "OpenSettings", "", "settings", sCopy);
		Button("Stickers Button", fw.mTitle, 1700f, 120f, "UI", "StoreButton", "", "stickers", sCopy);
		// Pulse hangs directly under the UI canvas, not under Title.
		fw.mPulse = Label("Pulse", ui, "play", 960f, 330f, sCopy, 48).gameObject;
		Panel("PauseBG", ui, 80f, 1000f);
		Button("Pause", ui, 80f, 1000f, "UI", "PauseButton");
		// Menu Gesture sends Quit to the AppleTVControl object.
		Button("Menu Gesture", ui, 1880f, 40f, "AppleTVControl", "Quit");
		Add<HUDFPS>(Label("UI Debug", ui, "", 120f, 40f, null, 20).gameObject);

		// The wrap screen starts inactive, like the other wrap-up objects below.
		GameObject wrap = Ui("WrapScreen", ui, 0f, 0f, false);
		var ws = Add<WrapScreen>(wrap);
		ws.copy = sCopy;
		ws.distanceText = Label("Distance Label", wrap, "", 960f, 820f, null, 48);
		ws.leftBannerBarRect = Panel("Left Banner", wrap, 700f, 820f, true, 300f, 60f).GetComponent<RectTransform>();
		ws.rightBannerBarRect = Panel("Right Banner", wrap, 1220f, 820f, true, 300f, 60f).GetComponent<RectTransform>();
		Panel("clam", wrap, 820f, 600f);
		Label("clamText", wrap, "+0", 920f, 600f, null, 48);
		Panel("Currency Clam", wrap, 1600f, 1000f);
		Label("currencyText", wrap, "0", 1700f, 1000f, null, 40);
		Button("RetryButton", wrap, 960f, 250f, "UI", "PlayButton", "", "retry", sCopy);
		Button("Wrap Store", wrap, 1300f, 250f, "UI", "StoreButton", "", "stickers", sCopy);
		Panel("Tutorial Scrim", wrap, 960f, 540f, false, 1920f, 1080f);
		Panel("Tutorial Hand", wrap, 1300f, 180f, false);
		// The distance label, Home and the tip are built inactive and are handed to Framework in
		// mWrapUpObjects.
		GameObject dist = Label("WrapUpDist", ui, "", 960f, 720f, null, 72, false).gameObject;
		GameObject home = Button("Home", ui, 620f, 250f, "UI", "PauseMenuButton", "Quit", "home", sCopy, false);
		GameObject tip = Label("Tutorial Text", ui, "storeTip", 960f, 420f, sCopy, 48, false).gameObject;

		GameObject best = Ui("BestDistanceRoot", ui);
		// The animation events SetNewHighScore and PlayAudio fire at 0.5 in the high score clip;
		// AnimationDispatch sits on the same object.
		States(best, false, "wrap_highScoreEnter 0.5", "wrap_newHighScore 1 SetNewHighScore@0.5 PlayAudio@0.5");
		Add<AnimationDispatch>(best);
		GameObject bestBG = Panel("Best Background", best, 960f, 620f, false, 500f, 80f).gameObject;
		Label("Best Label", bestBG, "best", 840f, 620f, sCopy);
		// shown by the new-high-score clip only
		Text record = Label("New Record", bestBG, "newRecord", 960f, 680f, sCopy);
		record.GetComponent<CanvasRenderer>().SetAlpha(0f);
		Add<NewRecordScaler>(record.gameObject);
		GameObject bestDist = Label("BestDist", best, "", 1060f, 620f, null, 40, false).gameObject;
		GameObject badgeRoot = Ui("StoreBadgePulseRoot", ui);
		States(badgeRoot, false, "storeBadgePulse 1");
		GameObject badge = Panel("Wrap Store Badge", badgeRoot, 1400f, 320f, false).gameObject;
		GameObject storeRoot = Ui("StoreButtonRoot", ui);
		States(storeRoot, false, "wrap_storeButtonPulse 1");
		// This second Wrap Store button shares its name with the one under WrapScreen.
		// Program.Click takes the first active match, so a path such as StoreButtonRoot/Wrap Store
		// picks between them.
		GameObject storeButton = Button("Wrap Store", storeRoot, 1300f, 250f, "UI", "StoreButton", "", "stickers", sCopy, false);
		// There are eight entries, and all but BestDistanceRoot's children and the badge were made
		// inactive above.
		fw.mWrapUpObjects = new[] { wrap, dist, home, tip, bestBG, bestDist, badge, storeButton };

		// The canvas scaler is passed on so ComboPanel can read it.
		Combos(ui, scaler);
		Tutorials(ui);

		// The store canvas is an inactive child of the UI canvas.
		fw.mStoreCanvas = Canvas("Store", ui, false);
		Add<StoreLayout>(fw.mStoreCanvas);
		Label("Store Title", fw.mStoreCanvas, "stickers", 960f, 950f, sCopy, 64);
		// StoreConfirm gets two sprites, confirmBuy first and confirmCannot second.
		Add<StoreConfirm>(Panel("Store Confirm", fw.mStoreCanvas, 960f, 540f, true, 600f, 400f).gameObject).spriteList = new[] { Sprite("confirmBuy"), Sprite("confirmCannot") };
		Button("Store Back", fw.mStoreCanvas, 150f, 1000f, "UI", "PauseMenuButton", "Quit", "home", sCopy);
	}

	// The combo banner: four words, two stars; its animator holds the banner clip and ComboAnims' combo clips.
	static void Combos(GameObject ui, CanvasScaler scaler) {
		GameObject go = Ui("ComboPanel", ui, 960f, 900f, true, 1000f, 120f);
		string[] combos = { "DMMT", "RDCD", "TBMW", "TSP", "BMB", "DSPN", "MCB", "ABP", "SBS", "MTS", "DEM", "ST" };
		// Prepend puts comboBanner first, which makes 13 states. Each one becomes, for example,
		// "combo_DMMT 2 OnAnimBegin@0 onAnimEnd@2": two seconds long, with events at 0 and at 2.
		States(go, true, combos.Select(c => "combo_" + c).Prepend("comboBanner").Select(s => s + " 2 OnAnimBegin@0 onAnimEnd@2").ToArray());
		var panel = Add<ComboPanel>(go);
		// the voice lines are ComboPanel's to play; ComboAnims' stay empty so each plays once
		Add<ComboAnims>(go);
		foreach (string c in combos) {
			// ComboPanel needs a public field named vo_ plus each of the twelve codes; a missing
			// one makes GetField return null and SetValue throw.
			typeof(ComboPanel).GetField("vo_" + c).SetValue(panel, Clip("vo_" + c));
		}
		// All four words start at (-1000, -175), to the left of the 1920 wide layout.
		panel.text0GameObj = Label("Combo Word 1", go, "", -1000f, -175f, null, 48).gameObject;
		panel.text1GameObj = Label("Combo Word 2", go, "", -1000f, -175f, null, 48).gameObject;
		panel.text2GameObj = Label("Combo Word 3", go, "", -1000f, -175f, null, 48).gameObject;
		panel.text3GameObj = Label("Combo Word 4", go, "", -1000f, -175f, null, 48).gameObject;
		// The stars start at x -250 and 2170, both outside the 0 to 1920 range.
		panel.starLeft = Panel("Star Left", go, -250f, 80f).gameObject;
		panel.starRight = Panel("Star Right", go, 2170f, 80f).gameObject;
		panel.canvasScaler = scaler;
		panel.copyMachine = sCopy;
	}

	// The tutorials' panels (TutorialManager's fields), each with the button that dismisses it where it has one.
	static void Tutorials(GameObject ui) {
		// Tip makes an inactive 900 by 400 panel at the centre holding a copy label. When ok is
		// given, it adds a close button named by ok that sends DismissTutorial to TutorialManager.
		GameObject Tip(string name, string copy, string ok = null) {
			GameObject panel = Panel(name, ui, 960f, 540f, false, 900f, 400f).gameObject;
			Label(name + " Text", panel, copy, 960f, 580f, sCopy, 40);
			if (ok != null) {
				Button(ok, panel, 960f, 420f, "TutorialManager", "DismissTutorial", "", "close", sCopy);
			}
			return panel;
		}
		TutorialManager t = sTutorials;
		// Tutorial One and Tap To Flap use the same copy id and have no button.
		t.mTutorialOneReference = Tip("Tutorial One", "tapToFlap");
		t.mTapToFlapReference = Tip("Tap To Flap", "tapToFlap");
		// Tutorial Two is built by hand because it has two labels, and the second one starts
		// inactive.
		t.mTutorialTwoReference = Panel("Tutorial Two", ui, 960f, 540f, false, 900f, 400f).gameObject;
		Label("Text Two A", t.mTutorialTwoReference, "donutTip", 960f, 580f, sCopy, 40);
		Label("Text Two B", t.mTutorialTwoReference, "donutMore", 960f, 580f, sCopy, 40, false);
		Button("Donut OK", t.mTutorialTwoReference, 960f, 420f, "TutorialManager", "DismissTutorial", "", "close", sCopy);
		t.mTutorialThreeReference = Tip("Tutorial Three", "stayUp");
		t.mTutorialFourRefernce = Tip("Tutorial Four", "stayUp", "Stay Alive OK");
		t.mTutorialFinger = Panel("Tutorial Finger", ui, 960f, 300f, false).gameObject;
		t.mSnorkelTutorialReference = Tip("Snorkel Tutorial", "snorkelTip", "Snorkel OK");
		t.mSugarRushTutorialReference = Tip("Sugar Rush Tutorial", "sugarRush", "Sugar Rush OK");
		t.mOutOfDonutsReference = Tip("Out Of Donuts Tutorial", "outOfDonuts", "Out Of Donuts OK");
		t.mParachuteReference = Tip("Parachute Tutorial", "parachuteTip", "Parachute OK");
	}

	// The settings: a scrim, a close button and the menu canvases (SettingsController's fields).
	static void Settings() {
		GameObject go = Canvas("Settings Canvas");
		var s = Add<SettingsController>(go);
		s.mAudioManagerRef = sAudio;
		// The scrim, the close background and the close button all start inactive.
		s.mScrimRef = Panel("Scrim", go, 960f, 540f, false, 1920f, 1080f);
		s.mCloseBackgroundRef = Panel("Close Background", go, 1780f, 980f, false);
		s.mCloseButtonRef = Button("Close", go, 1780f, 980f, "Settings Canvas", "CloseSettings", "", "close", sCopy, false).GetComponent<Button>();
		// Menu makes an inactive canvas under Settings Canvas, with an optional title. Its
		// buttons, all aimed at Settings Canvas, step down 110 pixels from y 760, so the main
		// menu's sixth button lands at 760 - 550 = 210.
		Canvas Menu(string name, string title, params (string button, string message, string param, string label)[] buttons) {
			GameObject menu = Canvas(name, go, false);
			if (title != null) {
				Label(name + " Title", menu, title, 960f, 900f, sCopy, 64);
			}
			for (int i = 0; i < buttons.Length; i++) {
				var b = buttons[i];
				Button(b.button, menu, 960f, 760f - 110f * i, "Settings Canvas", b.message, b.param, b.label, sCopy);
			}
			return menu.GetComponent<Canvas>();
		}
		s.mMainCanvas = Menu("Main Menu", "settings", ("About Button", "OpenSubMenu", "about", "about"), ("Sound Button", "OpenSubMenu", "sound", "sound"),
			("How To Play Button", "CloseSettings", "", "howToPlay"), ("Credits Button", "OpenSubMenu", "credits", "credits"),
			("Privacy Button", "OpenSubMenu", "privacy", "privacy"), ("Quit Button", "OpenSubMenu", "reallyquit", "quit"));
		// This Find relies on Menu having parented each button directly to its canvas.
		var howTo = s.mMainCanvas.transform.Find("How To Play Button").GetComponent<ButtonOnClick>();
		// The original CloseSettings call moves to the second target. Program.Click calls OnClick
		// and then OnClick2 whenever target2 is not empty, so the tutorial data is reset before
		// settings close.
		howTo.target2 = howTo.target;
		howTo.message2 = howTo.message;
		howTo.target = "TutorialManager";
		howTo.message = "ResetTutorialData";
		s.mAboutCanvas = Menu("About", "about", ("Support Button", "OpenSubMenu", "noconnection", "privacy"), ("About Back", "ReturnFromSubMenu", "", "close"));
		s.mSoundCanvas = Menu("Sound", "sound", ("Music Toggle", "ToggleMusic", "", "music"), ("SFX Toggle", "ToggleSFX", "", "sound"), ("Sound Back", "ReturnFromSubMenu", "", "close"));
		// Both toggles are Kit panels, so the Image found here is the button's own background.
		s.mMusicSprite = s.mSoundCanvas.transform.Find("Music Toggle").GetComponent<Image>();
		s.mSFXSprite = s.mSoundCanvas.transform.Find("SFX Toggle").GetComponent<Image>();
		s.mCreditsCanvas = Menu("Credits", "credits", ("Credits Back", "ReturnFromSubMenu", "", "close"));
		s.mPrivacyCanvas = Menu("Privacy", "privacy", ("Privacy Policy", "OpenSubMenu", "web", "privacy"), ("Privacy Back", "ReturnFromSubMenu", "", "close"));
		s.mWebContentCanvas = Menu("Web Content", null, ("Web Back", "ReturnFromSubMenu", "", "close"));
		s.mNoConnectionCanvas = Menu("No Connection", "noConnection", ("No Connection Back", "ReturnFromSubMenu", "", "close"));
		s.mReallyQuit = Menu("Really Quit", "reallyQuit", ("Really Quit Yes", "ReallyQuit", "", "quit"), ("Really Quit No", "ReturnFromSubMenu", "", "close"));
		s.mSFXOnSprite = Sprite("sfxOn");
		s.mSFXOffSprite = Sprite("sfxOff");
		s.mMusicOnSprite = Sprite("musicOn");
		s.mMusicOffSprite = Sprite("musicOff");
	}

	// The narwhal: its rigs for the launch and the flight, the hook the camera follows through the launch, and effects.
	static void Narwhal(GameObject camera) {
		// The narwhal starts at (-40.7, -48), below the camera at the same x.
		GameObject go = Obj("Narwhal", null, -40.7f, -48f);
		var n = Add<Narwhal>(go);
		Add<UnitySM>(go);
		Add<Rigidbody2D>(go);
		Add<CircleCollider2D>(go).radius = 1.5f;
		GameObject launch = Obj("launchNarwhal", go, -40.7f, -48f);
		// Only the launch rig is stored in skelAnim; the flyNarwhal rig built below is not kept in
		// a field.
		n.skelAnim = Rig(launch, Prefabs.Narwhal);
		// The hook is a child of the launch rig, placed at world (-24, 32).
		n.hookRoot = Obj("hookRoot", launch, -24f, 32f).transform;
		Rig(Obj("flyNarwhal", go, -40.7f, -48f), Prefabs.Narwhal);
		n.sugarRushVFX = Add<ParticleSystem>(Obj("SugarRushVFX", go, -40.7f, -48f, false)).gameObject;
		n.mTrailReference = Obj("Trail", go, -40.7f, -48f);
		Add<ParticleSystem>(Obj("Trail Sparkles", n.mTrailReference, -40.7f, -48f));
		Add<ParticleSystem>(Obj("Trail Stars", n.mTrailReference, -40.7f, -48f));
		n.mUnderWaterEffect = Rig(Obj("UnderWaterEffect", go, -40.7f, -48f), Prefabs.Bubbles, "animation");
		// SpriteObj creates these two active under the camera, so they are switched off just
		// below.
		n.sugarRushRainbow = SpriteObj("SugarRushRainbow", camera, -40.7f, 4f).gameObject;
		n.sugarRushScrim = SpriteObj("SugarRushScrim", camera, -40.7f, 4f).gameObject;
		n.sugarRushRainbow.SetActive(false);
		n.sugarRushScrim.SetActive(false);
		n.snorkelLossFX = Prefabs.SnorkelLoss;
		n.splashVFXPrefab = Prefabs.Splash;
		n.iceExplosionVFXPrefab = Prefabs.IceExplosion;
		n.splashExitVFXPrefab = Prefabs.SplashExit;
		n.mclamPrefab = Prefabs.SandDollar;
		n.mSpaceSprite = sSpace;
		n.mSpaceSugarRushSprite = sSpaceSugar;
		n.mEarthSprite = sEarth;
		n.mEarthSugarRushSprite = sEarthSugar;
		// the tuning: speeds and gravity in units per physics step, flaps as multiples of the flight speed
		n.flightSpeed = FlightSpeed;
		n.gravity = Gravity;
		n.negBounceRecovery = 0.02f;
		n.flap = new Vector3(1f, 1.2f, 0f);
		n.mUnderwaterXFlap = 1f;
		n.mUnderwaterYFlap = -1f;
	}
}
