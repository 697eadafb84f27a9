using UnityEngine;

public class LargeSkyObj : MonoBehaviour {

	public float increment = 120.0f;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		// Jumps forward by increment once the object is 50 units behind the target.
		if (SkyObj.centerTgt != null) {
			if (transform.position.x < SkyObj.centerTgt.position.x - 50.0f) {
				transform.position += new Vector3(increment, 0, 0);
			} 
		}
	}
}
