using UnityEngine;

/// <summary>
/// Only exposes spriteList; Start and Update are empty.
/// </summary>
public class StoreConfirm : MonoBehaviour {
	public Sprite[] spriteList;

	// Use this for initialization
	void Start () 
	{
		 
	}

	// Update is called once per frame
	void Update () 
	{

	}
}
