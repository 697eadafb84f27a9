/*
 * Loads level prefabs from the LevelObjects resource folder, caches each asset with collider
 * bounds measured from a throwaway instance, and hands out game objects either as fresh instances
 * or from per-name pools of reusable ZoneItem slots. GetObj instantiates a new copy and counts it,
 * GetReusableObj checks out a free pooled slot or grows the pool, and ReleaseObject sends a
 * finished object back to its pool or destroys it. Both the cache and the pools are keyed by
 * object name, so objects must keep the exact name they are given here. The sleigh is limited to
 * one at a time through a shared flag, and creation and removal counters feed a log report.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Record of one object: either a pool slot wrapping a live instance with its checked-out flag, or
/// a planned spawn carrying position, overlap bounds, zone, sort order and layer before any
/// instance exists.
/// </summary>
public class ZoneItem {
	public GameObject item;
	/// <summary>
	/// True while the pooled instance is checked out; GetReusableObj only hands out slots where
	/// this is false.
	/// </summary>
	public bool isUsed;

	public Vector3 position;
	public string type;
	/// <summary>
	/// Only the size comes from the prefab; the planning constructor and SetPosition keep the
	/// center equal to position.
	/// </summary>
	public Bounds bounds;
	public int zoneNumber;
	public int sortOrder;
	/// <summary>
	/// Set from the constructor's index argument, which LevelGen fills with its target zone,
	/// separate from zoneNumber.
	/// </summary>
	public int zoneIndex;
	public int layer;
	public Item ItemScript;
	public bool IsCombo;
	public ZoneItem() {
		item = null;
		isUsed = false; // not checked out

	}
	public ZoneItem(GameObject obj, bool inUse) {
		item = obj;
		isUsed = inUse;
		position = obj.transform.localPosition;
		type = obj.name;
	}
	/// <summary>
	/// Builds a planned spawn; GOManager.GetPrefab loads the prefab on first use, and LevelGen
	/// checks the prefab exists before calling this.
	/// </summary>
	public ZoneItem(Vector3 pos, string t, Bounds b, int zone, int index, int sort, int layerNum) {
		isUsed = false; // not checked out
		position = pos;
		bounds = b;
		type = t;
		zoneNumber = zone;
		sortOrder = sort;
		zoneIndex = index;
		layer = layerNum;
		// The prefab's measured center is replaced, so overlap tests compare planned placements
		// rather than the spot where the prefab was measured.
		bounds.center = pos;

		ItemScript = GOManager.GetPrefab (t).GetComponent<Item> ();
	}

	/// <summary>
	/// Use this rather than assigning position so the overlap bounds move along with it.
	/// </summary>
	public void SetPosition(Vector3 pos) {
		position = pos;
		bounds.center = pos;
	}
}

public class GOManager {
	/// <summary>
	/// Parent for the temporary measuring instances made by LoadPrefab; created on first use.
	/// </summary>
	static Transform prefabContainer;

	/// <summary>
	/// Pools keyed by object name; each list holds slots that are either free or checked out.
	/// </summary>
	static Dictionary<string, List<ZoneItem>> mReusableItems = new Dictionary<string, List<ZoneItem>>();
	/// <summary>
	/// Prefab cache keyed by name, filled by LoadPrefab and emptied by ResetManager.
	/// </summary>
	private static Dictionary<string, PrefabInfo> mPrefabs = new Dictionary<string, PrefabInfo>();

	private static int itemsCreated = 0;
	private static int itemsRemoved = 0;
	/// <summary>
	/// Only GetObj, pool growth and DestroyObject move the counters, so returning an object to a
	/// pool does not lower this count.
	/// </summary>
	static int itemsActive { get { return itemsCreated - itemsRemoved; } }

	public static bool sleighOnScreen = false;
	/// <summary>
	/// Creates six buoy instances parked at x = -100 under a Buoys parent as free pool slots. On a
	/// repeat call the old Buoys object is destroyed and the list emptied first, so the pool holds
	/// no slots for destroyed buoys.
	/// </summary>
	public static void InitializeBuoys() {
		if (!mReusableItems.ContainsKey("Buoy")) {
			mReusableItems.Add("Buoy", new List<ZoneItem>());
		} else {
			GameObject g = GameObject.Find("Buoys");
			if (g != null) {
				GameObject.Destroy(g);
			}
			mReusableItems["Buoy"].Clear();
		}
		// If the prefab can't be loaded, the pool stays empty and GetReusableObj will try to fill
		// it later.
		GameObject buoyPrefab = Resources.Load<GameObject>("LevelObjects/Buoy");
		if (buoyPrefab == null) {
			return;
		}

		GameObject buoyContainer = new GameObject("Buoys");

		for (int i = 0; i < 6; i++) {
			GameObject buoy = GameObject.Instantiate(buoyPrefab, new Vector3(-100,0,0), Quaternion.identity) as GameObject;
			buoy.name = "Buoy";
			if (buoyContainer != null) {
				buoy.transform.parent = buoyContainer.transform;
			}
			mReusableItems["Buoy"].Add(new ZoneItem(buoy, false));
		}
	}

	/// <summary>
	/// Cached bounds for a named prefab, loading it on first request; a missing prefab gives a 5 by
	/// 5 box centred at the origin.
	/// </summary>
	public static Bounds GetObjectBounds(string name) {
		if (!mPrefabs.ContainsKey(name)) {
			LoadPrefab(name);
		}
		if (mPrefabs.ContainsKey(name) && mPrefabs [name] != null) {
			return mPrefabs [name].bounds;
		}
		return new Bounds (Vector3.zero, new Vector3(5,5,0));
	}
	/// <summary>
	/// Measures by the overlapbounds child, else the subcollider child, taking the first box,
	/// polygon or circle collider found in that order; anything else gets the 5 by 5 default.
	/// </summary>
	public static Bounds GetObjectBounds(GameObject prefabObj) {
		Transform childTransform = prefabObj.transform.FindChild ("overlapbounds");
		if (childTransform == null) {
			childTransform = prefabObj.transform.FindChild("subcollider");
		}
		if (childTransform == null) {
			return new Bounds (Vector3.zero, new Vector3(5,5,0));
		}
		GameObject child = childTransform.gameObject;
		PolygonCollider2D poly = child.GetComponent<PolygonCollider2D>();
		BoxCollider2D box = child.GetComponent<BoxCollider2D>();
		CircleCollider2D circle = child.GetComponent<CircleCollider2D>();

		if (box != null) {
			return box.bounds;
		} 
		if (poly != null) {
			return poly.bounds;
		} 
		if (circle != null) {
			return circle.bounds;
		}
		return new Bounds (Vector3.zero, new Vector3(5,5,0));
	}
	/// <summary>
	/// Returns the asset, not an instance; a failed load leaves no cache entry, so the load is
	/// retried on the next request.
	/// </summary>
	public static GameObject GetPrefab(string name) {
		if (!mPrefabs.ContainsKey(name)) {
			return LoadPrefab(name);
		}
		return mPrefabs [name].obj;
	}
	/// <summary>
	/// Instantiates a temporary copy at x = -100 under PrefabContainer only to read its collider
	/// bounds, destroys it, and caches the asset with those bounds.
	/// </summary>
	private static GameObject LoadPrefab(string name) {
		string fullName = "LevelObjects/" + name;
		GameObject objPrefab = Resources.Load<GameObject>(fullName);
		if (objPrefab == null) {
			Debug.LogError("could not load " + name + " prefeb");
			return null;
		}
		GameObject obj = GameObject.Instantiate(objPrefab, new Vector3(-100,0,0), Quaternion.identity) as GameObject;
		obj.name = name + "_Template";// re-use the object name so we know what type it is
		if (prefabContainer == null) {
			prefabContainer = new GameObject("PrefabContainer").transform;
		}
		obj.transform.parent = prefabContainer;

		Bounds bounds = GetObjectBounds(obj);
		GameObject.Destroy(obj);
		// Dictionary.Add throws on a duplicate key; every caller checks the cache before reaching
		// here.
		mPrefabs.Add(name, new PrefabInfo(objPrefab, bounds));
		return objPrefab;
	}

	/// <summary>
	/// Always instantiates a new copy at the origin, never from a pool. A second sleigh is refused
	/// while one is on screen, and the flag is cleared again if creation fails. The copy gets the
	/// bare name so ReleaseObject can tell whether it belongs to a pool, then it is sent Enable.
	/// </summary>
	public static GameObject GetObj(string name) {
		if (name == "sleigh") {
			if (sleighOnScreen) {
				return null;
			}
			sleighOnScreen = true;
		}
		GameObject obj;
		if (!mPrefabs.ContainsKey(name)) {
			GameObject objPrefab = LoadPrefab(name);
			obj = objPrefab == null ? null : GameObject.Instantiate(objPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		} else {
			obj = GameObject.Instantiate(mPrefabs[name].obj, Vector3.zero, Quaternion.identity) as GameObject;
		}
		if (obj == null) {
			Debug.LogError("Could not create game object: " + name);
			if (name == "sleigh") {
				sleighOnScreen = false;
			}
			return null;
		}
		obj.name = name;// re-use the object name so we know what type it is
		itemsCreated++;
		Item item = obj.GetComponent<Item>();
		item.SendMessage("Enable");
		return obj;
	}
	/// <summary>
	/// Hands out the first free pooled instance for the name. When none is free, it grows the pool
	/// by the prefab Item's poolSize in one go, unless the list already holds maxAllowed or more,
	/// in which case it returns null. Example: poolSize 3 and maxAllowed 6 with 3 slots all in use
	/// adds 3 and returns the first new one; with 6 in use it returns null.
	/// </summary>
	public static GameObject GetReusableObj(string name) {
		if (!mReusableItems.ContainsKey(name)) {
			mReusableItems.Add(name, new List<ZoneItem>());
		}
		List<ZoneItem> itemList = mReusableItems[name];
		ZoneItem freeItem = null;
		foreach (ZoneItem zi in itemList) {
			if (!zi.isUsed) {
				freeItem = zi;
				break;
			}
		}

		if (freeItem == null) {
			string fullName = "LevelObjects/" + name;
			GameObject prefab = Resources.Load<GameObject>(fullName);
			if (prefab == null) {
				Debug.Log("Resource not found - " + fullName);
				return null;
			}
			Item item = prefab.GetComponent<Item>();
			if (itemList.Count >= item.maxAllowed) {
				return null;
			}
			for (int i = 0; i < item.poolSize; i++) {
				ZoneItem zi = new ZoneItem();
				// New pool instances keep the prefab's own position and take the bare name so
				// FreeObject can find their list.
				zi.item = GameObject.Instantiate(prefab) as GameObject;
				zi.item.name = name;
				itemList.Add(zi);
				itemsCreated++;
				if (freeItem == null) {
					freeItem = zi;
				}
			}
		}
		freeItem.isUsed = true;
		freeItem.item.SendMessage("Enable");

		return freeItem.item;
	}

	/// <summary>
	/// Finds the slot by name and reference, sends Disable and marks it free; the object stays
	/// alive. An object missing from its list is ignored silently.
	/// </summary>
	public static void FreeObject(GameObject item) {
		List<ZoneItem> itemList;
		mReusableItems.TryGetValue(item.name, out itemList);
		if (itemList == null) {
			Debug.Log("Could not release " + item.name + ".  List not found.");
			return;
		}

		foreach (ZoneItem zi in itemList) {
			if (zi.item == item) {
				zi.item.SendMessage("Disable");
				zi.isUsed = false;
				return;
			}
		}

	}

	/// <summary>
	/// Pooled names go back to their pool and everything else is destroyed; the sleigh flag is
	/// cleared first so a new sleigh can be made.
	/// </summary>
	public static void ReleaseObject(GameObject item) {

		if (item.name == "sleigh") {
			sleighOnScreen = false;
		}

		if (mReusableItems.ContainsKey(item.name)) {
			FreeObject(item);
		} else {
			DestroyObject(item);
		}
	}

	/// <summary>
	/// Null is ignored, so the removal counter only counts real destroys.
	/// </summary>
	public static void DestroyObject(GameObject item) {
		if (item != null) {
			GameObject.Destroy(item);
			itemsRemoved++;
		}
	}
	public static void Hide(GameObject item) {
		item.SetActive(false);
	}
	public static void ClearReport() {
		itemsCreated = 0;
		itemsRemoved = 0;
	}
	public static void ShowReport() {
		Debug.Log("Released: " + itemsRemoved + "    Created: " + itemsCreated + 
			"   Currently Active: " + itemsActive);
	}

	/// <summary>
	/// Drops the prefab cache and counters and destroys every child of the Level object, walking
	/// backwards by index; the pools are left untouched.
	/// </summary>
	public static void ResetManager() {
		mPrefabs.Clear();
		ClearReport();
		GameObject level = GameObject.Find("Level");
		if (level == null) {
			return;
		}

		for (int i = level.transform.childCount - 1; i >= 0; i--) {
			GameObject.Destroy(level.transform.GetChild(i).gameObject);
		}
	}

}
