/*
 * On collision, switches the narwhal to zero gravity and raises the Parachute tutorial event; a
 * null reference only logs an error.
 */
using UnityEngine;

public class Parachute : CustomCollisionHandler {

    // Use this for initialization
    void Start () {
    }

    // Update is called once per frame
    void Update () {
	
	}

    public override void InvokeCustomCollision(GameObject narwhalReference)
    {
        if (narwhalReference != null)
        {
            narwhalReference.GetComponent<Narwhal>().SetZeroGravity();
            // The tutorial event is raised only after the gravity change has run.
            TutorialManager.CallTutorialEvent(TutorialManager.TutorialEvent.Parachute);
        }
        else
        {
            Debug.LogError("Ended up in InvokeCustomCollision without a narwhal Ref.... This is a problem");
        }
    }
}
