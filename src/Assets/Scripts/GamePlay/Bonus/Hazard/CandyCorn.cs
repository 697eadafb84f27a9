/*
 * On hitting the narwhal, spawns 85 donuts around it through the LevelGen on the "Level" object,
 * with flags true, false.
 */
using UnityEngine;

public class CandyCorn : CustomCollisionHandler {

    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public override void InvokeCustomCollision(GameObject narwhalReference)
    {
        Debug.Log("Hit CandyCorn");

        LevelGen levelGen = GameObject.Find("Level").GetComponent<LevelGen>();

        for (float i = 0; i < 85; i++)
        {
            // Integer Random.Range excludes its max, so the x offset is -15..44 and the y offset
            // is -25..24.
            Vector3 pos = new Vector3(narwhalReference.transform.position.x + Random.Range(-15, 45), narwhalReference.transform.position.y + Random.Range(-25, 25));
            levelGen.SpawnDonutInFront(pos, true, false);
        }
    }
}
