/*
 * Pairs a GameObject with a Bounds value given by the caller.
 */
using UnityEngine;

public class PrefabInfo {

	public GameObject obj;
	public Bounds bounds;

	public PrefabInfo(GameObject go, Bounds b) {
		obj = go; bounds = b;
	}
}
