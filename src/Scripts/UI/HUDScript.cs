/*
 * Static helpers that find the object named HUD(Clone), re-enable its Animator, which DonutCounter
 * disables while pulsing, and play the donut collect or donut use state.
 */
using UnityEngine;

public class HUDScript : MonoBehaviour {

	void Awake () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public static void CollectDonut()
	{
		GameObject.Find("HUD(Clone)").GetComponent<Animator>().enabled = true;
		GameObject.Find("HUD(Clone)").GetComponent<Animator>().Play("UI_donutCollect");
	}

	public static void UseDonut()
	{
		GameObject.Find("HUD(Clone)").GetComponent<Animator>().enabled = true;
		GameObject.Find("HUD(Clone)").GetComponent<Animator>().Play("UI_donutUse");
	}
}
