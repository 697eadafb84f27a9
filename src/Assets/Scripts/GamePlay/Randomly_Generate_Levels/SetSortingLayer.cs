/*
 * Every frame, reapplies the sorting layer name to this Renderer, then lets a nonzero ID override
 * it.
 */
using UnityEngine;

public class SetSortingLayer : MonoBehaviour {

	public int sortingLayerID;
    public string sortingLayerName = "default";
    
    void Update () {
		GetComponent<Renderer>().sortingLayerName = sortingLayerName;
		if (sortingLayerID != 0) {
			GetComponent<Renderer>().sortingLayerID = sortingLayerID;
		}
	}
}
