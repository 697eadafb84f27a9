/*
 * Controls the settings overlay. Opening shows a scrim, the close button and the main canvas;
 * sub-menus swap the main canvas for one named canvas; closing hides them all and tells the
 * WebLoader object that web content closed. The sound and music flags are static, loaded from and
 * saved to PlayerPrefs as 1 or 0, pushed to the AudioManager and shown as on/off sprites. While
 * the scrim is visible the Framework pulse is hidden every frame, and Escape closes the overlay
 * when InputManager allows it and the quit confirmation isn't showing.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsController : MonoBehaviour {

	public Canvas mMainCanvas;
	public Canvas mAboutCanvas;
	public Canvas mSoundCanvas;
	public Canvas mCreditsCanvas;
	public Canvas mPrivacyCanvas;
	public Canvas mWebContentCanvas;
	public Canvas mNoConnectionCanvas;
	public Canvas mReallyQuit;
	public Sprite mSFXOnSprite;
	public Sprite mSFXOffSprite;
	public Sprite mMusicOnSprite;
	public Sprite mMusicOffSprite;
	public Image mMusicSprite;
	public Image mSFXSprite;
	public AudioManager mAudioManagerRef;
	public Image mScrimRef;
	public Image mCloseBackgroundRef;
	public Button mCloseButtonRef;
	public Canvas mScrollUpTarget;

	public float mMainYOffset = 50.0f;
	public float mShortYOffset = 50.0f;

	/// <summary>
	/// Static, so SFXEnabled and MusicEnabled report the last read or toggled values to any caller.
	/// </summary>
	private static bool sSFXState;
	private static bool sMusicState;

	private Vector3 mMainDefaultPosition;
	private Vector3 mAboutDefaultPosition;
	private Vector3 mSoundDefaultPosition;
	private Vector3 mCreditsDefaultPosition;
	private Vector3 mPrivacyDefaultPosition;

	private Framework mFramework;


	void Start ()
	{
		ReadSettings();
		CheckIfRegionIsSpain();
	}

	private void CheckIfRegionIsSpain()
	{
		string theTimeZone = System.TimeZone.CurrentTimeZone.StandardName;
		// Applies only when the standard time zone name is exactly "CET" and the language is
		// Spanish. The About button is hidden and four other buttons move up 30 units to close the
		// gap.
		if(theTimeZone == "CET" && Application.systemLanguage == SystemLanguage.Spanish)
		{
			GameObject aboutButton = mMainCanvas.transform.FindChild ("About Button").gameObject;
			GameObject soundButton = mMainCanvas.transform.FindChild ("Sound Button").gameObject;
			GameObject howToPlayButton = mMainCanvas.transform.FindChild ("How To Play Button").gameObject;
			GameObject creditsButton = mMainCanvas.transform.FindChild ("Credits Button").gameObject;
			GameObject privacyButton = mMainCanvas.transform.FindChild("Privacy Button").gameObject;
			aboutButton.SetActive(false);
			soundButton.transform.Translate(0, 30, 0);
			howToPlayButton.transform.Translate(0, 30, 0);
			creditsButton.transform.Translate(0, 30, 0);
			privacyButton.transform.Translate(0, 30, 0);
		}
	}

	void Update ()
	{
		// Framework is looked up lazily here because OpenSubMenu can show the scrim without
		// OpenSettings having found it.
		if(mScrimRef.gameObject.activeSelf == true) {
			// We're showing the menu and have to hide the pulse
			if (mFramework == null)
			{
				mFramework = GameObject.Find("UI").GetComponent<Framework>();
			}
			mFramework.HidePulse();
		}

		// Let's scroll them back up
		if (Input.GetKey(KeyCode.P))
		{
			// Once P sets a target, UpdateScrollUp moves it up one unit every frame, and nothing
			// in this class clears mScrollUpTarget.
			mScrollUpTarget = mMainCanvas;
		}
		UpdateScrollUp();

		// Press the close button when we hit escape!
		if(Input.GetKeyDown(KeyCode.Escape) == true && InputManager.ValidEscapeClick()&&
				mScrimRef.gameObject.activeSelf == true && mReallyQuit.gameObject.activeSelf == false)
		{
			// InputManager.EscapeCaptured is called before closing; the condition above ignores
			// Escape while the quit confirmation is showing.
			InputManager.EscapeCaptured();
			CloseSettings();
		}
	}

	private void UpdateScrollUp()
	{
		if(mScrollUpTarget == null)
		{
			return;
		}

		// The two-argument Vector3 constructor sets z to 0.
		mScrollUpTarget.transform.position = new Vector3(mScrollUpTarget.transform.position.x, mScrollUpTarget.transform.position.y + 1f);
	}

	private void WriteSettings()
	{
		PlayerPrefs.SetInt("SFXState", (sSFXState == true ? 1 : 0));
		PlayerPrefs.SetInt("MusicState", (sMusicState == true ? 1 : 0));
	}

	private void ReadSettings()
	{
		// Only the presence of SFXState marks a saved profile. MusicState is read unchecked, and
		// GetInt returns 0, meaning off, if it is absent.
		if (PlayerPrefs.HasKey("SFXState"))
		{
			int sfxState = PlayerPrefs.GetInt("SFXState");
			int musicState = PlayerPrefs.GetInt("MusicState");

			sSFXState = (sfxState == 1 ? true : false);
			sMusicState = (musicState == 1 ? true : false);
		}
		else
		{
			// On first run both flags default to on, title music starts, and the defaults are
			// saved at once.
			sSFXState = true;
			sMusicState = true;
			mAudioManagerRef.SetMusicMuteStatus(true);
			mAudioManagerRef.StartTitle();
			WriteSettings();
		}

		// Both paths end by refreshing the icons and passing the enabled flags to the
		// AudioManager.
		UpdateSoundVisuals();

		mAudioManagerRef.SetSFXMuteStatus(sSFXState);
		mAudioManagerRef.SetMusicMuteStatus(sMusicState);
	}

	public static bool SFXEnabled()
	{
		return sSFXState;
	}
	
	public static bool MusicEnabled()
	{
		return sMusicState;
	}

	public void OpenSettings()
	{
		mFramework = GameObject.Find("UI").GetComponent<Framework>();
		mFramework.HidePulse();
		ReadSettings();

		mScrimRef.gameObject.SetActive(true);
		mCloseButtonRef.gameObject.SetActive(true);
		mCloseBackgroundRef.gameObject.SetActive(true);
		mMainCanvas.gameObject.SetActive(true);
	}

	public void ReturnFromSubMenu()
	{
		mMainCanvas.gameObject.SetActive(true);
		mAboutCanvas.gameObject.SetActive(false);
		mSoundCanvas.gameObject.SetActive(false);
		mCreditsCanvas.gameObject.SetActive(false);
		mPrivacyCanvas.gameObject.SetActive(false);
		mNoConnectionCanvas.gameObject.SetActive(false);
		mWebContentCanvas.gameObject.SetActive(false);
		mReallyQuit.gameObject.SetActive(false);
	}

	public void OpenSubMenu(string menuName)
	{

		if(mScrimRef.gameObject.activeSelf == false)
		{
			mScrimRef.gameObject.SetActive(true);
		}

		// Unknown names leave selectedCanvas null, so only the scrim changes.
		Canvas selectedCanvas = null;
		switch(menuName)
		{
		case "about":
			selectedCanvas = mAboutCanvas;
			break;
		case "sound":
			selectedCanvas = mSoundCanvas;
			break;
		case "credits":
			selectedCanvas = mCreditsCanvas;
			break;
		case "privacy":
			selectedCanvas = mPrivacyCanvas;
			break;
		case "web":
			// "web" first resets all canvases to the main menu, so it replaces any sub-menu
			// already open.
			ReturnFromSubMenu();
			selectedCanvas = mWebContentCanvas;
			break;
		case "noconnection":
			selectedCanvas = mNoConnectionCanvas;
			break;
		case "reallyquit":
			selectedCanvas = mReallyQuit;
			break;		
		}

		if(selectedCanvas != null)
		{
			mMainCanvas.gameObject.SetActive(false);
			selectedCanvas.gameObject.SetActive(true);
		}
	}

	public void CloseSettings()
	{
		mMainCanvas.gameObject.SetActive(false);
		mAboutCanvas.gameObject.SetActive(false);
		mSoundCanvas.gameObject.SetActive(false);
		mCreditsCanvas.gameObject.SetActive(false);
		mPrivacyCanvas.gameObject.SetActive(false);
		mScrimRef.gameObject.SetActive(false);
		mNoConnectionCanvas.gameObject.SetActive(false);
		mCloseButtonRef.gameObject.SetActive(false);
		mCloseBackgroundRef.gameObject.SetActive(false);
		mReallyQuit.gameObject.SetActive(false);
		GameObject.Find("WebLoader").GetComponent<WebContainerLoader>().WebContentClosed();
		mWebContentCanvas.gameObject.SetActive(false);
	}

	public void UpdateSoundVisuals()
	{
		if(sSFXState == true)
		{
			mSFXSprite.sprite = mSFXOnSprite;
		}
		else
		{
			mSFXSprite.sprite = mSFXOffSprite;
		}
		// Resizes each image so it takes its new sprite's own dimensions.
		mSFXSprite.SetNativeSize();

		if(sMusicState == true)
		{
			mMusicSprite.sprite = mMusicOnSprite;
		}
		else
		{
			mMusicSprite.sprite = mMusicOffSprite;
		}
		mMusicSprite.SetNativeSize();
	}

	public void ToggleSFX()
	{
		sSFXState = !sSFXState;
		mAudioManagerRef.SetSFXMuteStatus(sSFXState);
		UpdateSoundVisuals();
		WriteSettings();
	}

	public void ToggleMusic()
	{
		sMusicState = !sMusicState;
		mAudioManagerRef.SetMusicMuteStatus(sMusicState);
		// Re-enabling music restarts the title track; disabling it only updates the mute status.
		if(sMusicState == true)
		{
			Debug.Log("Starting Music");
			mAudioManagerRef.StartTitle();
		}
		UpdateSoundVisuals();
		WriteSettings();
	}
	
	public void ReallyQuit()
	{
		Application.Quit();	
	}

}
