/*
 * Runs the scene's flow between title, game, pause menu and sticker store, keyed on the string
 * mState ("Title" at load, "Game", "Store", and "WrapUp" set from outside through SetState). A
 * retry from wrap-up or store cannot start a run in place. PlayButton sets the static sPlayOnLoad
 * and reloads the scene, and the new instance's Start takes that flag so its first Update calls
 * PlayButton from the title.
 */
using UnityEngine;

public class Framework : MonoBehaviour {

	public GameObject mTitle;
	public GameObject mPulse;
	public GameObject mHUDPrefab;
	public GameObject mPauseMenuPrefab;
	public GameObject mBirdStainPrefab;
	public GameObject mStoreCanvas;
	public GameObject[] mWrapUpObjects;

	public static bool isPaused;

	// set by the retry button: the reloaded scene starts its run at once
	private static bool sPlayOnLoad;

	private string mState = "Title";
	private bool mPlayNow;
	private GameObject mHUD;
	private GameObject mPauseMenu;

	void Start() {
		isPaused = false;
		// The flag is taken and cleared, so only the load right after a retry plays at once. Quit
		// or closing the store reloads onto the title.
		mPlayNow = sPlayOnLoad;
		sPlayOnLoad = false;
	}

	void Update() {
		// after every Start has run, so the music and the narwhal are ready
		if (mPlayNow) {
			mPlayNow = false;
			PlayButton();
		}
	}

	public void SetState(string state) {
		mState = state;
	}

	public bool IsPaused() {
		return isPaused;
	}

	public void PlayButton() {
		if (mState == "WrapUp" || mState == "Store") {
			sPlayOnLoad = true;
			ReloadScene();
			return;
		}
		if (mState != "Title") {
			return;
		}
		SetState("Game");
		mTitle.SetActive(false);
		HidePulse();
		mHUD = Instantiate(mHUDPrefab) as GameObject;
		PlayerProfile.UpdateVisuals();

		AudioManager tAudio = GameObject.Find("CrossFadeManager").GetComponent<AudioManager>();
		tAudio.PlayPlaySound();
		tAudio.StartGame();
		GameCamera.followMode = GameCamera.FollowMode.SinkIntoOcean;
	}

	public void PauseButton() {
		// Presses are ignored outside a run and while already paused, so at most one pause menu is
		// made.
		if (mState != "Game" || isPaused) {
			return;
		}
		isPaused = true;
		GameObject.Find("Narwhal").GetComponent<Narwhal>().Pause();
		mPauseMenu = Instantiate(mPauseMenuPrefab) as GameObject;
	}

	public void PauseMenuButton(string button) {
		if (button == "Resume" && isPaused) {
			isPaused = false;
			Destroy(mPauseMenu);
			GameObject.Find("Narwhal").GetComponent<Narwhal>().ResumeGameplay();
		}
		else if (button == "Quit") {
			ReloadScene();
		}
	}

	void ReloadScene() {
		isPaused = false;
		// timeScale and the static isPaused both outlive the reload, so both are reset here before
		// loading.
		Time.timeScale = 1;
		Application.LoadLevel(Application.loadedLevel);
	}

	public void HidePulse() {
		mPulse.SetActive(false);
	}

	public void KillHUD() {
		Destroy(mHUD);
	}

	public void StartBirdStain() {
		Instantiate(mBirdStainPrefab);
	}

	// the stickers buttons' ButtonOnClick message (SendMessage cannot pass them a bool)
	public void StoreButton() {
		StickersButton(true);
	}

	public void StickersButton(bool open) {
		if (!open) {
			ReloadScene();
			return;
		}
		SetState("Store");
		GameCamera.followMode = GameCamera.FollowMode.Store;
		mTitle.SetActive(false);
		HidePulse();
		foreach (GameObject tObj in mWrapUpObjects) {
			tObj.SetActive(false);
		}
		mStoreCanvas.SetActive(true);
	}

	public void LevelEnd() {
		GameObject.Find("Narwhal").SendMessage("InitClamCountUp");
	}
}
