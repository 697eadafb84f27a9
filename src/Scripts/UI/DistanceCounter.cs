/*
 * Keeps the distance readout invisible until the current distance is positive, then shows it each
 * frame as a rounded number with an m suffix, such as 1,235m for 1234.6 under English formatting.
 */
using UnityEngine;
using UnityEngine.UI;

public class DistanceCounter : MonoBehaviour {

	private Text textObj;

	public CanvasRenderer[] renderers;

	void Start () 
	{
		for (var i = 0; i < renderers.Length; i++) 
		{
			renderers[i].SetAlpha(0.0f);
		}
		
		textObj = this.GetComponent<Text>();

	}
	
	void Update () 
	{
		if (PlayerProfile.currentDistance > 0.0f) {
			for (var j = 0; j < renderers.Length; j++) {
				renderers [j].SetAlpha (1.0f);
			}
			textObj.text = PlayerProfile.currentDistance.ToString("n0") + "m";
		}

	}

}
