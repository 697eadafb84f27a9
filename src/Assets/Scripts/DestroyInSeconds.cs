/*
 * Schedules its object's destruction lifetime seconds after it wakes.
 */
using UnityEngine;

public class DestroyInSeconds : MonoBehaviour {

	public float lifetime = 1;


	void Awake () {
		Destroy (gameObject, lifetime);
	}

}
