/*
 * On collision, plays the "snorkel" sound, records a "combo_ST" bounce on the ComboPanel object
 * and raises the SnorkelPrep tutorial event, without using the narwhal reference.
 */
using UnityEngine;

public class Snorkel : CustomCollisionHandler {

    // Use this for initialization
    void Start () {
	}

    // Update is called once per frame
    void Update () {
	
	}

    public override void InvokeCustomCollision(GameObject narwhalReference)
    {
        Debug.Log("Hit Snorkel");

        GameObject.Find("CrossFadeManager").GetComponent<AudioManager>().PlayAudio("snorkel");
        GameObject.Find("ComboPanel").GetComponent<ComboPanel>().RegisterBounce("combo_ST");
        TutorialManager.CallTutorialEvent(TutorialManager.TutorialEvent.SnorkelPrep);
    }
}
