/*
 * On collision, drops the narwhal 10 units straight down, keeping x and z; a null reference only
 * logs an error.
 */
using UnityEngine;

public class WormHole : CustomCollisionHandler {

    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public override void InvokeCustomCollision(GameObject narwhalReference)
    {
        Debug.Log("Hit Wormhole");

        if (narwhalReference != null)
        {
            Vector3 current = narwhalReference.transform.position;
            // For example, a narwhal at (5, 20, 0) ends at (5, 10, 0) by setting the transform
            // directly.
            narwhalReference.transform.position = new Vector3(current.x, current.y - 10f, current.z);
        }
        else
        {
            Debug.LogError("Ended up in InvokeCustomCollision without a narwhal Ref.... This is a problem");
        }
    }
}
