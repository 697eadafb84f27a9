/*
 * Runs one-time tutorial popups. Static handlers, reached through CallTutorialEvent or from
 * Update's altitude check, look up the "TutorialManager" scene object by name. Each checks a list
 * of completed tutorial names, usually freezes time with Time.timeScale = 0, shows a panel,
 * records and saves the name, and installs an instance delegate. Update calls that delegate each
 * frame. It waits for sTutorialDismissed (set by DismissTutorial) or a tap, then hides the panel,
 * restores time, plays a UI sound and clears itself. Names are saved when a popup is shown, not
 * when it is dismissed.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialManager : MonoBehaviour {

    /// <summary>
    /// Inputs to CallTutorialEvent. Only seven values have handlers there; the rest log an error.
    /// </summary>
    public enum TutorialEvent {
        None, LaunchIntro, DonutCollected, FinishDonutCollect, SugarRush, StoreBadge, AltitudeLost, StayAlive, SnorkelTime, SnorkelPrep, OutOfDonuts, Parachute
    }

    /// <summary>
    /// Holds bit values, but Update compares them one at a time with a switch, never as combined
    /// flags.
    /// </summary>
    public enum TutorialStep {
        None = 0,
        DonutCollected = 1 << 0,
        FinishDonutCollected = 1 << 1,
        AltitudeLost = 1 << 2,
        Complete = 1 << 3

    }

    /// <summary>
    /// Static and not saved. It starts at None on each run, and NukeTutorialData resets it.
    /// </summary>
    private static TutorialStep sCurrentTutorialStep;

    public delegate void EventUpdateDelegate();
    /// <summary>
    /// The per-frame callback for the popup now on screen, or null when there is none. Each handler
    /// overwrites it, so only one popup is driven at a time.
    /// </summary>
    public EventUpdateDelegate mCurrentEventDelegate;

    public float mEventTimer;
    public bool mResume;

    public GameObject mTutorialOneReference;
    public GameObject mTutorialTwoReference;
    public GameObject mTutorialThreeReference;
    public GameObject mTutorialFourRefernce;
    public GameObject mTutorialFinger;
    public GameObject mSnorkelTutorialReference;
    public GameObject mSugarRushTutorialReference;
	public GameObject mTapToFlapReference;
    public GameObject mOutOfDonutsReference;
    public GameObject mParachuteReference;

    /// <summary>
    /// Completed tutorial names, stored under "TutorialFlags". The list is null until
    /// LoadTutorialFlags or NukeTutorialData runs, so the static checks need one of those first.
    /// </summary>
    private static List<string> sCompletedTutorials;

    /// <summary>
    /// The altitude from the previous frame in the DonutCollected step. A drop from this value
    /// triggers the altitude tutorial.
    /// </summary>
    private float mCurrentAltitude;


    public float mDonutSlomoDurationTimer = 0.2f;
    public float mDonutSlomoSeverityFactor = 0.2f;
    public float mAltitudeEventTimer = 3f;

    /// <summary>
    /// A shared dismissal flag. Most delegates clear it when they act on it, and CallTutorialEvent
    /// clears it first so an old dismissal cannot close a new popup at once.
    /// </summary>
    public static bool sTutorialDismissed;

    /// <summary>
    /// Empties the step and the list and saves the empty list, overwriting any stored progress.
    /// </summary>
    public static void NukeTutorialData() {
        sCurrentTutorialStep = TutorialStep.None;
        sCompletedTutorials = new List<string>();
		
        SaveTutorialFlags();
    }

    /// <summary>
    /// Any progress short of the store badge tutorial counts as incomplete and is wiped. For
    /// example, saved flags {"LaunchEvent","DonutEvent"} are erased, and the whole sequence runs
    /// again.
    /// </summary>
    void Start() {
        LoadTutorialFlags();

        if (!TutorialComplete()) {
            NukeTutorialData();
        }

        mCurrentEventDelegate = null;
        sTutorialDismissed = false;
    }

    /// <summary>
    /// Cached lazily by Update. The donut, stay-alive and altitude delegates rely on it being set
    /// before they run.
    /// </summary>
    static Narwhal sNarwhal = null;

    public static bool StoreTutorialSafe() {
        return sCompletedTutorials.Contains("StoreBadgeEvent");
    }

    public static bool TutorialComplete() {
        return sCompletedTutorials.Contains("StoreBadgeEvent");
    }

    /// <summary>
    /// Unity still calls Update while timeScale is 0, which is what lets the delegates unfreeze the
    /// game. The first frame with no cached Narwhal only caches it and skips the step checks.
    /// </summary>
    void Update() {
        if (mCurrentEventDelegate != null) {
            mCurrentEventDelegate();
        }

        if (sCurrentTutorialStep == TutorialStep.Complete) {
            return;
        }

        if (sNarwhal == null) {
            sNarwhal = Camera.main.GetComponent<GameCamera>().narwhal;
            return;
        }

        switch (sCurrentTutorialStep) {
            case TutorialStep.None:
                // At altitude 30 or more, fires the donut tutorial and marks the step Complete at
                // once, so later frames return early.
                if (sNarwhal.GetAltitude >= 30) {
                    DonutEventHandler();
                    sCurrentTutorialStep = TutorialStep.Complete;
                }
                break;
            case TutorialStep.DonutCollected:
                if (mCurrentAltitude > sNarwhal.GetAltitude) {
                    AltitudeLostEventHandler();
                    sCurrentTutorialStep = TutorialStep.AltitudeLost;
                }
                mCurrentAltitude = sNarwhal.GetAltitude;
                break;
            case TutorialStep.AltitudeLost:
                if (sNarwhal.GetAltitude < 54) {
                }
                break;
        }
    }

    public static void LoadTutorialFlags() {
        sCompletedTutorials = new List<string>();
        sCompletedTutorials.AddRange(PlayerPrefsX.GetStringArray("TutorialFlags"));
    }

    static void SaveTutorialFlags() {
        PlayerPrefsX.SetStringArray("TutorialFlags", sCompletedTutorials.ToArray());
    }

    /// <summary>
    /// Clears the dismissal flag before dispatching, so each popup needs a fresh dismissal.
    /// </summary>
    public static void CallTutorialEvent(TutorialEvent passedEvent) {
        sTutorialDismissed = false;
        switch (passedEvent) {
            case TutorialEvent.LaunchIntro:
                LaunchEventHandler();
                break;
            case TutorialEvent.SugarRush:
                SugarRushEventHandler();
                break;
            case TutorialEvent.StoreBadge:
                StoreBadgeEventHandler();
                break;
            case TutorialEvent.SnorkelPrep:
                SnorkelPrepEventHandler();
                break;
            case TutorialEvent.SnorkelTime:
                SnorkelEventHandler();
                break;
            case TutorialEvent.OutOfDonuts:
                OutOfDonutsEventHandler();
                break;
            case TutorialEvent.Parachute:
                ParachuteEventHandler();
                break;
            default:
                Debug.LogError("Event Fired with No Event Handler: " + passedEvent.ToString());
                break;
        }
    }

    public void DismissTutorial() {
        sTutorialDismissed = true;
    }


    /// <summary>
    /// Runs once. Time stays frozen until OutOfDonutsDelegate sees a dismissal.
    /// </summary>
    static void OutOfDonutsEventHandler() {
        if (sCompletedTutorials.Contains("OutOfDonuts")) {
            return;
        }
        Time.timeScale = 0;

        TutorialManager tutMgr = GameObject.Find("TutorialManager").GetComponent<TutorialManager>();
        tutMgr.mCurrentEventDelegate = tutMgr.OutOfDonutsDelegate;
        tutMgr.mTutorialFinger.SetActive(true);
        tutMgr.mOutOfDonutsReference.SetActive(true);
        sCompletedTutorials.Add("OutOfDonuts");
        SaveTutorialFlags();
    }

    void OutOfDonutsDelegate() {
        if (sTutorialDismissed) {
            sTutorialDismissed = false;
            Time.timeScale = 1;
            mTutorialFinger.SetActive(false);
            mOutOfDonutsReference.SetActive(false);
            mCurrentEventDelegate = null;
            
            GameObject.Find("CrossFadeManager").GetComponent<AudioManager>().PlayUISound();
        }
    }

    /// <summary>
    /// Only records the flag, without freezing time or saving. Its purpose is to be a prerequisite
    /// for SnorkelEventHandler, and it reaches storage with the next save made by another handler.
    /// </summary>
    static void SnorkelPrepEventHandler() {
        if (sCompletedTutorials.Contains("SnorkelPrep"))
            return;

        sCompletedTutorials.Add("SnorkelPrep");
    }

    /// <summary>
    /// Runs once. Dismissing it also gives the Narwhal zero gravity in ParachuteEventDelegate.
    /// </summary>
    static void ParachuteEventHandler() {
        if (sCompletedTutorials.Contains("ParachuteTutorial")) {
            Debug.Log("Completed Parachute Tutorial");
            return;
        }

        TutorialManager tutMgr = GameObject.Find("TutorialManager").GetComponent<TutorialManager>();
        Time.timeScale = 0;
        tutMgr.mParachuteReference.SetActive(true);
        tutMgr.mCurrentEventDelegate = tutMgr.ParachuteEventDelegate;
        sCompletedTutorials.Add("ParachuteTutorial");
        SaveTutorialFlags();
    }

    /// <summary>
    /// Needs the altitude tutorial already recorded, then shows the fourth panel once.
    /// </summary>
    static void StayAliveEventHandler() {
        if (!sCompletedTutorials.Contains("AltitudeEvent"))
            return;

        if (sCompletedTutorials.Contains("StayAliveEvent"))
            return;

        Time.timeScale = 0;

        TutorialManager tutMgr = GameObject.Find("TutorialManager").GetComponent<TutorialManager>();
        tutMgr.mCurrentEventDelegate = tutMgr.StayAliveDelegate;

        tutMgr.mTutorialFourRefernce.SetActive(true);

        sCompletedTutorials.Add("StayAliveEvent");

        SaveTutorialFlags();
    }

    void StayAliveDelegate() {
        if (sTutorialDismissed) {
            Time.timeScale = 1;

            mTutorialFourRefernce.SetActive(false);

            // Time.time does not advance while timeScale is 0, so this lock is measured from the
            // moment of dismissal.
            sNarwhal.mJumpingLocked = Time.time + 0.125f;

            mCurrentEventDelegate = null;

            GameObject.Find("CrossFadeManager").GetComponent<AudioManager>().PlayUISound();
        }
    }

    /// <summary>
    /// Runs once, shows the third panel with the finger, and freezes time until dismissed.
    /// </summary>
    static void AltitudeLostEventHandler() {
        if (sCompletedTutorials.Contains("AltitudeEvent"))
            return;

        Time.timeScale = 0;

        TutorialManager tutMgr = GameObject.Find("TutorialManager").GetComponent<TutorialManager>();
        tutMgr.mCurrentEventDelegate = tutMgr.AltitudeEventDelegate;
        tutMgr.mTutorialFinger.SetActive(true);

        tutMgr.mTutorialThreeReference.SetActive(true);

        sCompletedTutorials.Add("AltitudeEvent");

        SaveTutorialFlags();
    }

    void AltitudeEventDelegate() {
        if (sTutorialDismissed) {
            sTutorialDismissed = false;

            Time.timeScale = 1;
            mTutorialThreeReference.SetActive(false);
            mTutorialFinger.SetActive(false);

            mCurrentEventDelegate = null;

            GameObject.Find("CrossFadeManager").GetComponent<AudioManager>().PlayUISound();
        }
    }

    /// <summary>
    /// Has no early return, so it runs on every launch. It pauses through the Narwhal's "Pause"
    /// message and GameCamera.pause rather than timeScale. The first launch shows the full intro
    /// and records "LaunchEvent"; later launches show only the tap-to-flap panel.
    /// </summary>
    static void LaunchEventHandler() {
        GameObject.Find("Narwhal").SendMessage("Pause");

        GameCamera.pause = true; 

        TutorialManager tutMgr = GameObject.Find("TutorialManager").GetComponent<TutorialManager>();
        tutMgr.mCurrentEventDelegate = tutMgr.LaunchEventDelegate;
		if (sCompletedTutorials.Contains("LaunchEvent")) {
			tutMgr.mTapToFlapReference.SetActive(true);
		}
		else {
			tutMgr.mTutorialOneReference.SetActive(true);
			sCompletedTutorials.Add("LaunchEvent");
			SaveTutorialFlags();
		}
    }

    void LaunchEventDelegate() {
        // Closed by a tap, not by sTutorialDismissed, and ignored while a pause menu clone exists.
        // Both panels are hidden whichever one was shown.
        if (InputManager.Tapped() && GameObject.Find("PauseMenu(Clone)") == null) {
            sTutorialDismissed = false;
            GameObject narwhal = GameObject.Find("Narwhal");
            if (narwhal) {
                narwhal.SendMessage("Unpause");
            } else {
                Debug.LogError("Narhwal Reference is null");
            }
            GameCamera.pause = false;
            mTutorialOneReference.SetActive(false);
			mTapToFlapReference.SetActive(false);
            mCurrentEventDelegate = null;

            GameObject.Find("CrossFadeManager").GetComponent<AudioManager>().PlayUISound();
        }
    }

    public void Resume() {
        mResume = true;
    }

    /// <summary>
    /// Locks jumping with int.MaxValue until DonutUpdateDelegate lifts it. It also stops the HUD
    /// animator and hides the donut icon motion.
    /// </summary>
    static void DonutEventHandler() {
        if (sCompletedTutorials.Contains("DonutEvent"))
            return;

        GameObject.Find("HUD(Clone)").transform.FindChild("DonutBG").Find("DonutIcon_motion").gameObject.SetActive(false);
        sNarwhal.mJumpingLocked = int.MaxValue;
        GameObject.Find("HUD(Clone)").GetComponent<Animator>().enabled = false;

        TutorialManager tutMgr = GameObject.Find("TutorialManager").GetComponent<TutorialManager>();
        tutMgr.mTutorialTwoReference.SetActive(true);
        Time.timeScale = 0;

        tutMgr.mCurrentEventDelegate = tutMgr.DonutUpdateDelegate;
        sCompletedTutorials.Add("DonutEvent");

        SaveTutorialFlags();
    }

    /// <summary>
    /// The first of two dismissals. It swaps panel two for panel three plus the HUD tutorial scrim,
    /// background and button, then hands off to FinishDonutCollectUpdateDelegate. Time stays frozen
    /// until that second dismissal.
    /// </summary>
    void DonutUpdateDelegate() {
        if (sTutorialDismissed) {
            sTutorialDismissed = false;
            mTutorialTwoReference.SetActive(false);
            sNarwhal.mJumpingLocked = 0.0f;
            mTutorialThreeReference.SetActive(true);
            mTutorialFinger.SetActive(true);
            Transform hudRoot = GameObject.Find("HUD(Clone)").transform;
            hudRoot.FindChild("TutorialScrim").gameObject.SetActive(true);
            hudRoot.FindChild("TutorialBackground").gameObject.SetActive(true);
            hudRoot.FindChild("TutorialButton").gameObject.SetActive(true);
            mCurrentEventDelegate = FinishDonutCollectUpdateDelegate;
            // Replaces the 0 set above. Because time is still frozen, the 0.125 s lock starts
            // counting only once the next step restores timeScale.
            sNarwhal.mJumpingLocked = Time.time + 0.125f;

            GameObject.Find("CrossFadeManager").GetComponent<AudioManager>().PlayUISound();
        }
    }

    /// <summary>
    /// Swaps "Text Two A" for "Text Two B" in panel two, resets fixedDeltaTime to 0.02, and waits
    /// in the same finish delegate.
    /// </summary>
    static void FinishDonutCollectEventHandler() {
        if (sCompletedTutorials.Contains("FinishDonutCollect"))
            return;

        TutorialManager tutMgr = GameObject.Find("TutorialManager").GetComponent<TutorialManager>();
        Time.timeScale = 0;
        Time.fixedDeltaTime = 0.02F;

        tutMgr.mTutorialTwoReference.transform.FindChild("Text Two A").gameObject.SetActive(false);
        tutMgr.mTutorialTwoReference.transform.FindChild("Text Two B").gameObject.SetActive(true);
        tutMgr.mCurrentEventDelegate = tutMgr.FinishDonutCollectUpdateDelegate;
        tutMgr.mTutorialFinger.SetActive(false);
        sCompletedTutorials.Add("FinishDonutCollect");
        Debug.Log("Fired FinishDonutCollect Event");
        SaveTutorialFlags();
    }

    /// <summary>
    /// Ends the donut sequence: unfreezes time and hides panel three, the finger and the HUD
    /// tutorial objects.
    /// </summary>
    void FinishDonutCollectUpdateDelegate() {
        if (sTutorialDismissed) {
            sTutorialDismissed = false;
            Time.timeScale = 1;
            mTutorialThreeReference.SetActive(false);
            GameObject.Find("HUD(Clone)").transform.FindChild("TutorialScrim").gameObject.SetActive(false);
            GameObject.Find("HUD(Clone)").transform.FindChild("TutorialBackground").gameObject.SetActive(false);
            GameObject.Find("HUD(Clone)").transform.FindChild("TutorialButton").gameObject.SetActive(false);
            mTutorialFinger.SetActive(false);
            mCurrentEventDelegate = null;

            GameObject.Find("CrossFadeManager").GetComponent<AudioManager>().PlayUISound();
        }
    }

    /// <summary>
    /// Runs once, freezing time until SugarRushUpdateDelegate sees a dismissal.
    /// </summary>
    static void SugarRushEventHandler() {
        if (sCompletedTutorials.Contains("SugarRush"))
            return;

        TutorialManager tutMgr = GameObject.Find("TutorialManager").GetComponent<TutorialManager>();

        Time.timeScale = 0;
        tutMgr.mSugarRushTutorialReference.SetActive(true);
        tutMgr.mCurrentEventDelegate = tutMgr.SugarRushUpdateDelegate;
        sCompletedTutorials.Add("SugarRush");

        Debug.Log("Fired Altitude Event");
        SaveTutorialFlags();
    }

    /// <summary>
    /// Only hides objects. Time scale and the current delegate stay as they are, so an active
    /// delegate still waits for its dismissal.
    /// </summary>
    public static void ClearTutorial() {
        TutorialManager tutMgr = GameObject.Find("TutorialManager").GetComponent<TutorialManager>();
        tutMgr.mSugarRushTutorialReference.gameObject.SetActive(false);
        tutMgr.mOutOfDonutsReference.gameObject.SetActive(false);
        tutMgr.mTutorialFinger.SetActive(false);
    }

    /// <summary>
    /// Runs once, and only after "SnorkelPrep" is in the list, even if that flag has not yet been
    /// saved.
    /// </summary>
    static void SnorkelEventHandler() {
        if (sCompletedTutorials.Contains("Snorkel")) {
            return;
        }
        if (!sCompletedTutorials.Contains("SnorkelPrep")) {
            return;
        }

        TutorialManager tutMgr = GameObject.Find("TutorialManager").GetComponent<TutorialManager>();
        Time.timeScale = 0;
        tutMgr.mCurrentEventDelegate = tutMgr.SnorkelEventDelegate;
        tutMgr.mSnorkelTutorialReference.SetActive(true);
        sCompletedTutorials.Add("Snorkel");
        SaveTutorialFlags();
    }

    public void SnorkelEventDelegate() {
        if (sTutorialDismissed) {
            sTutorialDismissed = false;
            Time.timeScale = 1;
            mSnorkelTutorialReference.SetActive(false);
            mCurrentEventDelegate = null;

            GameObject.Find("CrossFadeManager").GetComponent<AudioManager>().PlayUISound();
        }
    }

    public void ParachuteEventDelegate() {
        if (sTutorialDismissed) {
            sTutorialDismissed = false;
            Time.timeScale = 1;
            mParachuteReference.SetActive(false);
            mCurrentEventDelegate = null;

            GameObject.Find("CrossFadeManager").GetComponent<AudioManager>().PlayUISound();
            GameObject.Find("Narwhal").GetComponent<Narwhal>().SetZeroGravity();
        }
    }


    /// <summary>
    /// Wipes progress, then calls the Framework's PlayButton.
    /// </summary>
    public void ResetTutorialData() {
        NukeTutorialData();
        GameObject.Find("UI").GetComponent<Framework>().PlayButton();
    }

    void SugarRushUpdateDelegate() {
        if (sTutorialDismissed) {
            sTutorialDismissed = false;
            Time.timeScale = 1;
            mSugarRushTutorialReference.SetActive(false);
            mCurrentEventDelegate = null;

            GameObject.Find("CrossFadeManager").GetComponent<AudioManager>().PlayUISound();
        }
    }



    /// <summary>
    /// Gives the same answer as TutorialComplete and StoreTutorialSafe.
    /// </summary>
    public static bool IsStoreTutorialComplete() {
        if (sCompletedTutorials.Contains("StoreBadgeEvent"))
            return true;
        else
            return false;
    }

    /// <summary>
    /// Recording "StoreBadgeEvent" is what makes TutorialComplete true, so after this the next
    /// Start keeps the saved flags.
    /// </summary>
    static void StoreBadgeEventHandler() {
        if (sCompletedTutorials.Contains("StoreBadgeEvent")) {
            return;
        }

        TutorialManager tutMgr = GameObject.Find("TutorialManager").GetComponent<TutorialManager>();

        Time.timeScale = 0;

        GameObject.Find("UI").transform.FindChild("Tutorial Text").gameObject.SetActive(true);
        GameObject.Find("UI").transform.FindChild("WrapScreen").transform.FindChild("Tutorial Scrim").gameObject.SetActive(true);
        GameObject.Find("UI").transform.FindChild("WrapScreen").transform.FindChild("Tutorial Hand").gameObject.SetActive(true);

        GameObject.Find("StoreBadgePulseRoot").transform.FindChild("Wrap Store Badge").gameObject.SetActive(true);
        GameObject.Find("UI").transform.FindChild("WrapScreen").transform.FindChild("Wrap Store").gameObject.SetActive(true);

        tutMgr.mCurrentEventDelegate = tutMgr.StoreBadgeDelegate;

        sCompletedTutorials.Add("StoreBadgeEvent");

        Debug.Log("Fired StoreBadge Event");
        SaveTutorialFlags();
    }

    /// <summary>
    /// Closed by a tap. The store badge and wrap store objects activated by the handler are not
    /// hidden here.
    /// </summary>
    void StoreBadgeDelegate() {
        if (InputManager.Tapped()) {
            sTutorialDismissed = false;
            Time.timeScale = 1;

            GameObject.Find("UI").transform.FindChild("Tutorial Text").gameObject.SetActive(false);
            GameObject.Find("UI").transform.FindChild("WrapScreen").transform.FindChild("Tutorial Scrim").gameObject.SetActive(false);
            GameObject.Find("UI").transform.FindChild("WrapScreen").transform.FindChild("Tutorial Hand").gameObject.SetActive(false);

            GameObject.Find("Narwhal").SendMessage("ResetWrapScreenAnimations");

            GameObject.Find("UI").GetComponent<Framework>().StickersButton(true);
            GameObject.Find("UI").GetComponent<Framework>().HidePulse();

            GameObject.Find("CrossFadeManager").GetComponent<AudioManager>().PlayUISound();
            mCurrentEventDelegate = null;
        }
    }
}
