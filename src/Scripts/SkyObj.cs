using UnityEngine;

public class SkyObj : MonoBehaviour {



	public float increment = 120.0f;
	public static Transform centerTgt = null;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		if (centerTgt != null) {
			// Wraps forward once 40 units behind centerTgt; nothing moves until centerTgt is set.
			if (transform.position.x < centerTgt.position.x - 40.0f) {
				transform.position += new Vector3(increment, 0, 0);
			} 
		}
	}
}
