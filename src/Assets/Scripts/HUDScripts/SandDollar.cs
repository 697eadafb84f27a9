/*
 * Moves this object each frame toward the world point under the UI's Currency Clam element and
 * plays the coin sound once. It destroys itself on arrival or when the camera sinks into the
 * ocean. SetLastClam makes that destruction raise the StoreBadge tutorial event.
 */
using UnityEngine;

public class SandDollar : MonoBehaviour {

    bool mIsLastClam = false;
    bool mHasPlayedAudio = false;

    void Start () {}

    float mLerpCounter = 0f;

    void Update () {
        if (!mHasPlayedAudio)
        {
            GameObject.Find ("CrossFadeManager").GetComponent<AudioManager> ().PlayAudio ("coin");
            mHasPlayedAudio = true;
        }

        Vector3 endPosition = Camera.main.ScreenToWorldPoint (GameObject.Find ("UI").transform.FindChild ("WrapScreen").FindChild ("Currency Clam").transform.position);
        endPosition = new Vector3 (endPosition.x, endPosition.y);

        // first Path
        float tOffset = (1f - Mathf.Cos (mLerpCounter * Mathf.PI * 0.5f));
        // x eases by sin(t·π/2) and y by 1−cos(t·π/2), each lerping from the current position.
        float tOffset2 = (1f * Mathf.Sin (mLerpCounter * Mathf.PI * 0.5f));

        Vector3 trackA = Vector3.Lerp (transform.position, endPosition, tOffset2);
        Vector3 trackB = Vector3.Lerp (transform.position, endPosition, tOffset);

        var trackBA = new Vector3 (trackA.x, trackB.y);

        transform.position = trackBA;

        // The counter reaches about 1 after 50 frames, where both fractions are near 1.
        mLerpCounter += 0.02f;

        if (endPosition == trackBA || GameCamera.followMode == GameCamera.FollowMode.SinkIntoOcean)
        {
            Destroy (gameObject);
            if (mIsLastClam)
            {
                TutorialManager.CallTutorialEvent (TutorialManager.TutorialEvent.StoreBadge);
            }
        }
    }

    public void SetLastClam(){
        mIsLastClam = true;
    }
}
