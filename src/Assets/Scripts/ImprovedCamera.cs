/*
 * Moves this object each physics step toward a goal set by the tracking mode. It can stay in
 * place, head for a fixed world point, or head for an offset from a target transform. SetTracking
 * stores the mode, point, target and speed that FixedUpdate reads. Speed is the most distance
 * covered in one physics step.
 */
using UnityEngine;

public class ImprovedCamera : MonoBehaviour {
	
	public enum TrackingMode {Stationary, WorldPoint, RelativePoint}
	private TrackingMode trackingMode = TrackingMode.Stationary;

	private Vector3 trackingPoint = Vector3.zero;
	private Transform trackingTarget;
	private float trackingSpeed = 1f;
	
	// Use this for initialization
	void Start () {

	
	}
	
	public void SetTracking (TrackingMode mode, Vector3 point, Transform target)
	{
		// Keeps the speed last set, which is 1 until a speed is passed.
		SetTracking(mode, point, target, trackingSpeed);
	}
	public void SetTracking (TrackingMode mode, Vector3 point, Transform target, float speed)
	{
		trackingMode = mode;
		trackingPoint = point;
		trackingTarget = target;
		trackingSpeed = speed;
	}
	
	void FixedUpdate () {

		Vector3 newPos = transform.position;
		
		switch (trackingMode)
		{
		case TrackingMode.Stationary:
			// always remains in place
			break;
		case TrackingMode.WorldPoint:
			// MoveTowards never overshoots: at speed 1 and 3 units away, the camera arrives in
			// three steps and then holds.
			newPos = Vector3.MoveTowards(newPos, trackingPoint, trackingSpeed);
			break;
		case TrackingMode.RelativePoint:
			// With no target, this logs on every step and the camera stays where it is.
			if (trackingTarget == null)
			{
				Debug.Log("ImprovedCamera.cs - Tracking target must be set to use RelativePoint tracking.");
			}
			else
			{
				newPos = Vector3.MoveTowards(newPos, trackingTarget.position + trackingPoint, trackingSpeed);
			}
			break;
		default:
			break;
		}

		transform.position = newPos;
	}
}
