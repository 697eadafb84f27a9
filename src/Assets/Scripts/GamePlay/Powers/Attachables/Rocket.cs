using UnityEngine;

public class Rocket : CustomCollisionHandler {

    // Use this for initialization
    void Start () {


    }
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// A present narwhal gets no effect here; a null reference only logs an error.
    /// </summary>
    public override void InvokeCustomCollision(GameObject narwhalReference)
    {
        if (narwhalReference != null)
        {
        }
        else
        {
            Debug.LogError("Ended up in InvokeCustomCollision without a narwhal Ref.... This is a problem");
        }
    }
}
