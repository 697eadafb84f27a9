using UnityEngine;

public class ThunderCloud : CustomCollisionHandler {

    // Use this for initialization
    void Start () {
    }

    // Update is called once per frame
    void Update () {
	    
	}

    public override void InvokeCustomCollision(GameObject narwhalReference)
    {
        // Removes one donut and never goes below zero; a negative count also resets to 0.
        PlayerProfile.currentDonuts = (PlayerProfile.currentDonuts > 1 ? PlayerProfile.currentDonuts - 1 : 0);
    }
}
