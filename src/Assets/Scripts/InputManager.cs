/*
 * Static input helpers. Tapped reports a new click, Space press or touch start, except in the top
 * tenth of the screen. EscapeCaptured sets a quarter-second lockout that ValidEscapeClick checks
 * against game time.
 */
using UnityEngine;

public class InputManager : MonoBehaviour
{
	private static float lastEscapeTap = 0;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public static bool Tapped()
	{

		Vector3 tapPosition = Vector3.zero;
		bool gotTap = false;
		
		if (Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Space))
		{
			gotTap = true;
			tapPosition = Input.mousePosition;
		}
		
		// A new touch overrides the mouse position taken above.
		if (Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began)
		{
			gotTap = true;
			tapPosition = Input.touches[0].position;
		}
		
		// With no input the position stays at zero, which passes this check, so gotTap alone
		// decides the result.
		if (Camera.main.ScreenToViewportPoint(tapPosition).y > 0.9f)
		{
			return false;
		}
		
		return gotTap;
	}

	public static bool ValidEscapeClick()
	{
		if (InputManager.lastEscapeTap < Time.time)
		{
			return true;
		}

		return false;
	}

	public static void EscapeCaptured()
	{
		// Called at time 10, ValidEscapeClick returns false until game time passes 10.25.
		InputManager.lastEscapeTap = Time.time + 0.25f;
	}
}
