/*
 * Keeps this object at the main camera's x every frame.
 */
using UnityEngine;

public class BGFollower : MonoBehaviour {

	void Update () {
		Vector3 tempPos = transform.position;
		tempPos.x = Camera.main.transform.position.x;
		transform.position = tempPos;




	}
}
