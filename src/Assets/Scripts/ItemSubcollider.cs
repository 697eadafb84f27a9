using UnityEngine;

public class ItemSubcollider : MonoBehaviour {

	// the collider attached to this script will, in turn, inform its parent item
	// that a collision has occurred, allowing us to set different zone sizes for processing collisions
	public bool causeBounce = true; // this is for objects like facebook likes, where the collision is processed
	// for donuts, yes - for Facebook Likes, no
	public bool causeAnim = true; // a subcollider may not cause an animation, like an Anglerfish

	void OnCollisionEnter2D(Collision2D other)
	{
		// ItemCollision runs first here, so the custom handler is skipped when that collision
		// disabled the item, e.g. donuts and wearables.
		transform.parent.GetComponent<Item>().ItemCollision(other.gameObject, causeBounce, causeAnim);
		
		// if there is a custom collider handler then call that
		if ((transform.parent.GetComponent<CustomCollisionHandler>() != null) && !transform.parent.GetComponent<Item>().disabled)
		{
			transform.parent.GetComponent<CustomCollisionHandler>().InvokeCustomCollision(other.gameObject);
		}
	}
	
	void OnTriggerEnter2D(Collider2D other)
	{
		// if there is a custom collider handler then call that
		if ((transform.parent.GetComponent<CustomCollisionHandler>() != null) && !transform.parent.GetComponent<Item>().disabled)
		{
			transform.parent.GetComponent<CustomCollisionHandler>().InvokeCustomCollision(other.gameObject);
		}
		
		transform.parent.GetComponent<Item>().ItemCollision(other.gameObject, causeBounce, causeAnim);
		
	}
	
	void EnableCollider()
	{
	}
	
	void DisableCollider()
	{
	}

}
