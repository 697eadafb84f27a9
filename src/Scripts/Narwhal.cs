/*
 * Drives the player character through an Idle, Launch, Fly and Fallen state machine that Start
 * builds on UnitySM, and reacts to Spine animation events and completions. Launch plays the launch
 * animation. When the state is left, the flying skeleton replaces it and the Spine callbacks move
 * over to it. Fly runs hand-rolled physics: taps spend donuts for flaps, and crossing the water
 * line spawns splash effects and ice holes from a small pool. Wearables are tracked in a
 * slot-to-item dictionary that is mirrored in Spine slot alpha and visibility. Fallen builds the
 * wrap-up screen and counts the clam reward up one at a time.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Values are compared as numbers in SetAnim, where a lower number wins: GEM is 0 and beats
/// LONG_BOUNCE (1), REGULAR_BOUNCE (2) and DONUT_PICKUP (3).
/// </summary>
public enum AnimChangePriority { GEM, LONG_BOUNCE, REGULAR_BOUNCE, DONUT_PICKUP }
public class Narwhal : MonoBehaviour {

	// tunable params
	public float flightSpeed = 20f;
	/// <summary>
	/// Added to velocity.y on every fixed step, scaled by gravityScalar; underwater with a snorkel
	/// the sign is flipped, so it lifts instead.
	/// </summary>
	public float gravity = -1f;
	/// <summary>
	/// FlyUpdate overwrites this every frame from LevelGen by altitude, so the Inspector value only
	/// matters before the first Fly frame.
	/// </summary>
	public float gravityScalar = 1f;
	/// <summary>
	/// Each fixed step multiplies velocity.y by (1 - vertDrag); 0.01 removes 1% per step.
	/// </summary>
	public float vertDrag = 0.01f;
	/// <summary>
	/// Applied only while velocity.x is above flightSpeed.
	/// </summary>
	public float horizDrag = 0.01f;
	/// <summary>
	/// Added per fixed step while velocity.x is below flightSpeed, then clamped: 19.85 becomes
	/// 19.95, then 20.
	/// </summary>
	public float negBounceRecovery = 0.1f;
	public float badFlapScalar = 0.9f;
	public float badFlapUnderwaterAdjust = 0.6f;
	public float badFlapDelay = 1f;
	/// <summary>
	/// Fraction of the way transform.right moves toward the velocity direction on each fixed step.
	/// </summary>
	public float facingLerp = 0.5f;

	/// <summary>
	/// CatchSleigh sets this false; when sleighTimer expires FlyUpdate sets it back to true and
	/// gives one upward kick of 3.
	/// </summary>
	bool launchedFromSleigh = true;

	public bool shoesVisible = true;
	public bool tongueVisible = true;

	/// <summary>
	/// FlyUpdate counts this down; while it is positive, FlyFixedUpdate tilts the facing by 25
	/// degrees.
	/// </summary>
	float badFlapTimer = 0;
	/// <summary>
	/// Seconds before another tap can flap; it is held at 0.25 during zero gravity and sleigh
	/// rides, which blocks taps.
	/// </summary>
	float flapAgainTimer = 0;
	/// <summary>
	/// Flap direction, multiplied by flightSpeed to give the minimum velocity after a tap.
	/// </summary>
	public Vector3 flap;
	/// <summary>
	/// Absolute Time.time deadline set by SetZeroGravity; EquipWearable zeroes it, which ends zero
	/// gravity at once.
	/// </summary>
	float zeroGravityTimer = 0;
	/// <summary>
	/// Absolute Time.time deadline set by CatchSleigh; gravity is zero until it passes.
	/// </summary>
	float sleighTimer = 0; 
	
	/// <summary>
	/// Units per fixed step, not per second: FlyFixedUpdate adds it to the position without any
	/// deltaTime.
	/// </summary>
	Vector3 velocity;

	public Vector3 startingVelocity = new Vector3(0.2f, 0, 0);

	public SkeletonAnimation skelAnim;

	/// <summary>
	/// Camera target during launch; LaunchExit snaps this transform to its position and rotation.
	/// </summary>
	public Transform hookRoot;

	// for use in calculating distance traveled
	public float launchXPos = 0;

	public GameObject snorkelLossFX;
	public GameObject splashVFXPrefab;
	public GameObject iceExplosionVFXPrefab;
	public GameObject splashExitVFXPrefab;

	/// <summary>
	/// Returns false, so every block guarded by it is skipped.
	/// </summary>
	public static bool CheatsEnabled {
		get {
			return false;
		}
	}

	public Vector3 GetVelocity() { return velocity; }
	public float GetAltitude { get { return transform.position.y; } }

	/// <summary>
	/// Seconds of sugar rush granted by a pickup.
	/// </summary>
	public float mSugarRushDuration = 5.0f;
	/// <summary>
	/// Once the remaining rush time is at or below this, the rush VFX starts blinking.
	/// </summary>
	public float mSugarRushBlinkTreshhold = 2.0f;
	/// <summary>
	/// The blink interval is interpolated between min and max by the remaining time, so blinks
	/// speed up toward the end.
	/// </summary>
	public float mSugarRushBlinkMax = 0.15f;
	public float mSugarRushBlinkMin = 0.05f;
	private float mTrailTimerDuration = 0.25f;

	public GameObject sugarRushVFX;
	public GameObject sugarRushRainbow;
	public GameObject sugarRushScrim;

	/// <summary>
	/// Update shows the trail while mTrailTimer counts down and hides it when it reaches zero;
	/// mTrailState keeps ShowTrail from restarting the particles every frame.
	/// </summary>
	public GameObject mTrailReference;
	private bool mTrailState = false;
	private float mTrailTimer = 0f;

	/// <summary>
	/// Swapped in and out by ToggleSugarRushBackGround.
	/// </summary>
	public Sprite mSpaceSprite;
	public Sprite mSpaceSugarRushSprite;
	public Sprite mEarthSprite;
	public Sprite mEarthSugarRushSprite;

	/// <summary>
	/// Registers with the camera before any Start runs and builds the ice hole pool.
	/// </summary>
	void Awake() {
		Camera.main.GetComponent<GameCamera>().narwhal = this;
		Camera.main.GetComponent<GameCamera>().targetObj = hookRoot;

		currIceHole = 0;
		GameObject prefab = Resources.Load("Prefabs/IceHole") as GameObject;
		iceHolePool = new List<GameObject>();
		// Five holes are created and parked at x = -1000. getIceHole hands them out round-robin,
		// so at most five holes are shown at once.
		for (int i = 0; i < 5; ++i) {
			GameObject obj = Instantiate(prefab, transform.position, Quaternion.identity) as GameObject;
			obj.transform.position = new Vector3(-1000f, 0, 0f);
			iceHolePool.Add(obj);
		}	
	}

	/// <summary>
	/// Losing focus during gameplay or the launch animation pauses through the UI framework;
	/// OnApplicationPause does the same.
	/// </summary>
	void OnApplicationFocus(bool focus) {
		if (!focus) {
			if (GameCamera.followMode == GameCamera.FollowMode.Gameplay || GameCamera.followMode == GameCamera.FollowMode.Anim) {
				var tFramework = GameObject.Find("UI").GetComponent<Framework>();
				tFramework.PauseButton();
			}
		}
	}

	void OnApplicationPause(bool paused) {
		if (paused) {
			if (GameCamera.followMode == GameCamera.FollowMode.Gameplay || GameCamera.followMode == GameCamera.FollowMode.Anim) {
				var tFramework = GameObject.Find("UI").GetComponent<Framework>();
				tFramework.PauseButton();
			}
		}
	}
	
	/// <summary>
	/// FlyFixedUpdate clamps the y position to this floor.
	/// </summary>
	public float yMinUnderwater = -100f;
	
	// Use this for initialization
	void Start() {
		UnlockManager tempUnlockManager = GameObject.Find("UnlockManager").GetComponent<UnlockManager>();
		tempUnlockManager.VerifyPlayerValues();
		
		skelAnim.state.Complete += AnimCompleteCallback;
		skelAnim.state.Event += OnSpineAnimEvent;
		
		stateMachine = GetComponent<UnitySM>();

		PlayerProfile.currentDonuts = 0;
		velocity = startingVelocity;

		USMState state = null;
		state = stateMachine.CreateState("Idle");
		state.OnEnter = IdleEnter;	state.OnExit = IdleExit;
		// Idle moves to Launch only when IdleToLaunch returns true, which reads the public
		// timeToLaunch flag.
		state.LinkTo("Launch", IdleToLaunch);

		state = stateMachine.CreateState("Launch");
		state.OnEnter = LaunchEnter;	state.OnUpdate = LaunchUpdate;	state.OnFixedUpdate = LaunchFixedUpdate;	state.OnExit = LaunchExit;
		state.LinkTo("Fly", LaunchToFly);

		// Fly has no linked transition; FlyUpdate switches to Fallen directly with SetState.
		state = stateMachine.CreateState("Fly");
		state.OnEnter = FlyEnter;	state.OnUpdate = FlyUpdate;	state.OnFixedUpdate = FlyFixedUpdate;	state.OnExit = FlyExit;

		state = stateMachine.CreateState("Fallen");
		state.OnEnter = FallenEnter;
		state.OnUpdate = FallenUpdate;

		GameObject.Find("ComboPanel").GetComponent<ComboPanel>().ResetCombos();
		
		HideTrail();
		
		stateMachine.Begin("Idle");

		GameObject PauseBG = GameObject.Find("PauseBG");
		GameObject Pause = GameObject.Find("Pause");

		// The pause controls stay hidden until the tutorial is complete.
		if (PauseBG != null && Pause != null) {
			bool tVisible = true;
			if (!TutorialManager.TutorialComplete()) {
				tVisible = false;
			}
			PauseBG.SetActive(tVisible);
			Pause.SetActive(tVisible);
		}
	}

	/// <summary>
	/// Round-robin: with five pooled holes, the sixth call returns the first hole again and it gets
	/// moved.
	/// </summary>
	GameObject getIceHole() {
		GameObject obj = iceHolePool[currIceHole];
		++currIceHole;
		if (currIceHole >= iceHolePool.Count)
			currIceHole = 0;
		return obj;
	}

	/// <summary>
	/// Parks every hole off-screen and restarts the index so a new run reuses the pool from the
	/// first hole.
	/// </summary>
	void resetIceHoles() {
		currIceHole = 0;
		foreach (GameObject obj in iceHolePool) {
			obj.transform.position = new Vector3(-1000f, 0);
		}
	}

	public bool IsFallen() {
		return stateMachine.GetStateName() == "Fallen";
	}
	
	/// <summary>
	/// Unsubscribes from whichever skeleton skelAnim points to now, which is the flying one after
	/// LaunchExit.
	/// </summary>
	void OnDestroy() {
		skelAnim.state.Complete -= AnimCompleteCallback;
		skelAnim.state.Event -= OnSpineAnimEvent;
		foreach (GameObject obj in iceHolePool) {
			Destroy(obj);
		}
	}

	/// <summary>
	/// Runs every frame in every state, alongside the state machine's own update callbacks.
	/// </summary>
	void Update() {

		var tFramework = GameObject.Find("UI").GetComponent<Framework>();
		
		// Escape toggles pause: when already paused it picks "Quit" from the pause menu, otherwise
		// it pauses. It is ignored on the wrap-up screen.
		if (Input.GetKeyDown(KeyCode.Escape) && InputManager.ValidEscapeClick() && GameCamera.followMode != GameCamera.FollowMode.WrapUp) {
			if (tFramework.IsPaused()) {
				tFramework.PauseMenuButton("Quit");
			} else {
				tFramework.PauseButton();
			}
		}
		
		if (mTrailTimer > 0f) {
			mTrailTimer -= Time.deltaTime;
			
			if (!mTrailState) {
				ShowTrail();
			}
		}
		if (mTrailTimer <= 0f) {
			HideTrail();
		}
		
		if (mScreamTimer > 0) {
			mScreamTimer -= Time.deltaTime;
		}
		
		// Armed by FallenEnter with 3.5 seconds. The check comes before the decrement, so
		// StartGame runs on the first frame after the timer drops below zero, and only once.
		if (mUpdateMusicTimer) {
			if (mMusicRestartTimer < 0f) {
				mUpdateMusicTimer = false;
				GameObject.Find("CrossFadeManager").GetComponent<AudioManager>().StartGame();
			}
			mMusicRestartTimer -= Time.deltaTime;
		}



		CheckCurrentSkyLayer();
		// The sugar layers are switched off at 0.5 seconds left, so the fade stops before that.
		if (sugarRushTimer > 0.5f) {
			UpdateSugarRushBackground();
		}
		// The underwater light fade only matters below the surface.
		if (transform.position.y < 0f) {
			UpdateLightBackground();
		}
		
		// Cheat to get unlimited sugar rush
		if (CheatsEnabled) {
			if (Input.GetKey(KeyCode.Y) || Input.touchCount == 5) {
				sugarRushTimer = mSugarRushDuration;
				TutorialManager.CallTutorialEvent(TutorialManager.TutorialEvent.SugarRush);
				sugarRushVFX.SetActive(true);
				ToggleSugarRushBackGround(true);
				GameObject.Find("CrossFadeManager").GetComponent<AudioManager>().ForceSugarRushAudio();
			}
		}
		
		// Show sugar rush looking like it's exploding
		if (sugarRushTimer > 0) {
			// The rush does not count down while the UI is paused.
			if (!GameObject.Find("UI").GetComponent<Framework>().IsPaused()) {
				sugarRushTimer -= Time.deltaTime;
			}
			
			if (sugarRushTimer <= mSugarRushBlinkTreshhold) {
				mSugarRushBlinkTimer -= Time.deltaTime;
				if (mSugarRushBlinkTimer <= 0) {
					sugarRushVFX.SetActive(mSugarRushBlinkState);
					mSugarRushBlinkState = !mSugarRushBlinkState;
					// With the defaults of 0.05 min, 0.15 max and a 2 second threshold, 1 second
					// left gives 0.05 + 0.1 * 0.5 = 0.1 seconds until the next toggle.
					mSugarRushBlinkTimer = mSugarRushBlinkMin + ((mSugarRushBlinkMax - mSugarRushBlinkMin) * (sugarRushTimer / mSugarRushBlinkTreshhold));
				}
			}
			
			// GameObject.Find only returns active objects. Turning the sugar layers off here makes
			// this block run once per rush.
			if (sugarRushTimer <= 0.5f && GameObject.Find("SugarLayer1") != null) {
				
				sugarRushVFX.SetActive(false);
				GameObject.Find("CrossFadeManager").GetComponent<AudioManager>().FadeOutSugarRushAudio();
				
				ToggleSugarRushBackGround(false);
				SetAnim("fly1", true, false, "fly1", (int)AnimChangePriority.DONUT_PICKUP, true);
				
			}
		}
		
		
		// Holding L logs each wearable slot's visibility every frame.
		if (Input.GetKey(KeyCode.L)) {
			LogWearables();
		}
		
		if (CheatsEnabled) {
			if (Input.GetKey(KeyCode.K) || Input.touchCount == 5) {
				string[] data = {"snorkel", ""};
				EquipWearable(data);
			}
		}
		
    }
				
	public void ResumeGameplay() {
		skelAnim.state.TimeScale = 1f;
	}
	
	
	float mSugarRushBlinkTimer = 0f;
	bool mSugarRushBlinkState = false;
	
	/// <summary>
	/// Alpha = 1 - (y - 320) / 10, clamped to 0..1. It is full at y &lt;= 320, 0.5 at y = 325 and 0
	/// from y = 330. The same alpha goes to BGTex1 and BGTex2 of SugarLayer1 to SugarLayer4.
	/// </summary>
	void UpdateSugarRushBackground() {
		// enable the donut playground layers
		for (int i = 1; i < 5; ++i) {
			for (int j = 1; j < 3; ++j) {

				float tAlpha = 1.0f - 1.0f * ((transform.position.y - 320) / 10);
				if (tAlpha < 0.0f) {
					tAlpha = 0.0f;
				} else if (tAlpha > 1.0f) {
					tAlpha = 1.0f;
				}
				
				GameObject.Find("SugarLayer" + i).transform.FindChild("BGTex" + j).GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, tAlpha);
			}
		}
	}
	/// <summary>
	/// Only runs when y &lt; 0 and y &gt; -33. Alpha = 1 - (y + 26) / 7, so y = -26 gives 1, y =
	/// -22.5 gives 0.5, and anything from y = -19 upward is clamped to 0.
	/// </summary>
	void UpdateLightBackground() {
		if (transform.position.y > -33) {
			float dist = 1f - 1f * ((transform.position.y - -26) / 7);
			if (dist < 0) {
				dist = 0;
			}
			GameObject.Find("waterAtmosphere").GetComponent<SkeletonAnimation>().skeleton.a = dist;
		}
	}
	
	public void ToggleSugarRushBackGround(bool state) {
		
		GameObject tReference;
		for (int i = 1; i < 5; ++i) {
			// Reached through the transform hierarchy rather than GameObject.Find, so layers that
			// are inactive can still be found and turned back on.
			tReference = GameObject.Find("Level").transform.FindChild("Background").transform.FindChild("SugarLayer" + i).gameObject;

			tReference.SetActive( state );
			
		}
		
		
		GameObject.Find("BG_Follower").transform.FindChild("BG_earth").GetComponent<SpriteRenderer>().sprite = state ? mEarthSugarRushSprite : mEarthSprite;
		GameObject.Find("Bottom Left Space").GetComponent<SpriteRenderer>().sprite = state ? mSpaceSugarRushSprite : mSpaceSprite;
		GameObject.Find("Bottom Right Space").GetComponent<SpriteRenderer>().sprite = state ? mSpaceSugarRushSprite : mSpaceSprite;
		GameObject.Find("Top Left Space").GetComponent<SpriteRenderer>().sprite = state ? mSpaceSugarRushSprite : mSpaceSprite;
		GameObject.Find("Top Right Space").GetComponent<SpriteRenderer>().sprite = state ? mSpaceSugarRushSprite : mSpaceSprite;
	}

	
	int mCurrentSkyLayer = 1;
	/// <summary>
	/// The checks run in rising order and the last match wins, so y = 200 gives layer 2. A snorkel
	/// sets 0, but any y &gt; 5 overrides it. If no check matches, the previous layer is kept. The
	/// result goes to the audio zone every frame.
	/// </summary>
	void CheckCurrentSkyLayer() {
		if (IsWearing("snorkel")) {
			mCurrentSkyLayer = 0;
		}
		if (transform.position.y > 5) {
			mCurrentSkyLayer = 1;
		}
		if (transform.position.y > 150) {
			mCurrentSkyLayer = 2;
		}
		if (transform.position.y > 350) {
			mCurrentSkyLayer = 3;
		}
		
		GameObject.Find("CrossFadeManager").GetComponent<AudioManager>().SetZone(mCurrentSkyLayer);
	}
	
	/// <summary>
	/// Fires when any animation on any track completes. A pending transition resets the priority to
	/// int.MaxValue so the follow-up animation always plays, looping, as a non-transition.
	/// </summary>
	void AnimCompleteCallback (Spine.AnimationState animState, int trackIndex, int loopCount)  {
		animComplete = true;
		if (inTransitionAnim) {
			animPriority = int.MaxValue;
			SetAnim(transitionTo, true, false, "fly1", (int)AnimChangePriority.DONUT_PICKUP, false);
		}
		else {
			inTransitionAnim = false;
		}
		// A completed animation also ends any clothes-change freeze, which lets FlyUpdate and
		// FlyFixedUpdate run again.
		if (frozen) {
		      frozen = false;
		      GameCamera.isChangingClothes = false;
		}
	}
			
	// check for collision with a bouncer power-up
	void CollideWithBouncer(Vector3 bounce)
	{
		velocity.x = Mathf.Max(bounce.x * flightSpeed, velocity.x);
		if (bounce.y < 0)
			velocity.y = Mathf.Min(bounce.y * flightSpeed, velocity.y);
		else
			velocity.y = Mathf.Max(bounce.y * flightSpeed, velocity.y);
	}

	/// <summary>
	/// Unlike CollideWithBouncer, this replaces x and y outright; z is untouched.
	/// </summary>
	void OverrideVelocity(Vector3 bounce)
	{
		velocity.x = bounce.x * flightSpeed;
		velocity.y = bounce.y * flightSpeed;
	}
	
	void CollideWithDonut()
	{
		HUDScript.CollectDonut();
	}
	
	/// <summary>
	/// Restarts the full rush duration even if a rush is already running.
	/// </summary>
	void CollideWithSugarRush()
	{
		sugarRushTimer = mSugarRushDuration;
		TutorialManager.CallTutorialEvent(TutorialManager.TutorialEvent.SugarRush);
		sugarRushVFX.SetActive(true);
		ToggleSugarRushBackGround(true);
		
		GameObject.Find("CrossFadeManager").GetComponent<AudioManager>().ForceSugarRushAudio();
	}

	/// <summary>
	/// Maps each bounce type to an animation and priority. Vehicle animations first restore any
	/// wearables hidden by a spin.
	/// </summary>
	void ChangeBounceAnim(Item.BounceType bounceType)
	{
		switch (bounceType)
		{
            case Item.BounceType.Normal:
			SetAnim("fly1", true, false, "fly1", (int)AnimChangePriority.DONUT_PICKUP, true);
			break;
            case Item.BounceType.High:
			SetAnim("fly2", true, false, "fly1", (int)AnimChangePriority.REGULAR_BOUNCE, true);
			break;
			case Item.BounceType.Long:
			SetAnim("fly4", false, true, "fly1", (int)AnimChangePriority.LONG_BOUNCE, true);
			break;
			case Item.BounceType.Small:
			SetAnim("fly3", false, true, "fly1", (int)AnimChangePriority.DONUT_PICKUP, false);
			break;
			case Item.BounceType.Wearable:
			SetAnim("clothesSwap", false, true, "fly1", (int)AnimChangePriority.GEM, true);
			break;
			case Item.BounceType.Electrocute:
			SetAnim("electrocute", false, true, "fly1", (int)AnimChangePriority.GEM, true);
			break;
			case Item.BounceType.Rocket:
			RestoreWearablesFromSpin();
			SetAnim("rocket", false, true, "fly1", (int)AnimChangePriority.GEM, true);
			break;
			case Item.BounceType.Submarine:
			RestoreWearablesFromSpin();
			SetAnim("submarine", false, true, "fly1", (int)AnimChangePriority.GEM, true);
			break;
			case Item.BounceType.Motorcycle:
			RestoreWearablesFromSpin();
			SetAnim("motorcycle", false, true, "fly1", (int)AnimChangePriority.GEM, true);
			break;
			case Item.BounceType.Broom:
			RestoreWearablesFromSpin();
			SetAnim("broom", false, true, "fly1", (int)AnimChangePriority.GEM, true);
			break;
			case Item.BounceType.Parachute:
			RestoreWearablesFromSpin();
			SetAnim("parachute", false, true, "fly1", (int)AnimChangePriority.GEM, true);
			break;
			case Item.BounceType.Sleigh:
			RestoreWearablesFromSpin();
			SetAnim("sleigh", false, true, "fly1", (int)AnimChangePriority.GEM, true);
			break;
			case Item.BounceType.EatDonut:
			string normAnim = skelAnim.state.ToString();
			float tAnimTime = skelAnim.state.GetTimeOnTrack(0);
			
			SetAnim("donutCollect", false, true, "fly1", (int)AnimChangePriority.DONUT_PICKUP, false);
			
			// If a donutCollect animation was already playing when this was called and was between
			// 0 and 0.65 seconds in, the new one is jumped to 0.09 seconds instead of starting
			// from zero.
			if (normAnim == "donutCollect" && tAnimTime < 0.65f && tAnimTime > 0f) {
				skelAnim.state.SetTimeOnTrack(0, 0.09f);
			}
			break;
             // These types do not change the animation.
             case Item.BounceType.Bouncer:
			 break;
             case Item.BounceType.Donut:
			 break;
             case Item.BounceType.SleighSled:
			 break;
		}
	}

	/// <summary>
	/// Plays when priority is equal or lower than the current one. Otherwise, if queueIfNeeded is
	/// set, the animation is stored as the follow-up for when the current one completes. Example:
	/// rocket (GEM, 0) is playing and a High bounce (2) arrives, so fly2 is queued and plays
	/// looping once rocket completes.
	/// </summary>
	void SetAnim(string animName, bool loop, bool isTransition, string transitionToAnim, int priority, bool queueIfNeeded) {
		if (priority <= animPriority) {
			skelAnim.state.ClearTracks();
			skelAnim.state.SetAnimation(0, animName, loop);
			inTransitionAnim = isTransition;
			transitionTo = transitionToAnim;
			animPriority = priority;
		}
		else if (queueIfNeeded){
			inTransitionAnim = true;
			transitionTo = animName;
		}
	}

	/// <summary>
	/// param[0] is the item name and param[1] is the slot key. The slot's previous item is hidden
	/// first, then the Spine slot "wearable_" + item is shown and recorded. If no slot has that
	/// name, nothing is recorded, but the old item has already been hidden.
	/// </summary>
	void EquipWearable(string[] param) {

		zeroGravityTimer = 0;

		UnEquipSlot(param[1]);

		//because of layering, props need a different approach
		if (param[1] == "prop") {
			// A prop other than a cape also clears the prop1 and capeBack entries. Every prop
			// hides the built-in prop slots.
			if (param[0] != "capeTop" && param[0] != "capeBack") {
				UnEquipSlot("prop1");
				if(mCurrentWearables.ContainsKey("prop1"))
					mCurrentWearables.Remove("prop1"); 
				
				if(mCurrentWearables.ContainsKey("capeBack"))
					mCurrentWearables.Remove("capeBack"); 
			}
			ToggleProp(false);
		} 

		foreach (Spine.Slot slot in skelAnim.skeleton.Slots) {
			if (slot.ToString() == "wearable_" + param[0]) {
				slot.a = 1.0f;
				slot.data.a = 1.0f;
				slot.visible = true;

				StoreSlot(param[1], param[0]);
				
				// Carrot and horn share a place on the skeleton, so equipping the carrot hides the
				// horn.
				if (param[0] == "carrot") {
					ToggleHorn(false);
				}
			}
		}
		ShowWearables();
	}
	
	/// <summary>
	/// Horn and carrot are always set to opposite states. The live slot alpha and its setup data
	/// alpha are both set.
	/// </summary>
	void ToggleHorn(bool showHorn) {
		Spine.Slot hornslot = skelAnim.skeleton.FindSlot("horn");
		hornslot.a = showHorn ? 1.0f : 0.0f;
		hornslot.data.a = showHorn ? 1.0f : 0.0f;
		hornslot.visible = showHorn ? true : false;

		Spine.Slot carrotslot = skelAnim.skeleton.FindSlot("wearable_carrot");
		carrotslot.a = !showHorn ? 1.0f : 0.0f;
		carrotslot.data.a = !showHorn ? 1.0f : 0.0f;
		carrotslot.visible = !showHorn ? true : false;
	}

	/// <summary>
	/// One item per slot key; a later item replaces the earlier one.
	/// </summary>
	void StoreSlot(string slot, string name) {
		if (mCurrentWearables.ContainsKey(slot))
			mCurrentWearables[slot] = name;
		else
			mCurrentWearables.Add(slot, name);
	}

	/// <summary>
	/// Only hides the Spine slot and leaves the dictionary entry; callers overwrite or remove it.
	/// The search stops at the first matching slot.
	/// </summary>
	void UnEquipSlot(string unEquipSlot) {
		if(mCurrentWearables.ContainsKey(unEquipSlot)) {
			string clothingItem = mCurrentWearables[unEquipSlot];
			foreach (Spine.Slot slot in skelAnim.skeleton.Slots) {
				if (slot.ToString() == "wearable_" + clothingItem) {
					slot.a = 0.0f;
					slot.data.a = 0.0f;
					slot.visible = false;
					if (clothingItem == "carrot") {
						ToggleHorn(true);
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// Only reapplies the shoe and tongue flags; EquipWearable has already shown the item itself.
	/// </summary>
	void ShowWearables() {
		ToggleShoes();
		ToggleTongue();
	}

	/// <summary>
	/// Hides every wearable slot, forgets all entries and shows the built-in props again.
	/// LaunchExit calls it, so a flight starts with no wearables.
	/// </summary>
	void HideWearables() {
		foreach (Spine.Slot slot in skelAnim.skeleton.Slots) {
			if (slot.ToString().StartsWith("wearable_")) {
				slot.a = 0.0f;
				slot.data.a = 0.0f;
				slot.visible = false;
			}
		}
		mCurrentWearables = new Dictionary<string, string>();
		ToggleProp(true);
	}
	
	/// <summary>
	/// Normalises the name, then matches the exact item or its "Arm1" or "1" variant. For
	/// "item_skates": it contains "skate", so the last character is dropped to give "item_skate",
	/// then "item_" is removed to give "skate". That matches "skate", "skateArm1" or "skate1".
	/// </summary>
	public bool IsWearing(string itemName) {
		if (itemName.Contains("skate")) {
			itemName = itemName.Substring(0, itemName.Length - 1); // Remove 1 for skates
		}
		itemName = itemName.Replace("item_","");
		itemName = itemName.Replace("underwater_","");
		
		foreach (KeyValuePair<string, string> kv in mCurrentWearables) {
			if(kv.Value == itemName || kv.Value == itemName+"Arm1" || kv.Value == itemName+"1") {
				return true;
			}
		}		
		return false;
	}
	
	

	/// <summary>
	/// The y threshold FlyFixedUpdate uses to detect diving and surfacing, and FlyUpdate uses for
	/// the fallen check.
	/// </summary>
	public bool IsUnderwater() {
		return transform.position.y <= -5;
	}

	void RemoveSnorkel() {
		Spine.Slot snorkelSlot = skelAnim.skeleton.FindSlot("wearable_snorkel");
		snorkelSlot.a = 0f;
		snorkelSlot.data.a = 0f;
		snorkelSlot.visible = false;
		// The snorkel can be stored under an empty slot key, as in the cheat path, so both keys
		// are removed; removing a missing key does nothing.
		mCurrentWearables.Remove("");
		mCurrentWearables.Remove("snorkel");
		
		GameObject snorkelLoss = Instantiate(snorkelLossFX, transform.position, transform.rotation) as GameObject;
		snorkelLoss.transform.parent = transform;
	}

	void ToggleProp(bool showProp) {
		// The six built-in prop and engine slots are always shown or hidden together.
		Spine.Slot[] propSlot = {skelAnim.skeleton.FindSlot("prop"), skelAnim.skeleton.FindSlot("prop1"),skelAnim.skeleton.FindSlot("prop2"),skelAnim.skeleton.FindSlot("prop3"), skelAnim.skeleton.FindSlot("prop4"), skelAnim.skeleton.FindSlot("engine")};
		foreach(Spine.Slot ps in propSlot) {
			ps.a = showProp ? 1.0f : 0.0f;
			ps.data.a = showProp ? 1.0f : 0.0f;
			ps.visible = showProp ? true : false;
		}
	}

	void ToggleShoes() {
		Spine.Slot shoes = skelAnim.skeleton.FindSlot("footBack");
		if (shoes != null) {
			shoes.a = shoesVisible ? 1.0f : 0.0f;
			shoes.data.a = shoesVisible ? 1.0f : 0.0f;
			shoes.visible = shoesVisible ? true : false;
		}
		shoes = skelAnim.skeleton.FindSlot("footFront");
		if (shoes != null) {
			shoes.a = shoesVisible ? 1.0f : 0.0f;
			shoes.data.a = shoesVisible ? 1.0f : 0.0f;
			shoes.visible = shoesVisible ? true : false;
		}
	}

	void ToggleTongue() {
		Spine.Slot tongue = skelAnim.skeleton.FindSlot("toung");
		if (tongue != null) {
			tongue.a = tongueVisible ? 1.0f : 0.0f;
			tongue.data.a = tongueVisible ? 1.0f : 0.0f;
			tongue.visible = tongueVisible ? true : false;
		}
	}

	/// <summary>
	/// Resets the shoe and tongue flags to visible and shows the horn again.
	/// </summary>
	void UnequipAll() {
		HideWearables();
		shoesVisible = tongueVisible = true;
		ToggleShoes();
		ToggleTongue();
		ToggleHorn(true);
	}

	void LogWearables() {
		Debug.Log("Narwhal Slot Info");
		foreach (Spine.Slot slot in skelAnim.skeleton.Slots) {
			if (slot.ToString().Contains("wearable_")) {
				Debug.Log("Actual Slot Info: " + slot.ToString() + " visibilitiy " + slot.visible);
			}
		}
	}
	
	//Spin animations cause wierd clipping issues so we need to remove wearables prior to starting these. Do so with this function.
	void HideWearablesForSpin() {
		// The snorkel stays visible. The dictionary is left alone so RestoreWearablesFromSpin can
		// bring the others back.
		mIsSpinning = true;
		foreach (Spine.Slot slot in skelAnim.skeleton.Slots) {
			if (slot.visible &&slot.ToString().StartsWith("wearable_") && slot.ToString() != "wearable_snorkel") {
				slot.a = 0.0f;
				slot.data.a = 0.0f;
				slot.visible = false;
			}
		}
	}

	//Called at the end of spin animations. Put the wearables back to where they belong.
	void RestoreWearablesFromSpin() {
		// Shows every recorded wearable and fires the SnorkelTime tutorial event on each call.
		mIsSpinning = false;
		
		foreach (KeyValuePair<string, string> kv in mCurrentWearables) {
			Spine.Slot slot = skelAnim.skeleton.FindSlot("wearable_"+kv.Value);
			if(slot != null) {
				slot.a = 1.0f;
				slot.data.a = 1.0f;
				slot.visible = true;
			} else {
				Debug.LogError("Attempting to restore a wearable that is not valid!");
			}
		}
		TutorialManager.CallTutorialEvent(TutorialManager.TutorialEvent.SnorkelTime);
	}

	public void Pause() {
		skelAnim.state.TimeScale = 0f;
	}

	public void Unpause() {
		skelAnim.state.TimeScale = 1f;
	}

	/// <summary>
	/// Reacts to named events placed in the Spine animations.
	/// </summary>
	void OnSpineAnimEvent(Spine.AnimationState state, int trackIndex, Spine.Event e) {
		if (e.Data.Name == "getJiggyWithIt") {
			TutorialManager.CallTutorialEvent(TutorialManager.TutorialEvent.LaunchIntro);
		}

		if (e.Data.Name == "hideWearables") {
			HideWearablesForSpin();
		} else if (e.Data.Name == "showWearables") {
			RestoreWearablesFromSpin();
		}

		// Arms a 1.9 second window that IsScreaming reports; skipped once fallen or while wearing
		// a snorkel.
		if (e.Data.Name == "scream" && !IsFallen() && !IsWearing("snorkel")) {
			mScreamTimer = 1.9f;
			GameObject.Find("CrossFadeManager").GetComponent<AudioManager>().PlayAudio("scream");
		}

		if (e.Data.Name == "electrocute" && !IsFallen()) {
			Debug.Log("electrocute");
			GameObject.Find("CrossFadeManager").GetComponent<AudioManager>().PlayAudio("electrocute");
		}
	}

	public bool IsSpinning() {
		return mIsSpinning;
	}

	/// <summary>
	/// Reads and clears the flag, so it returns true at most once per scream event.
	/// </summary>
	public bool IsScreaming() {
		bool returnValue = mScreamTimer > 0f ? true : false;
		mScreamTimer = 0f; // prevent a double scream, which causes a duplicate scream sound
		return returnValue;
	}

	/// <summary>
	/// The effects and a pooled ice hole are placed at the current x, with y fixed at -3.
	/// </summary>
	void CreateSplashEffect() {
		GameObject splashFX = Instantiate(splashVFXPrefab,  transform.position, Quaternion.identity) as GameObject;
		GameObject iceExplosionFX = Instantiate(iceExplosionVFXPrefab,  transform.position, Quaternion.identity) as GameObject;
		GameObject icehole = getIceHole();
		Vector3 tPosition = splashFX.transform.position;
		tPosition.y = -3.0f;
		splashFX.transform.position = tPosition;
		icehole.transform.position = tPosition;
		iceExplosionFX.transform.position = tPosition;
		
		GameObject.Find("CrossFadeManager").GetComponent<AudioManager>().PlayAudio("splash");
	}

	/// <summary>
	/// Uses a fixed position at x = -26, first at y = -2 and then moved to y = -3. Called from
	/// LaunchExit.
	/// </summary>
	void CreateSplashEffect_Positioned() {
		GameObject splashFX = Instantiate(splashExitVFXPrefab, new Vector3(-26, -2f, 0), Quaternion.identity) as GameObject;
		GameObject icehole = getIceHole();
		Vector3 tPosition = splashFX.transform.position;
		
		GameObject.Find("CrossFadeManager").GetComponent<AudioManager>().PlayAudio("splash");
	
		tPosition.y = -3.0f;
		splashFX.transform.position = tPosition;
		icehole.transform.position = tPosition;
	}
	
	//////////////////////// STATE CALLBACKS /////////////////////////
		
	void IdleEnter() {
		// Idle waits until something sets the public timeToLaunch flag.
		skelAnim.state.ClearTrack(0);
		PlayerProfile.currentDistance = 0f;
		timeToLaunch = false;
	}
	void IdleExit() {}
	
	bool IdleToLaunch() { return timeToLaunch; }
	
	void LaunchEnter() {
		var tFramework = GameObject.Find("UI").GetComponent<Framework>();
		tFramework.HidePulse();
		
		launchFXTimer = 1.8f;
		transform.FindChild("flyNarwhal").gameObject.SetActive(false);
		skelAnim.state.SetAnimation(0, "launch", false);
		
		// LaunchToFly waits for this flag, which AnimCompleteCallback sets when the launch
		// animation finishes.
		animComplete = false;
		
		GameObject.Find("Level").GetComponent<LevelGen>().SendMessage("Launch");
		resetIceHoles();
	}

	void LaunchUpdate() {

		var tFramework = GameObject.Find("UI").GetComponent<Framework>();
		tFramework.HidePulse();

		// Counts down from 1.8 and starts the camera following once, about 1.4 seconds in, as the
		// timer crosses 0.4; after that the condition is false and it stops.
		if(launchFXTimer > 0.4f) {
			launchFXTimer -= Time.deltaTime;
			if(launchFXTimer <= 0.4f) {
				Camera.main.GetComponent<GameCamera>().SendMessage("StartFollowing");
			}
		}
	}

	void LaunchFixedUpdate() {
	}

	/// <summary>
	/// Order matters. Callbacks are removed from the launch skeleton before skelAnim is reassigned
	/// and added to the flying one afterward; otherwise completions would keep arriving from the
	/// old skeleton.
	/// </summary>
	void LaunchExit() {
		CreateSplashEffect_Positioned();
		skelAnim.state.Complete -= AnimCompleteCallback;
		skelAnim.state.Event -= OnSpineAnimEvent;
		
		transform.FindChild("launchNarwhal").gameObject.SetActive(false);
		transform.FindChild("flyNarwhal").gameObject.SetActive(true);
		skelAnim = transform.FindChild("flyNarwhal").GetComponent<SkeletonAnimation>();
		
		Camera.main.GetComponent<GameCamera>().targetObj = transform.FindChild("flyNarwhal").parent;
		transform.position = hookRoot.position;
		transform.rotation = hookRoot.rotation;

		GameCamera.followMode = GameCamera.FollowMode.Gameplay;
		Camera.main.GetComponent<GameCamera>().useParallax = true;
		Camera.main.GetComponent<GameCamera>().SendMessage("FixedUpdate");

		// Taken after snapping to the hook, so distance is measured from here.
		launchXPos = transform.position.x;
		
		skelAnim.state.Complete += AnimCompleteCallback;
		skelAnim.state.Event += OnSpineAnimEvent;
		// Runs after the swap, so it clears the flying skeleton's slots.
		HideWearables();
	}
	
	bool LaunchToFly() { return animComplete; }
	
	void FlyEnter() {
		skelAnim.state.SetAnimation(0, "fly1", true);
	}
	
	/// <summary>
	/// Handles input and state checks per frame, while FlyFixedUpdate does the motion. It returns
	/// early while paused or frozen.
	/// </summary>
	void FlyUpdate() {

		var tFramework = GameObject.Find("UI").GetComponent<Framework>();
		tFramework.HidePulse();

		LevelGen tLevelScript = GameObject.Find("Level").GetComponent<LevelGen>();

		if (Framework.isPaused) {
			return;
		} else if (frozen) {
			return;
		}
		
		if (CheatsEnabled) {
			if (Input.touchCount == 3 || Input.GetKeyDown(KeyCode.B)) {
				PlayerProfile.CollectDonut();
			}
		}
		
		flapAgainTimer -= Time.deltaTime;
		// mJumpingLocked is an absolute Time.time; taps are ignored until it passes.
		if(flapAgainTimer <= 0 && InputManager.Tapped() && mJumpingLocked < Time.time) {
			// The || short-circuits, so no donut is eaten during a sugar rush. Otherwise EatDonut
			// must succeed for the flap to happen.
			if(sugarRushTimer > 0 || PlayerProfile.EatDonut()) {
				velocity.x = Mathf.Max(flap.x * flightSpeed, velocity.x);
				velocity.y = Mathf.Max(flap.y * flightSpeed, velocity.y);

				flapAgainTimer = 0.25f;
			
				if (sugarRushTimer > 0) {
					SetAnim("rainbowJump", false, true, "rainbowMode", (int)AnimChangePriority.LONG_BOUNCE, false);
					GameObject.Find("CrossFadeManager").GetComponent<AudioManager>().PlayNarwhalSound();
				}
				else {
					HUDScript.UseDonut();
					GameObject.Find("CrossFadeManager").GetComponent<AudioManager>().PlayNarwhalSound();
					
					SetAnim("donutJump", false, true, "fly1", (int)AnimChangePriority.DONUT_PICKUP, false);
				}

				// Underwater, y is capped at mUnderwaterYFlap * flightSpeed. With the default 0, a
				// flap that gave y = 10 ends at y = 0.
				if (IsUnderwater()) {
					velocity.x = Mathf.Max(mUnderwaterXFlap * flightSpeed, velocity.x);
					velocity.y = Mathf.Min(mUnderwaterYFlap * flightSpeed, velocity.y);
				}
			}
		}
		badFlapTimer -= Time.deltaTime;

		// Distance counts from launchXPos and is never negative.
		float distance = transform.position.x - launchXPos;
		if(distance <= 0)
			distance = 0;

		PlayerProfile.currentDistance = distance;

		gravityScalar = tLevelScript.GetGravityScalarAt(transform.position.y);
		// During zero gravity the screen tilt replaces the gravity scale, so the player steers by
		// tilting.
		if(Time.time < zeroGravityTimer) {
			flapAgainTimer = 0.25f;
			gravityScalar = GetScreenTilt();
		}

		// Checked after zero gravity, so a sleigh ride wins when both are active.
		if(Time.time < sleighTimer) {
			flapAgainTimer = 0.25f;
			gravityScalar = 0;
		} else if(!launchedFromSleigh) {
			launchedFromSleigh = true;
			velocity.y = 3f;
			
			GameObject.Find("CrossFadeManager").GetComponent<AudioManager>().PlayAudio("sledBounce");
		}
		
		

		// check for fallen state
		if (IsUnderwater() && !IsWearing("snorkel")) {
			// Sinking without a snorkel only ends the run at x > 0.
			if(transform.position.x > 0)
				stateMachine.SetState("Fallen");
		}
	}

	/// <summary>
	/// Tilt times 5: an acceleration of 0.2 gives a scalar of 1.0. A negative tilt gives a negative
	/// scalar, which turns the negative gravity into lift.
	/// </summary>
	public float GetScreenTilt() {
		float tilt = Input.acceleration.x * 5;
		return tilt;
	}

	/// <summary>
	/// Zero gravity lasts as long as the parachute animation in the skeleton data, and vertical
	/// motion stops at once.
	/// </summary>
	public void SetZeroGravity() {
		flapAgainTimer = 0.25f;
		float animDuration = skelAnim.skeletonDataAsset.GetSkeletonData(true).FindAnimation("parachute").duration;
		zeroGravityTimer = Time.time + animDuration;

		velocity.y = 0;
	}

	/// <summary>
	/// Zero gravity lasts as long as the sleigh animation. FlyUpdate adds the exit kick after it
	/// ends.
	/// </summary>
	public void CatchSleigh() {
		float animDuration = skelAnim.skeletonDataAsset.GetSkeletonData(true).FindAnimation("sleigh").duration;
		sleighTimer = Time.time + animDuration;
		flapAgainTimer = 0.25f;

		velocity.y = 0;

		launchedFromSleigh = false;
	}
	
	/// <summary>
	/// Per physics step. There is no deltaTime, so every value here is per step.
	/// </summary>
	void FlyFixedUpdate() {
		LevelGen tLevelScript = GameObject.Find("Level").GetComponent<LevelGen>();

		if (Framework.isPaused) {
			return;
		} else if (frozen) {
			return;
		}

		// Pulls the speed back to flightSpeed from either side. For 20.1 with the defaults: 20.1 *
		// 0.99 = 19.899, then + 0.1 = 19.999.
		if (velocity.x > flightSpeed) {
			velocity.x *= (1.0f - horizDrag);
		}
		if (velocity.x < flightSpeed) {
			velocity.x += negBounceRecovery;
			if (velocity.x > flightSpeed)
				velocity.x = flightSpeed;
		}
		
		 // Captured before moving, so crossings of the water line can be detected.
		 bool wasUnderwater = IsUnderwater();
		// With a snorkel underwater, gravity -1 at scale 1 adds +1 to y each step, so the narwhal
		// floats up.
		if (IsUnderwater() && IsWearing("snorkel")) {
			velocity.y -= gravity * gravityScalar;
			velocity.y *= (1.0f - vertDrag);
		}
		else {
			velocity.y += gravity * gravityScalar;
			velocity.y *= (1.0f - vertDrag);
		}

		transform.position += velocity;

		//clamp position underwater
		if (transform.position.y < yMinUnderwater) {
			Vector3 tPos = transform.position;
			tPos.y = yMinUnderwater;
			transform.position = tPos;
		}
		
		// Surfacing sets the speed to 1.5 per step in the same direction, costs the snorkel, and
		// spawns a donut 12 steps ahead. Diving sets it to 1.2 and spawns donuts 12 and 16 steps
		// ahead.
		if(wasUnderwater && !IsUnderwater()) {
			velocity = velocity.normalized * 1.5f;
			RemoveSnorkel();
			tLevelScript.SpawnDonutInFront(transform.position + velocity*12);
			CreateSplashEffect();
		}
		else if(!wasUnderwater && IsUnderwater()) {
			velocity = velocity.normalized * 1.2f;
			tLevelScript.SpawnDonutInFront(transform.position + velocity*12);
			tLevelScript.SpawnDonutInFront(transform.position + velocity*16);
			
			SetAnim("fly1", true, false, "fly1", (int)AnimChangePriority.DONUT_PICKUP, true);
			
			CreateSplashEffect();
		}

		// rotate only on z to face velocity
		Vector3 pointTo = transform.position + velocity - transform.position;
		// lerp facing if a bad flap is occurring, rotate z-axis off by some degrees
		if (badFlapTimer > 0) {
			// Rotates the direction 25 degrees counterclockwise around z.
			pointTo = Quaternion.Euler(0, 0, 25 ) * pointTo;
		}
		pointTo.Normalize();

		transform.right = Vector3.Lerp(transform.right, pointTo, facingLerp);

		// LevelGen checks for a zone change against the current x.
		GameObject.Find("Level").SendMessage("CheckForZoneChange", transform.position.x);
	}
	
	void FlyExit(){}

	/// <summary>
	/// Makes the store badge update run at most once per clam count-up; InitClamCountUp resets it.
	/// </summary>
	bool mPostClamBadgeUpdateDone = false;


	/// <summary>
	/// Builds the wrap-up screen.
	/// </summary>
	void FallenEnter() {
		UpsightScript tUpsightScript = GameObject.Find("UpsightScript").GetComponent<UpsightScript>();
		if (tUpsightScript != null) {
			tUpsightScript.GameEnd();
		}
		else {
			Debug.Log("Failed to find Upsight Script");
		}
		
		UnlockManager tUnlockManager = GameObject.Find("UnlockManager").GetComponent<UnlockManager>();
		skelAnim.gameObject.GetComponent<MeshRenderer>().enabled = false;
		// Integer division after the cast gives one clam per full 100 plus one: 250 gives 3, and 0
		// gives 1.
		mClamsToCount = (int)PlayerProfile.currentDistance / 100 + 1;
		// The balance is read before InitClamCountUp adds the reward, so this is the balance after
		// the run.
		tUnlockManager.FinalClamCount = mClamsToCount + tUnlockManager.GetCurrentUserCurrencyValue();
		tUnlockManager.FinalHighScore = PlayerProfile.currentDistance;
		
		GameObject tUI = GameObject.Find("UI");
		tUI.GetComponent<Animator>().enabled = true;

		mTrailReference.SetActive(false);
		
		GameObject.Find("CrossFadeManager").GetComponent<AudioManager>().EndGame();

		var tLevelScript = GameObject.Find("Level").GetComponent<LevelGen>();

		tUI.GetComponent<Framework>().SetState("WrapUp");
		GameCamera.followMode = GameCamera.FollowMode.WrapUp;

		tUI.transform.FindChild("WrapScreen").gameObject.SetActive(true);
		tUI.transform.FindChild("WrapUpDist").gameObject.SetActive(true);
		// "n0" rounds to whole units with group separators, for example 1234.6 shows as "1,235m".
		tUI.transform.FindChild("WrapUpDist").GetComponent<UnityEngine.UI.Text>().text = PlayerProfile.currentDistance.ToString("n0") + "m";
		
		tUI.transform.FindChild("WrapScreen").transform.FindChild("clamText").GetComponent<UnityEngine.UI.Text>().text = "+0";
		
		if (TutorialManager.IsStoreTutorialComplete()) {
			tUI.transform.FindChild("WrapScreen").transform.FindChild("RetryButton").gameObject.SetActive(true);
			tUI.transform.FindChild("WrapScreen").transform.FindChild("Wrap Store").gameObject.SetActive(true);
		}
		else {
			tUI.transform.FindChild("WrapScreen").transform.FindChild("RetryButton").gameObject.SetActive(false);
			tUI.transform.FindChild("WrapScreen").transform.FindChild("Wrap Store").gameObject.SetActive(false);
		}
		
		if (tUnlockManager.DisplayAvailableContentBadge() &&  TutorialManager.TutorialComplete()) {
			tUI.transform.FindChild("WrapScreen").transform.FindChild("Wrap Store").gameObject.SetActive(false);
			GameObject.Find("StoreBadgePulseRoot").GetComponent<Animator>().enabled = true;
			GameObject.Find("StoreBadgePulseRoot").GetComponent<Animator>().Play("storeBadgePulse");
			GameObject.Find("StoreButtonRoot").GetComponent<Animator>().enabled = true;
			GameObject.Find("StoreButtonRoot").GetComponent<Animator>().Play("wrap_storeButtonPulse");
		} else {
			GameObject.Find("StoreBadgePulseRoot").transform.FindChild("Wrap Store Badge").gameObject.SetActive(false);
			GameObject.Find("StoreButtonRoot").transform.FindChild("Wrap Store").gameObject.SetActive(false);
			
			GameObject.Find("StoreButtonRoot").GetComponent<Animator>().enabled = false;
		}
		
		// Shows the balance before the reward; UpdateClamCountUp counts up from here.
		mStartingClams = tUnlockManager.GetCurrentUserCurrencyValue();
		GameObject.Find("UI").transform.FindChild("WrapScreen").transform.FindChild("currencyText").GetComponent<UnityEngine.UI.Text>().text = mStartingClams.ToString();

		if (TutorialManager.StoreTutorialSafe()) {
			tUI.transform.FindChild("Home").gameObject.SetActive(true);
		}
		
		if (TutorialManager.TutorialComplete()) {
			GameObject.Find("BestDistanceRoot").transform.FindChild("BestDist").gameObject.SetActive(true);
			GameObject.Find("BestDistanceRoot").transform.FindChild("Best Background").gameObject.SetActive(true);
		} else {
			GameObject.Find("BestDistanceRoot").transform.FindChild("BestDist").gameObject.SetActive(false);
			GameObject.Find("BestDistanceRoot").transform.FindChild("Best Background").gameObject.SetActive(false);		
		}
		
		GameObject.Find("UI").SendMessage("KillHUD");
		
		mUpdateMusicTimer = true;
		mMusicRestartTimer = 3.5f;

		string gatheredWearables = "";
		// get all currently wearing wearables
		foreach (Spine.Slot slot in skelAnim.skeleton.Slots) {
			if (slot.ToString().StartsWith("wearable_") && slot.visible) {
				// Substring(9) strips the 9-character "wearable_" prefix, giving a
				// comma-terminated list such as "snorkel,hat,".
				gatheredWearables += slot.ToString().Substring(9) + ",";
			}
		}

		PlayerProfile.BuoyData newBuoyData = PlayerProfile.CreateBuoy(transform.position.x, gatheredWearables, tongueVisible, shoesVisible);

		GameObject newBuoy = tLevelScript.InstantiateBuoy(newBuoyData);
		// Cleared only after the buoy has been placed from this run's data.
		tLevelScript.ClearItems();

		// Shows the previous best; InitClamCountUp may replace it with this run's distance.
		float highScore = 0;
		if (TutorialManager.StoreTutorialSafe()) {
			if (PlayerPrefs.HasKey("BestDist")) {
				highScore = PlayerPrefs.GetFloat("BestDist");
			}
			GameObject.Find("BestDistanceRoot").transform.FindChild("BestDist").gameObject.GetComponent<UnityEngine.UI.Text>().text = highScore.ToString("n0") + "m";
			GameObject tVisHighScore = GameObject.Find("BestDistanceRoot");
			tVisHighScore.GetComponent<Animator>().enabled = true;
			tVisHighScore.GetComponent<Animator>().Play("wrap_highScoreEnter", 0, 0f);
		}

		
		tUI.GetComponent<Animator>().Play("wrap_score", 0, 0f);
		
		tUI.GetComponent<Framework>().LevelEnd();
	}

	/// <summary>
	/// Counts as a new best when no best is stored or this run beats it. The best is saved to
	/// PlayerPrefs and copied to mHighScore for SetNewHighScore.
	/// </summary>
	void InitClamCountUp() {
		if(!PlayerPrefs.HasKey("BestDist") || PlayerProfile.currentDistance > PlayerPrefs.GetFloat("BestDist")) {
			
			if(TutorialManager.TutorialComplete()) {
				GameObject.Find("BestDistanceRoot").GetComponent<Animator>().Play("wrap_newHighScore");
				GameObject.Find("CrossFadeManager").GetComponent<AudioManager>().PlayAudio("highscore");
				Transform confetti = Camera.main.transform.FindChild("confetti explosions");
				confetti.gameObject.SetActive(true);
			}
			mHighScore = PlayerProfile.currentDistance;
			PlayerPrefs.SetFloat("BestDist", PlayerProfile.currentDistance);
			PlayerPrefs.Save();
		}

		mPostClamBadgeUpdateDone = false;
		
		mClamsCounted = 0;
		mRemainingClamCoolDown = 0f;
		
		UnlockManager tUnlockManager = GameObject.Find("UnlockManager").GetComponent<UnlockManager>();
		mClamsToCount = (int)PlayerProfile.currentDistance / 100 + 1;
		// The balance is captured before AddUserCurrency, so the count-up display starts from the
		// pre-reward value. The whole reward is added at once, and the count-up is only visual.
		mStartingClams = tUnlockManager.GetCurrentUserCurrencyValue();

		
		GameObject.Find("UI").transform.FindChild("WrapScreen").transform.FindChild("clamText").GetComponent<UnityEngine.UI.Text>().text = "+0";
		
		tUnlockManager.AddUserCurrency(mClamsToCount);
	}

	public void ShowTrail() {
		mTrailReference.SetActive(true);
		foreach (ParticleSystem p in mTrailReference.transform.GetComponentsInChildren<ParticleSystem>()) {
			p.Play();
		}
		mTrailState = true;
	}
	public void HideTrail() {
		foreach (ParticleSystem p in mTrailReference.transform.GetComponentsInChildren<ParticleSystem>()) {
			p.Stop();
		}
		mTrailState = false;
	}

	public void ResetWrapScreenAnimations() {
		if (TutorialManager.StoreTutorialSafe()) {
			GameObject tUI = GameObject.Find("UI");
			if (tUI != null) {
				tUI.GetComponent<Animator>().enabled = false;
				GameObject.Find("BestDistanceRoot").GetComponent<Animator>().enabled = false;
				
				Transform tWrapScreen = tUI.transform.Find("WrapScreen");
				WrapScreen tWS = tWrapScreen.gameObject.GetComponent<WrapScreen>();
				if (tWS != null) {
					tWS.ResetPositions();
				}
			}
			GameObject tVisHighScore = GameObject.Find("BestDistanceRoot");
			tVisHighScore.GetComponent<Animator>().enabled = false;
			GameObject.Find("StoreBadgePulseRoot").transform.FindChild("Wrap Store Badge").gameObject.SetActive(false);
			GameObject.Find("StoreBadgePulseRoot").GetComponent<Animator>().enabled = false;

			GameObject.Find("StoreBadgePulseRoot").transform.FindChild("Wrap Store Badge").gameObject.SetActive(false);
			GameObject.Find("StoreButtonRoot").transform.FindChild("Wrap Store").gameObject.SetActive(false);
			
			GameObject.Find("StoreButtonRoot").GetComponent<Animator>().enabled = false;
		}
	}

	public void SetNewHighScore() {
		GameObject.Find("BestDistanceRoot").transform.FindChild("BestDist").gameObject.GetComponent<UnityEngine.UI.Text>().text = mHighScore.ToString("n0") + "m";
	}

	/// <summary>
	/// Spawns one clam per cooldown (0.2 seconds by default) until the reward is counted. A failed
	/// spawn uses no cooldown and is retried the next frame.
	/// </summary>
	void UpdateClamCountUp() {
		UnlockManager tUnlockManager = GameObject.Find("UnlockManager").GetComponent<UnlockManager>();
		if(mClamsCounted < mClamsToCount && mRemainingClamCoolDown <= 0f && SpawnClam()) {
			mRemainingClamCoolDown = mClamCoolDown;
			++mClamsCounted;
			GameObject.Find("UI").transform.FindChild("WrapScreen").transform.FindChild("currencyText").GetComponent<UnityEngine.UI.Text>().text = (mStartingClams + mClamsCounted).ToString();
			GameObject.Find("UI").transform.FindChild("WrapScreen").transform.FindChild("clamText").GetComponent<UnityEngine.UI.Text>().text = "+" + (mClamsCounted).ToString();
		}
		// After the last clam, in wrap-up mode, the store badge pulses once if new content is
		// available.
		if (mClamsCounted > 0 && mClamsCounted == mClamsToCount && tUnlockManager.DisplayAvailableContentBadge() && !mPostClamBadgeUpdateDone && GameCamera.followMode == GameCamera.FollowMode.WrapUp) {
			
			mPostClamBadgeUpdateDone = true;
			
			if (TutorialManager.TutorialComplete()) {
				
				GameObject.Find("StoreBadgePulseRoot").transform.FindChild("Wrap Store Badge").gameObject.SetActive(tUnlockManager.DisplayAvailableContentBadge());
				GameObject.Find("StoreButtonRoot").transform.FindChild("Wrap Store").gameObject.SetActive(true);
				
				GameObject.Find("UI").transform.FindChild("WrapScreen").transform.FindChild("Wrap Store").gameObject.SetActive(false);
				
				GameObject.Find("StoreBadgePulseRoot").GetComponent<Animator>().enabled = true;
				GameObject.Find("StoreBadgePulseRoot").GetComponent<Animator>().Play("storeBadgePulse");
				GameObject.Find("StoreButtonRoot").GetComponent<Animator>().enabled = true;
				GameObject.Find("StoreButtonRoot").GetComponent<Animator>().Play("wrap_storeButtonPulse");
			}
		}
		// Decremented after the spawn check, so the first clam appears on the first update.
		if(mRemainingClamCoolDown > 0f) {
			mRemainingClamCoolDown -= Time.deltaTime;
		}
	}

	void FallenUpdate() {
		if (CheatsEnabled) {
			if (Input.GetKey(KeyCode.S)) {
				mClamsCounted = 0;
				mClamsToCount = 20;
				mStartingClams = 100;
				mRemainingClamCoolDown = 0f;
			}
		}
		UpdateClamCountUp();
	}

	/// <summary>
	/// Converts the UI clam icon's screen position to world space. It refuses to spawn below y = 0,
	/// and marks the final clam of the reward.
	/// </summary>
	bool SpawnClam() {
		
		Vector3 uiPos = Camera.main.ScreenToWorldPoint(GameObject.Find("UI").transform.FindChild("WrapScreen").transform.FindChild("clam").transform.position);
		if(uiPos.y < 0) {
			Debug.Log("Failed to Spawn, returning");
			return false;
		}

		GameObject clamObj = Instantiate(mclamPrefab) as GameObject;

		if(mClamsCounted == mClamsToCount - 1){
			clamObj.GetComponent<SandDollar>().SetLastClam();
		}
		clamObj.transform.position = new Vector3(uiPos.x, uiPos.y);
		
		return true;
	}


	
	/// <summary>
	/// Underwater flap limits: x is raised to at least, and y capped to at most, these factors
	/// times flightSpeed.
	/// </summary>
	public float mUnderwaterXFlap = 0f;
	public float mUnderwaterYFlap = 0f;
	float mScreamTimer = 0;
	/// <summary>
	/// When true, the next animation completion plays transitionTo.
	/// </summary>
	bool inTransitionAnim = false;
	bool animComplete = false;
	public bool timeToLaunch = false;
	
	private float launchFXTimer = 1.8f;
	
	/// <summary>
	/// Stops FlyUpdate and FlyFixedUpdate until an animation completes, which also clears
	/// GameCamera.isChangingClothes.
	/// </summary>
	public bool frozen = false;

	[HideInInspector] public float mJumpingLocked = 0.0f;

	private List<GameObject> iceHolePool;
	int currIceHole;
	/// <summary>
	/// Seconds of sugar rush left. While it is positive, flaps cost no donut.
	/// </summary>
	float sugarRushTimer = 0;
	
	public SkeletonAnimation mUnderWaterEffect;

	bool mUpdateMusicTimer = false;
	float mMusicRestartTimer = -1.0f;
	
	public GameObject mclamPrefab;
	bool mIsSpinning = false;

	/// <summary>
	/// Priority of the current animation, where lower wins. int.MaxValue lets any request through.
	/// </summary>
	private int animPriority = int.MaxValue;
	string transitionTo = "fly1";

	/// <summary>
	/// Slot key mapped to the item name; the Spine slot is "wearable_" + name.
	/// </summary>
	Dictionary<string, string> mCurrentWearables = new Dictionary<string, string>();

	UnitySM stateMachine = null;

	/// <summary>
	/// Clam reward for this run, the number shown so far, and the balance the display counts up
	/// from.
	/// </summary>
	int mClamsToCount = 0;
	int mClamsCounted = 0;
	int mStartingClams = 0;
	public float mClamCoolDown = 0.2f;
	float mRemainingClamCoolDown = 0f;
	
	float mHighScore = 0f;
}
