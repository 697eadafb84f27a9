/*
 * Each frame, shifts the object against the change in the shared globalScroll, scaled per axis by
 * one minus parallaxSpeeds: a speed of 1 leaves it unmoved, and 0 moves it by the full change.
 */
using UnityEngine;

public class Parallax : MonoBehaviour {
    public static Vector3 globalScroll = Vector3.zero;
    private Vector3 lastScroll = globalScroll;
    public Vector3 parallaxSpeeds = new Vector3(1, 1, 1);

	void Update () {
        Vector3 scrollDiff = globalScroll - lastScroll;
        Vector3 localDiff = transform.position;
        localDiff.x -= scrollDiff.x * (1 - parallaxSpeeds.x);
        localDiff.y -= scrollDiff.y * (1 - parallaxSpeeds.y);
        localDiff.z -= scrollDiff.z * (1 - parallaxSpeeds.z);

        transform.position = localDiff;

        lastScroll = globalScroll;
	}
}
