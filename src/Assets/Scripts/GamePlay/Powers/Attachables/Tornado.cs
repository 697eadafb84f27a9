/*
 * On collision, strips the narwhal's equipment and then sets its velocity to a random vector
 * within the editable bounds below; a null reference only logs an error.
 */
using UnityEngine;

public class Tornado : CustomCollisionHandler {

    /// <summary>
    /// The defaults give x in [-2, 0] and y in [1, 3], since float Random.Range includes both ends.
    /// </summary>
    public float mMaxX = 0f;
    public float mMinX = -2f;
    public float mMinY = 1f;
    public float mMaxY = 3f;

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
            narwhalReference.SendMessage("UnequipAll");
            Vector3 randomNum = new Vector3(Random.Range(mMinX, mMaxX), Random.Range(mMinY, mMaxY));
            narwhalReference.SendMessage("OverrideVelocity", randomNum, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            Debug.LogError("Ended up in InvokeCustomCollision without a narwhal Ref.... This is a problem");
        }
    }
}
