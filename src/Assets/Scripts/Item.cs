using UnityEngine;
using System;
using System.Collections.Generic;
using Spine;

// This is a smattering of code capable of managing any item in the game - wearables, gems, powerups, obstacles, etc.
// Each item may use Spine animated visuals and optional subcollider trigger zones.

public class Item : MonoBehaviour {

	// These items set existing bounce options and also make an object reusable
	// They should be set in the inspector, and you can tweak them as necessary.

	public enum BounceType {Normal = 0, High = 1, Long = 2, Small = 3, Wearable = 4, Electrocute = 5, Rocket = 6, Submarine = 7, Motorcycle = 8, EatDonut = 9, Parachute = 10, Broom = 11, Sleigh = 12, Bouncer = 13, Donut = 14, SleighSled = 15}
	public bool bounces;
	public Vector3 bounceAmt;
	public bool overridesVelocity;
	public BounceType bounceType;
	public string[] wearableSlots; // also required for wearable items
	public string bodyPart; // for wearables we want to control where the wearable is applied to the narwhal
	public bool replaceShoes = false;
	public bool replaceTongue = false;

	public bool donut;
	public bool isClam;
	public bool isBuoy;
	public bool isSugarRush;

	public GameObject spawnOnCollision; // for things like the clam that need to spawn when the main one is killed
	public AudioClip collisionSFX;
	public float zoomBoost;
	
	public int poolSize = 1; // the number of this item (or its group) to preload
	public int maxAllowed = 100; // in case you don't want the narwhal to be swimming through this unlikely amount of one item
	public bool mayOverlapObjects = true;
	public bool requiresUnlock = true;  // for items such as bones or buoys, this should be set to false to ignore checks
	public bool hasHitAnim = true; // for items such as bones, this should be false

	public bool isComboParent = false; // if this object requires other objects to trigger combos

	public float minScale = 1;
	public float maxScale = 1;

	public bool registersForCombos = true; // if this object should register for combo counts upon contact or not

	private static bool OFFSCREEN_CULLING = true; // if true, objects that aren't on screen will disable various subobjects to avoid draw calls
	
	private AudioSource sfxPlayer;
	
	private bool collisionProcessed;
	private SkeletonAnimation skelAnim;

	public bool disabled;
	public bool isOnScreen;

	private Transform visual, subcollider, subcollider2, overlapbounds;


	private List<string> wearableExceptions;

	void Awake()
	{
		// wearables that require multi-part activation
		wearableExceptions = new List<string>();
		wearableExceptions.Add("witchFoot1");
		wearableExceptions.Add("witchFoot2");
		wearableExceptions.Add("capeBack");
		wearableExceptions.Add("capeTop");
		wearableExceptions.Add("scarfPart1");
		wearableExceptions.Add("scarfPart2");
		wearableExceptions.Add("scarfPart3");
		wearableExceptions.Add("santaBoot1");
		wearableExceptions.Add("santaBoot2");
		wearableExceptions.Add("topHat");
		wearableExceptions.Add("carrot");
		

		subcollider = transform.FindChild("subcollider");
		subcollider2 = transform.FindChild("subcollider2");
		overlapbounds = transform.FindChild("overlapbounds");
		visual = transform.FindChild("visual");
		if (visual != null)
		{
			skelAnim = visual.GetComponent<SkeletonAnimation>();
		}

		// Preloading never exceeds the cap, e.g. poolSize 120 with maxAllowed 100 preloads 100.
		if (poolSize > maxAllowed)
		{
			Debug.Log("Pool size for objects cannot be larger than the maximum allowed");
			poolSize = maxAllowed;
		}
		
		sfxPlayer = GameObject.Find ("SFXPlayer").audio;
	}

	// Use this for initialization
	void Start ()
	{
		// The flag is flipped first because Disable and Enable return early when already in the
		// requested state. The inspector value picks the starting state.
		if (disabled) {
			disabled = false;
			Disable();
		} else {
			disabled = true;
			Enable();
		}
	}
	
	void Update()
	{
		// Released once more than 70 units behind SkyObj.centerTgt on x. Disabled items and
		// "cloud8" are never released here.
		if ( transform.position.x < SkyObj.centerTgt.position.x - 70f && !disabled && this.name != "cloud8" )
		{
			GOManager.ReleaseObject(gameObject);
		}
		
		// check if object is close to camera, ignores Y offset base on the camera
		bool bIsObjectVisible = Mathf.Abs(transform.position.y - Camera.main.transform.position.y) < Camera.main.orthographicSize + 5f;
		// Culling only runs when visibility changes. The band is orthographicSize + 5 vertically,
		// e.g. 15 units for a size of 10.
		if(!isOnScreen && bIsObjectVisible)
		{
			isOnScreen = true;
			ProcessIsOnScreen();
		}
		else if(isOnScreen && !bIsObjectVisible)
		{
			isOnScreen = false;
			ProcessIsOnScreen();
		}
	}
	
	void ProcessIsOnScreen()
	{
		// After a hit, culling leaves visuals alone, so a hit animation or Disable is not
		// overridden.
		if((OFFSCREEN_CULLING) && !collisionProcessed)
		{
			if( visual != null)
				visual.gameObject.SetActive(isOnScreen);
			
			if(subcollider != null)
				subcollider.gameObject.SetActive(isOnScreen);
			
			if(subcollider2 != null)
				subcollider2.gameObject.SetActive(isOnScreen);

			if (renderer != null)
				renderer.enabled = isOnScreen;
			
		}
	}

	/// <summary>
	/// Subcolliders are turned off here but the item's own colliders stay enabled.
	/// collisionProcessed is left as it is, so a hit item ignores further contacts until Enable.
	/// </summary>
	void Disable()
	{
		if (disabled)
		{
			return;
		}

		disabled = true;

		if (skelAnim != null)
		{
			if(skelAnim.state != null)
			{
				skelAnim.state.ClearTracks();
				// With a default mix of 0, animations set later start without crossfading.
				skelAnim.state.Data.DefaultMix = 0;
				skelAnim.enabled = false;
			}
			
			if (skelAnim.renderer != null)
			{
				skelAnim.renderer.enabled = false;
			}
		}

		if (renderer != null)
		{
			renderer.enabled = false;
		}
		
		if (subcollider != null)
		{
			subcollider.gameObject.SetActive (false);
		}
		if (subcollider2 != null)
		{
			subcollider2.gameObject.SetActive (false);
		}
	}

	void Enable()
	{
		if (!disabled)
		{
			return;
		}

		disabled = false;
		// Lets a pooled item be hit again after reuse.
		collisionProcessed = false;

		if (skelAnim != null)
		{
			skelAnim.enabled = true;
			if (skelAnim.renderer != null)
			{
				skelAnim.renderer.enabled = true;
			}
		}
		
		if (renderer != null)
		{
			renderer.enabled = true;
		}
		
		if (skelAnim != null)
		{
			if (!isClam)
			{
				if(skelAnim.state != null)
				{
					TrackEntry tr = skelAnim.state.SetAnimation (0, "idle", true);
					// Each non-clam copy starts its idle loop at a random point; clams always
					// start at the beginning.
					tr.time = UnityEngine.Random.Range(0, tr.endTime);
				}
			}
			else
			{
				if(skelAnim.state != null)
				{
					skelAnim.state.SetAnimation (0, "idle", true);
				}
			}
			
		}

		// Uniform scale on x and y only; with minScale and maxScale both 1 it is always 1.
		var scale = UnityEngine.Random.Range(minScale, maxScale);
		transform.localScale = new Vector3(scale, scale, 1);
		
		EnableCollider();

		if (subcollider != null)
		{
			subcollider.gameObject.SetActive(true);
		}
		
		if(subcollider2 != null)
		{
			subcollider2.gameObject.SetActive(true);
		}
		// Re-applies culling so an item enabled off screen hides the visuals and subcolliders just
		// switched on.
		ProcessIsOnScreen();
	}

	// these are also reached through the ItemSubcollider's callbacks, which pass things to the primary item class, which
	// is still the most reusable part of this object's scripts
	void OnCollisionEnter2D(Collision2D other)
	{
		ItemCollision(other.gameObject, true, true);
	}
	void OnTriggerEnter2D(Collider2D other)
	{
		ItemCollision(other.gameObject, true, true);
	}

	/// <summary>
	/// Acts only on the first contact after Enable; later contacts return at once.
	/// </summary>
	public void ItemCollision(GameObject other, bool causeBounce, bool causeAnim)
	{
		if (collisionProcessed)
		{
			return;
		}

		collisionProcessed = true;

		UnlockManager um = GameObject.Find("UnlockManager").GetComponent<UnlockManager>();
		
		um.RemoveObjectFromNewUnlockList(name);
		
		// if something besides bounces happens
		if (spawnOnCollision != null)
		{
			// The spawned object appears at the centre of the subcollider's bounds.
			Instantiate (spawnOnCollision, GetSubcollider().bounds.center, Quaternion.identity);
		}
		if (collisionSFX != null)
		{
			if(GameObject.Find("Narwhal").GetComponent<Narwhal>().IsScreaming())
			{
				// Stops everything on the shared player before the collision sound, so the two
				// don't overlap.
				sfxPlayer.Stop ();
			}
			sfxPlayer.PlayOneShot(collisionSFX);
		}
		if (zoomBoost > 0)
		{
			Camera.main.GetComponent<GameCamera>().zoomBoost = zoomBoost;
			Camera.main.GetComponent<GameCamera>().zoomTimer = 2f;
		}
		
		if (bounces)
		{
			if (causeBounce)
			{
				// A velocity override takes precedence over a bounce, and donuts send no bounce
				// impulse. The bounce animation change is still sent either way.
				if (overridesVelocity)
				{
					other.gameObject.SendMessage ("OverrideVelocity", bounceAmt, SendMessageOptions.DontRequireReceiver);
				}
				else if (!donut)
				{
					other.gameObject.SendMessage ("CollideWithBouncer", bounceAmt, SendMessageOptions.DontRequireReceiver);
				}
				other.gameObject.SendMessage ("ChangeBounceAnim", bounceType, SendMessageOptions.DontRequireReceiver);
				if (this.registersForCombos)
				{
					if (GameObject.Find("ComboPanel") != null)
					{
						GameObject.Find ("ComboPanel").SendMessage ("RegisterBounce", name, SendMessageOptions.DontRequireReceiver);
					}
					else
					{
						Debug.LogError("Combo Canvas is Hidden -- Unhide and Restart");
					}
				}
			}
			
			// Items without a hit animation, or hit through a subcollider that suppresses it, are
			// disabled at once; otherwise they stay visible for "hit".
			if (causeAnim && hasHitAnim)
			{
				if(skelAnim.state == null)
				{
					Debug.LogWarning("Animation State NULL : " + name);
				}
				else
				{
					skelAnim.state.SetAnimation (0, "hit", false);
				}
			}
			else
			{
				Disable ();
			}
			
			if (isBuoy)
			{
				PlayerProfile.DestroyBuoy(GetComponent<Buoy>().data);
			}
			
		}
		
		// Applies whether or not the item bounces. A sugar rush is not counted as a collected
		// donut.
		if (donut)
		{
			if (isSugarRush)
			{
				other.gameObject.SendMessage ("CollideWithSugarRush", SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				other.gameObject.SendMessage ("CollideWithDonut", SendMessageOptions.DontRequireReceiver);
				PlayerProfile.CollectDonut();
			}
			Disable ();
		}
		
		if (isClam)
		{
			Debug.Log ("Hit Clam");
			um.AddUserCurrency(1);
		}
		
		if (wearableSlots != null && wearableSlots.Length > 0)
		{
			// force hide tongue and shoes in case that has not been unlocked yet
			if (replaceShoes)
			{
				other.GetComponent<Narwhal>().shoesVisible = false;
			}
			if (replaceTongue)
			{
				other.GetComponent<Narwhal>().tongueVisible = false;
			}
			
			// for each wearable slot, set it as equipped
			for (int i = 0; i < wearableSlots.Length; i++)
			{
				// get the default part for this item, then overrides based on wearable info
				string thePart = bodyPart;
				
				// special cases and exceptions
				if (isWearableException(wearableSlots[i]))
				{
					if (wearableSlots[i] == "witchFoot1")
					{
						thePart = "feet";
					}
					
					if (wearableSlots[i] == "witchFoot2")
					{
						thePart = "feet2";
					}
					
					if (wearableSlots[i] == "capeBack")
					{
						thePart = "prop1";
					}
					
					if (wearableSlots[i] == "capeTop")
					{
						thePart = "prop";
					}
					
					if (wearableSlots[i] == "scarfPart1")
					{
						thePart = "waist";
					}
					
					if (wearableSlots[i] == "scarfPart2")
					{
						thePart = "waist1";
					}
					
					if (wearableSlots[i] == "scarfPart3")
					{
						thePart = "waist2";
					}
					
					if (wearableSlots[i] == "santaBoot1")
					{
						thePart = "feet";
					}
					
					if (wearableSlots[i] == "santaBoot2")
					{
						thePart = "feet2";
					}
					
					if (wearableSlots[i] == "topHat")
					{
						thePart = "prop";
					}
					
					if (wearableSlots[i] == "carrot")
					{
						thePart = "horn";
					}
					
				}
				else
				{
					// Plain slots after the first get an index suffix, e.g. bodyPart "head" with
					// three slots gives "head", "head2", "head3". Exception slots use fixed parts
					// whatever their index.
					if (i > 0)
					{
						thePart += (i + 1).ToString ();
					}
				}
				
				other.gameObject.SendMessage ("EquipWearable", 
				                              new string[]{wearableSlots[i], thePart}, 
				                              SendMessageOptions.DontRequireReceiver);

				GameCamera.isChangingClothes = true;
			}
			
			// since it is just a wearable, disable it on touch
			Disable ();
		}
	}

	/// <summary>
	/// Linear search over the exception list; exact, case-sensitive match.
	/// </summary>
	private bool isWearableException(string name)
	{
		foreach (string s in wearableExceptions)
		{
			if (name == s)
			{
				return true;
			}
		}
		return false;
	}
	
	void EnableCollider()
	{
		Collider2D[] colliders = GetComponents<Collider2D>();			
		
		foreach (Collider2D collider in colliders)
		{
			collider.enabled = true;
		}
	}
	
	void DisableCollider()
	{
		Collider2D[] colliders = GetComponents<Collider2D>();			
		
		foreach (Collider2D collider in colliders)
		{
			collider.enabled = false;
		}
	}

	/// <summary>
	/// Returns null when the item has no child named "subcollider".
	/// </summary>
	public Collider2D GetSubcollider()
	{
		if (subcollider == null)
		{
			return null;
		}
		
		return subcollider.collider2D;
	}

	public Collider2D GetOverlapBounds()
	{
		if (overlapbounds == null)
		{
			return null;
		}
		
		return overlapbounds.collider2D;
	}
	

}
