using UnityEngine;

public class CustomCollisionHandler : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// The base does nothing; subclasses override it to react to the colliding object passed in.
	/// </summary>
	public virtual void InvokeCustomCollision(GameObject narwhalReference)
	{
	}
}
