/*
 * Picks and crossfades background music by game zone and plays one-shot sound effects, with music
 * and effects muted separately from saved settings. Start reads the mute flags from PlayerPrefs,
 * and RefreshMuteState pushes them onto every music source and onto the "SFXPlayer" object.
 * StartGame, StartTitle and EndGame start and stop the music sources. SetZone and
 * ForceSugarRushAudio request a crossfade through SetCrossfadeTarget, and Update then moves the
 * volumes frame by frame. Tracks are compared by GameObject name, so each music source needs its
 * own distinct object name.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour {

	public AudioSource sfxPlayer;
	public AudioSource mSkyTrack;
	public AudioSource mTwilightTrack;
	public AudioSource mSpaceTrack;
	public AudioSource mUnderWaterTrack;
	public AudioSource mSugarRushTrack;
	public AudioSource mLevelEndTrack;
	public AudioSource mTitleTrack;
	
	public AudioClip mUIAudio;
	public AudioClip mPlayAudio;
	public AudioClip mSplashAudio;
	public AudioClip mCoinAudio;
	public AudioClip mWooshAudio;
	public AudioClip mPurchaseAudio;
	public AudioClip mHighScoreAudio;
	public AudioClip mNegativeAudio;
	public AudioClip mSnorkelAudio;
	public AudioClip mEwwAudio;
	public AudioClip mSugarRushAudio;
	public AudioClip mScreamAudio;
	public AudioClip mElectrocuteAudio;
	public AudioClip mSledBounce;
	public AudioClip[] mBounceAudioArray;
	
	public bool isGamePlaying = false;
	
	AudioSource mCurrentTrack;
	AudioSource mTargetTrack;
	
	public float mFadeDuration = 2.0f;
	float mTransitionStart;
	float mTransitionEnd;
	bool mIsTransitioning;
	bool mIsSugarRush;
	bool mEndGameOverride;
	bool mSFXMuteStatus;
	bool mMusicMuteStatus;
	
	int mZone;
	
	void Start () {
		
		mCurrentTrack = mSkyTrack;
		
		// A stored value of 1 means music is on, and any other value mutes it. A missing key reads
		// as 0, so music starts muted until a setting is saved.
		mMusicMuteStatus = PlayerPrefs.GetInt("MusicState") != 1;
		if(!mMusicMuteStatus) {
			mTitleTrack.Play ();
		}
		
		mSFXMuteStatus = PlayerPrefs.GetInt("SFXState") != 1;

		RefreshMuteState();
	}
	
	void RefreshMuteState() {
		//Music
		mSkyTrack.mute = mMusicMuteStatus;
		mTwilightTrack.mute = mMusicMuteStatus;
		mSpaceTrack.mute = mMusicMuteStatus;
		mUnderWaterTrack.mute = mMusicMuteStatus;
		mSugarRushTrack.mute = mMusicMuteStatus;
		mLevelEndTrack.mute = mMusicMuteStatus;
		mTitleTrack.mute = mMusicMuteStatus;
		
		// SFX
		GameObject sfxObject = GameObject.Find("SFXPlayer");
		sfxObject.audio.mute = mSFXMuteStatus;
	}
	
	public void SetMusicMuteStatus(bool status) {
		// The argument means "enabled", so it is inverted into the mute flag.
		mMusicMuteStatus = !status;
		RefreshMuteState();
	}
	
	public void SetSFXMuteStatus(bool status) {
		mSFXMuteStatus = !status;
		RefreshMuteState();
	}
	
	void Update() {
		
		// Holding the key requests the crossfade every frame, but SetCrossfadeTarget ignores the
		// repeats.
		if (Narwhal.CheatsEnabled && Input.GetKey (KeyCode.C)) {
			SetCrossfadeTarget (mTwilightTrack);
		}
		
		if (mIsTransitioning) {
		
			if (Time.time < mTransitionEnd) {
				// Linear fade over mFadeDuration. With the default of 2 and a start at t=10, at
				// t=11 the fraction is 0.5: a sky track falls to 0.65*0.5=0.325 and a twilight
				// target rises to 0.5*0.5=0.25.
				float percentTransitioned = (Time.time - mTransitionStart) / mFadeDuration;
				mCurrentTrack.volume = MaxVolume(mCurrentTrack) * (1 - percentTransitioned);
				mTargetTrack.volume = percentTransitioned * MaxVolume(mTargetTrack);		
			}
			
			// If Time.time equals mTransitionEnd exactly, neither branch runs and the fade
			// finishes on the next frame.
			if (Time.time > mTransitionEnd) {
				mIsTransitioning = false;
				mCurrentTrack = mTargetTrack;
				QuietAllButCurrent();
			}
		}
	}
	
	// the twilight and space tracks play quieter than the others
	float MaxVolume(AudioSource track) {
		return (track.name == "TwlightMusicPlayer" || track.name == "SpaceMusicPlayer") ? 0.5f : 0.65f;
	}
	
	public void ForceSugarRushAudio() {
		
		// The sound effect plays even when music is muted.
		PlayAudio("sugarrush");
		
		if(mMusicMuteStatus) {
			return;
		}
		
		mFadeDuration = 0.5f;
		
		mSugarRushTrack.Play ();
		// mIsSugarRush is set only after the crossfade request, because SetCrossfadeTarget refuses
		// requests while the flag is set. Zone changes are then ignored until
		// FadeOutSugarRushAudio clears it.
		SetCrossfadeTarget(mSugarRushTrack);
		mIsSugarRush = true;
	}
	
	public void EndGame() {
		// The play state is updated before the mute check, so it stays correct even with music
		// muted.
		isGamePlaying = false;
		if(mMusicMuteStatus) {
			return;
		}
		mSkyTrack.Stop();
		mTwilightTrack.Stop();
		mSpaceTrack.Stop();
		mUnderWaterTrack.Stop();
		mLevelEndTrack.Play();
		mSugarRushTrack.Stop();
	}
	
	public void StartGame() {
		
		isGamePlaying = true;
		
		if(mMusicMuteStatus) {
			return;
		}
        
        mIsSugarRush = false;
		
		// All four zone tracks run together so they stay in step, and only their volumes choose
		// what is heard.
		mSkyTrack.Play();
		mTwilightTrack.Play();
		mSpaceTrack.Play();
		mUnderWaterTrack.Play();
		
		mTitleTrack.Stop();
		mSugarRushTrack.Stop();
		
		// This does nothing if the current track is already the sky track.
		SetCrossfadeTarget(mSkyTrack);
	}
	
	public void StartTitle() {
		
		isGamePlaying = false;
		
		if(mMusicMuteStatus) {
			return;
		}
		mSkyTrack.Stop();
		mTwilightTrack.Stop();
		mSpaceTrack.Stop();
		mUnderWaterTrack.Stop();
		mLevelEndTrack.Stop();
		mTitleTrack.Play();
		mSugarRushTrack.Stop();
	}
	
	public void FadeOutSugarRushAudio() {
		mFadeDuration = 2.0f;
		// No fade starts here; the next SetZone call crossfades away from the sugar rush track.
		mIsSugarRush = false;
	}
	
	/// <summary>
	/// The sugar rush, title and level-end sources are never touched here.
	/// </summary>
	void QuietAllButCurrent() {
		if (mSkyTrack.gameObject.name != mCurrentTrack.gameObject.name) {
			mSkyTrack.volume = 0.0f;
		}
		if (mSpaceTrack.gameObject.name != mCurrentTrack.gameObject.name) {
			mSpaceTrack.volume = 0.0f;
		}
		if (mTwilightTrack.gameObject.name != mCurrentTrack.gameObject.name) {
			mTwilightTrack.volume = 0.0f;
		}
		if (mUnderWaterTrack.gameObject.name != mCurrentTrack.gameObject.name) {
			mUnderWaterTrack.volume = 0.0f;
		}
	}
	
	void SetCrossfadeTarget(AudioSource target) {
		
		// A request made during a fade is dropped, not queued.
		if (mIsTransitioning || target.gameObject.name == mCurrentTrack.gameObject.name || mIsSugarRush || mEndGameOverride) {
			return;
		}
		
		mTransitionStart = Time.time;
		mTransitionEnd = mTransitionStart + mFadeDuration;
		mTargetTrack = target;
		mIsTransitioning = true;
		
		// The outgoing track keeps its volume, so it is the only one fading out.
		QuietAllButCurrent();
	}
	
	public void SetZone(int zoneIndex) {
		mZone = zoneIndex;
		// Only the values 0 to 3 change the music. Any other value is still stored and returned by
		// GetZone.
		switch(zoneIndex) {
			case 1:
				SetCrossfadeTarget (mSkyTrack);
				break;
			
			case 2:
				SetCrossfadeTarget (mTwilightTrack);
				break;
			
			case 3:
				SetCrossfadeTarget (mSpaceTrack);
				break;
			
			case 0:
				SetCrossfadeTarget (mUnderWaterTrack);
				break;	
		}
	}
	
	public int GetZone() {
		return mZone;
	}
	
	public void PlayUISound() {
		GameObject sfxObject = GameObject.Find("SFXPlayer");
		sfxObject.audio.PlayOneShot(mUIAudio);
	}
	public void PlayPlaySound() {
		GameObject sfxObject = GameObject.Find("SFXPlayer");
		sfxObject.audio.PlayOneShot(mPlayAudio);
	}
	
	public void PlayNarwhalSound() {
		GameObject sfxObject = GameObject.Find("SFXPlayer");
		// The int overload of Random.Range excludes the upper bound, so any index can be chosen.
		// The array needs at least one clip.
		sfxObject.audio.PlayOneShot(mBounceAudioArray[Random.Range(0, mBounceAudioArray.Length)]);
	}
	
	public void PlayAudio(string trackName) {

		AudioClip resource;

		switch (trackName) {
			
		case "coin":
			resource = mCoinAudio;
			break;

		case "play":
			resource = mPlayAudio;
			break;
			
		case "splash":
			resource = mSplashAudio;
			break;
			
		case "woosh":
			resource = mWooshAudio;
			break;
		
		case "purchase":
			resource = mPurchaseAudio;
			break;
			
		case "negative":
			resource = mNegativeAudio;
			break;
			
		case "highscore":
			resource = mHighScoreAudio;
			break;
			
		case "snorkel":
			resource = mSnorkelAudio;
			break;
			
		case "eww":
			resource = mEwwAudio;
			break;
			
		case "sugarrush":
			resource = mSugarRushAudio;
			break;
			
		case "scream":
			resource = mScreamAudio;
			break;
			
		case "electrocute":
			resource = mElectrocuteAudio;
			break;

		case "sledBounce":
			resource = mSledBounce;
			break;
			
		// An unknown name plays the UI click instead of failing.
		default:
			resource = mUIAudio;
			break;
			
		}
		
		GameObject sfxObject = GameObject.Find("SFXPlayer");
		sfxObject.audio.PlayOneShot(resource);
	}
}
