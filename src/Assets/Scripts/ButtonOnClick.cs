/*
 * Relays button clicks: each OnClick plays the UI sound, then sends a named message with a string
 * parameter to a scene object found by name.
 */
using UnityEngine;

public class ButtonOnClick : MonoBehaviour {
	
	public string target = System.String.Empty;
	public string message = System.String.Empty;
	public string param = System.String.Empty;

	public string target2 = System.String.Empty;
	public string message2 = System.String.Empty;
	public string param2 = System.String.Empty;

	public void OnClick()
	{
		
		GameObject.Find("CrossFadeManager").GetComponent<AudioManager>().PlayUISound();
		
		GameObject go = GameObject.Find(target);
		if (go != null)  {
			// DontRequireReceiver means a target without a matching method ignores the message.
			go.SendMessage(message, param, SendMessageOptions.DontRequireReceiver);
		}
		else{
			Debug.Log("Trying to Find On CLick for Null Target " + target);
		}
	}

	public void OnClick2()
	{
		GameObject.Find(target2).SendMessage(message2, param2, SendMessageOptions.DontRequireReceiver);
	}
}
