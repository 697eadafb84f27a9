using UnityEngine;

public class Comet : CustomCollisionHandler {

    // Use this for initialization
    void Start () {}

    // Update is called once per frame
    void Update () {
	
	}

    public override void InvokeCustomCollision(GameObject narwhalReference)
    {
        // Wipes all donuts, then refreshes the display so it matches.
        PlayerProfile.currentDonuts = 0;
        PlayerProfile.UpdateVisuals();
    }
}
