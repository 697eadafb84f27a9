/*
 * Plans and spawns level objects zone by zone along x as the narwhal moves. Each zone is planned
 * first: combos are rolled per sector, then PrepZoneItems picks weighted random objects and donuts
 * layer by layer, a few per frame. Each pick goes to a random spot that avoids earlier plans and
 * live colliders, and is queued in potentialItems. Before Launch, Update spawns the whole queue
 * one item per frame; afterwards it spawns only items near the narwhal's height. Buoys come from
 * saved player data via the buoy pool, and counts, weights, y ranges and gravity scalars come from
 * the levelData JSON resource.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

public class LevelGen : MonoBehaviour {
	public Transform[] oceanObjects;
	
	/// <summary>
	/// World width of one zone; zone n spans x from n*zoneWidth to (n+1)*zoneWidth.
	/// </summary>
	public float zoneWidth = 40;
	/// <summary>
	/// Planned spawns waiting to become objects; filled by SetUpObject and SetUpComboChildren,
	/// drained by SpawnNearObjects or SpawnAllObjects.
	/// </summary>
	public List<ZoneItem> potentialItems = new List<ZoneItem>();

	public JSONNode levelData;
    /// <summary>
    /// Percent chance (0 to 100) of keeping each combo, used for sectors past the end of
    /// mComboSpawnChancePerSector.
    /// </summary>
    public int mDefaultSpawnChancePerSector = 10;
    public List<int> mComboSpawnChancePerSector = new List<int>();
    public GameObject introArea;

    /// <summary>
    /// Added to the sector weight of objects whose status is NewUnlock, making them likelier picks.
    /// </summary>
    public float mNewlyUnlockedWeightIncrease = 0.5f;
    public UnlockManager unlockManager;

    public bool showLayerDebugInfo;

    //spawn timer for objects
    float spawnTime = 0.005f;
	int currentZone = 0;
    /// <summary>
    /// Read from levelData; currentSector is currentZone divided by this, so it must be nonzero
    /// before a zone change.
    /// </summary>
    int zonesPerSector = 0;
    int currentSector = 0;
	int overlapsThisTime = 0;
    /// <summary>
    /// Passed as the list index of planned items; near zone edges, SetUpObject also checks overlap
    /// against zone mTargetZone - 1.
    /// </summary>
    int mTargetZone;

    Queue<string> mAllCombos;
    Queue<int> mAllCombosLayers;

    /// <summary>
    /// Switches Update from spawning the whole queue to spawning only items near the narwhal.
    /// </summary>
    public void Launch()
    {
        mPlaying = true;
    }

    GameObject narwhal;
    Narwhal mNarwhal;

    /// <summary>
    /// Vertical distance from the narwhal within which a queued item is spawned after launch.
    /// </summary>
    readonly float QueueDistance = 30.0f;

	float spawnTicker = 0;
	// Use this for initialization
	void Awake () {
		// Awake runs before Start, which needs zonesPerSector, levelData and unlockManager already
		// set.
		TextAsset textAsset = Resources.Load<TextAsset> ("levelData");
		levelData = JSON.Parse (textAsset.text);
        zonesPerSector = levelData["zonesPerSector"].AsInt;
        unlockManager = GameObject.Find ("UnlockManager").GetComponent<UnlockManager>();
    }
    
    JSONArray mLayerArray;

    // Use this for initialization
    void Start()
    {

        PlayerProfile.ResetBuoyIndex();

        mLayerArray = levelData["layers"].AsArray;
        currentZone = 0;
        mTargetZone = 0;
        for (int i = 0; i < 1; i++)
        {
            // Zone 0's combos are placed now; its other items are planned over the following
            // frames by PrepZoneItems.
            SetUpCombos(currentZone, mLayerArray);


            mPrepZoneItems = true;
        }

        // The buoy pool must exist before PrepBuoys. PrepBuoys looks one zone past mTargetZone, so
        // running it with 0 and then 1 covers buoys from x = 0 to 2*zoneWidth.
        GOManager.InitializeBuoys();
        GOManager.sleighOnScreen = false;
        PrepBuoys();
        mTargetZone = 1;
        PrepBuoys();

        SetNarwhal();
    }

    /// <summary>
    /// Items placed per PrepZoneItems call, spreading a zone's planning over several frames.
    /// </summary>
    int mSetUpObjectsPerUpdate = 5;
    bool mPrepZoneItems;
    /// <summary>
    /// Planning progress (layer, objects placed, donuts placed) carried between frames.
    /// </summary>
    int mPrepLayer;
    int mPrepObject;
    int mPrepDonut;
    bool mPlaying;
    string mLastFrameDebugInfo = string.Empty;
    /// <summary>
    /// Before Launch, planning takes priority, so queued items are only spawned while no zone is
    /// being planned.
    /// </summary>
    void Update()
    {

        if (mPlaying)
        {
            SpawnNearObjects();
        }
        else if (mPrepZoneItems)
        {
            PrepZoneItems(currentZone);
        }
        else
        {
            SpawnAllObjects();
        }
    }

    /// <summary>
    /// Moves planning one zone ahead once xPos passes the start of the current zone, first
    /// continuing any unfinished planning. Example: zoneWidth 40 and currentZone 2; an xPos of 81
    /// exceeds 80, so the zone becomes 3, the counters reset, combos are rolled, buoys are placed
    /// and the sector is recomputed.
    /// </summary>
    void CheckForZoneChange(float xPos)
    {
        if (mPrepZoneItems)
        {
            PrepZoneItems(currentZone);
        }
        //if narwhal goes beyond current zone, create a new zone

        if (xPos > currentZone * zoneWidth)
        {
            currentZone += 1;
            mTargetZone += 1;

            mPrepLayer = 0;
            mPrepObject = 0;
            mPrepDonut = 0;
            if (introArea != null) {
                Destroy(introArea);
                introArea = null;
            }

            // currentSector is only updated after this, so the combo roll for the new zone still
            // uses the previous sector.
            SetUpCombos(currentZone, mLayerArray);
            PrepBuoys();

            mPrepZoneItems = true;


            //determine the sector of each zone
            currentSector = currentZone / zonesPerSector;
        }
    }

    /// <summary>
    /// Plans up to mSetUpObjectsPerUpdate items of the current layer per call. The sector's object
    /// count is scaled by the unlock percentage and set to zero when none of the layer's objects is
    /// unlocked. Donuts are placed once the objects are done. When both counts are met the next
    /// layer starts, and planning ends after layer index 4.
    /// </summary>
    void PrepZoneItems(int zoneIndex) {
        if (mNarwhal == null) {
            GameObject n = GameObject.Find("Narwhal");
            if (n != null) {
                mNarwhal = n.GetComponent<Narwhal>();
            }
        }
        int objIndex = 0;
        
        // Weights depend on the sector and unlock status, so the stored sum is refreshed before
        // any pick.
        CalculateSumOfWeights(mLayerArray[mPrepLayer]);
        string tempString = mLayerArray[mPrepLayer]["objCounts"].Value;
        string[] tempArray = tempString.Split(',');
        // Counts are comma lists indexed by sector and clamped to the last entry. Example: "2,4,6"
        // at sector 5 gives 6.
        int tempInt = Mathf.Clamp(currentSector, 0, tempArray.Length - 1);
        int numTempObjects = int.Parse(tempArray[tempInt]);
        // Example: 6 objects at an unlock percentage of 0.5 gives 3; the cast drops any fraction.
        int numObjects = (int)(numTempObjects * unlockManager.GetUnlockPercentage());
        JSONArray tempObjects = mLayerArray[mPrepLayer]["objects"].AsArray;
        bool tempAnyUnlocked = false;
        for (int i = 0; i < tempObjects.Count && !tempAnyUnlocked; i++) {
            tempAnyUnlocked = unlockManager.GetLockedStatus(tempObjects[i]["object"].Value) != UnlockManager.LockedStatus.Locked;
        }
        if (!tempAnyUnlocked) {
            numObjects = 0;
        }

        tempString = mLayerArray[mPrepLayer]["donutCounts"].Value;
        tempArray = tempString.Split(',');
        tempInt = Mathf.Clamp(currentSector, 0, tempArray.Length - 1);
        int numDonuts = int.Parse(tempArray[tempInt]);

        for (int i = 0; i < mSetUpObjectsPerUpdate; i++)
        {
            if (mPrepObject < numObjects)
            {

                bool tempIsWearing = false;
                // Redraws until an allowed object is found: items the narwhal wears are redrawn,
                // and locked ones are rejected while locking is enabled.
                while (!tempIsWearing)
                {
                    string obj = GetRandomObject(mLayerArray[mPrepLayer]);
                    if (narwhal != null) {
                        while (mNarwhal.IsWearing(obj)) {
                            obj = GetRandomObject(mLayerArray[mPrepLayer]);
                        }
                    }

                    string tempName = obj;
                    // The 11-character underwater_ prefix is stripped so both variants share one
                    // unlock status.
                    if (tempName.StartsWith("underwater_")) {
                        tempName = tempName.Remove(0, 11);
                    }

                    if (!unlockManager.allowObjectsToBeLocked || unlockManager.GetLockedStatus(tempName) != UnlockManager.LockedStatus.Locked)
                    {
                        SetUpObject(obj, zoneIndex, mTargetZone, mLayerArray[mPrepLayer], objIndex++);
                        mPrepObject++;
                        tempIsWearing = true;
                    }

                }

            } else if (mPrepDonut < numDonuts) {
                // Integer Random.Range excludes its upper bound, so names run from donut1 to
                // donut8.
                SetUpObject("donut" + Random.Range(1,9), zoneIndex, mTargetZone, mLayerArray[mPrepLayer], objIndex++);
                mPrepDonut++;
            }

        }

        // Finishing the fifth layer resets mPrepLayer so the next zone starts from layer 0.
        if (mPrepObject == numObjects && mPrepDonut == numDonuts) {
            mPrepLayer++;
            mPrepObject = 0;
            mPrepDonut = 0;
            if (mPrepLayer == 5) {
                mPrepZoneItems = false;
				mPrepLayer = 0;
            }
        }
    }

    /// <summary>
    /// Rolls each combo of each layer once, keeping it when the sector's percent chance is at least
    /// a roll of 0 to 99; a chance of 10 keeps it on 11 of 100 rolls. Kept combos are planned with
    /// rising sort weights.
    /// </summary>
    void SetUpCombos(int zoneIndex, JSONArray layerArray)
    {
        int sortWeight = 0;
        mAllCombos = new Queue<string>();
        mAllCombosLayers = new Queue<int>();

        for (int i = 0; i < layerArray.Count; i++)
        {
            JSONArray comboArray = layerArray[i]["combos"].AsArray;
            for (int j = 0; j < comboArray.Count; j++)
            {
                //see if we want to spawn a combo tower in this sector
                int tempSpawnChance = mDefaultSpawnChancePerSector;
                if (currentSector < mComboSpawnChancePerSector.Count)
                {
                    tempSpawnChance = mComboSpawnChancePerSector[currentSector];
                }
                if (tempSpawnChance < UnityEngine.Random.Range(0, 100))
                {
                    continue;
                }

                string combo = comboArray[j]["combo"].Value;
                SetUpObject(combo, zoneIndex, mTargetZone, layerArray[i], sortWeight++);
            }
        }
    }




    /// <summary>
    /// Plans one item in zone zoneNum at a random x inside the zone. Its y is an integer from minY
    /// up to maxY - 1, because both are read as ints; the sleigh always sits at y = -1. It retries
    /// until the bounds clear the zone's planned items and live colliders, and drops the item after
    /// more than 20 overlapping tries. Combos are spawned at once so their children can be planned;
    /// other items are queued and registered for later overlap checks.
    /// </summary>
    void SetUpObject(string itemName, int zoneNum, int zoneList, JSONNode layerData, int sortingOrder)
    {
        GameObject prefabObj = GOManager.GetPrefab(itemName);
        if (prefabObj == null) {
            return;
        }

        float zoneWidthOffset = zoneNum * zoneWidth;
        Bounds bounds = GOManager.GetObjectBounds(itemName);

        int layerIndex = GetLayerAsInt(layerData);
        bool tempIsCombo = itemName.Contains ("combo");

		Vector3 pos = Vector3.zero;
		ZoneItem zoneItem = new ZoneItem(pos, itemName, bounds, zoneNum, zoneList, sortingOrder, layerIndex);
		zoneItem.IsCombo = tempIsCombo;
        if (layerData != null)
        {
            overlapsThisTime = 0;

            bool overlap = false;
            do
            {
                overlap = false;

                if (itemName == "sleigh")
                {
                    pos = new Vector3(Random.Range(zoneWidthOffset, zoneWidthOffset + zoneWidth),
                        -1f, 0f);
                }
                else
                {
                    pos = new Vector3(Random.Range(zoneWidthOffset, zoneWidthOffset + zoneWidth),
                                Random.Range(layerData["minY"].AsInt, layerData["maxY"].AsInt), 0);
                }

				zoneItem.SetPosition(pos);

                overlap = OverlapCheck(zoneItem.zoneNumber, zoneItem, layerIndex);

                // Offset inside the zone; example with width 40: x = 118 gives 38, which is above
                // 37, so the previous zone list is also tested.
                float testForStart = pos.x % zoneWidth;
                if (testForStart < 3.0f || testForStart > zoneWidth - 3.0f) {
                    if (!overlap && zoneList > 0) {
                        overlap = OverlapCheck(zoneList - 1, zoneItem, layerIndex);
                    }
                }

                if (overlap) {
                    overlapsThisTime += 1;
                }

                if (overlapsThisTime > 20)
                {
                    return;
                }
            } while ((overlap));
        }

        // The combo entry is queued but flagged IsCombo, so the spawners only remove it. It is not
        // registered for overlap checks; its spawned collider and its children are.
        if (tempIsCombo) {
            SetUpComboChildren(itemName, pos, zoneNum, zoneList, sortingOrder, layerIndex);
            potentialItems.Add(zoneItem);
        }
        else
        {
            potentialItems.Add(zoneItem);
            AddToOverlapCheckItems (layerIndex, zoneNum, zoneItem);
        }
    }

	/// <summary>
	/// Planned items by layer, then by zone; planned-item overlap tests compare only within one
	/// layer.
	/// </summary>
	Dictionary<int, Dictionary<int, List<ZoneItem>>> mOverlapCheckItems = new Dictionary<int, Dictionary<int, List<ZoneItem>>>();

	void AddToOverlapCheckItems(int layer, int zone, ZoneItem item) {
		if (!mOverlapCheckItems.ContainsKey (layer)) {
			mOverlapCheckItems.Add(layer, new Dictionary<int, List<ZoneItem>>());
		}
		if (!mOverlapCheckItems [layer].ContainsKey (zone)) {
			mOverlapCheckItems[layer].Add(zone, new List<ZoneItem>());
		}
		mOverlapCheckItems [layer] [zone].Add(item);
	}
    /// <summary>
    /// Spawns the combo and turns each child named item_ plus a prefab name into its own planned
    /// item at the child's world position, skipping locked children while locking is enabled.
    /// </summary>
    void SetUpComboChildren(string name, Vector3 pos, int zoneNum, int zoneList, int sort, int layer) {
        GameObject o = SpawnObjectAt (name, pos, zoneNum, zoneList, sort);
        for (int i = 0; i < o.transform.childCount; i++) {
            string tempName = o.transform.GetChild (i).name;
            if (tempName.StartsWith( "item_")) {
                tempName = tempName.Remove (0, 5);
                string testName = tempName;
                if (testName.StartsWith("underwater_")) {
                    testName = testName.Remove(0, 11);
                }
                if (!unlockManager.allowObjectsToBeLocked || unlockManager.GetLockedStatus(testName) != UnlockManager.LockedStatus.Locked)
                {
                    ZoneItem zi = new ZoneItem(o.transform.GetChild(i).position, tempName, GOManager.GetObjectBounds(tempName), 
                        zoneNum, zoneList, sort, layer);
                    potentialItems.Add(zi);
                    AddToOverlapCheckItems(layer, zoneNum, zi);
                }
            }
        }
    }

    /// <summary>
    /// Creates a fresh object through GOManager.GetObj under this generator, unless the narwhal
    /// already wears that item. The box or circle collider on its overlapbounds child is recorded
    /// for the zone so later plans avoid it.
    /// </summary>
    GameObject SpawnObjectAt(string itemName, Vector3 position, int zoneNum, int zoneList, int sortingOrder)
    {
        GameObject n = GameObject.Find("Narwhal");
        Narwhal narwhal = null;
        if (n != null) {
            narwhal = n.GetComponent<Narwhal>();
        }
        if (narwhal != null && narwhal.IsWearing(itemName)) {
            return null;
        }

        GameObject obj = GOManager.GetObj(itemName);
        if (obj == null) {
            return null;
        }
        obj.transform.parent = transform;
        obj.transform.position = position;

        Collider2D col = obj.transform.Find ("overlapbounds").GetComponent<BoxCollider2D>();
        if (col == null) {
            col = obj.transform.Find ("overlapbounds").GetComponent<CircleCollider2D>();
        }
       

        if (col != null) {
            AddActiveColliders(zoneNum, col);
        }

        return obj;
    }

    /// <summary>
    /// Colliders of spawned objects per zone; destroyed ones compare equal to null and are pruned
    /// in OverlapCheck.
    /// </summary>
    Dictionary<int, List<Collider2D>> mActiveColliders = new Dictionary<int, List<Collider2D>>();

    void AddActiveColliders(int zone, Collider2D collider) {
        if (!mActiveColliders.ContainsKey(zone)) {
            mActiveColliders.Add(zone, new List<Collider2D>());
        }
        mActiveColliders[zone].Add(collider);
    }


    /// <summary>
    /// Places saved buoys in zone z = mTargetZone + 1, which covers x from z*zoneWidth - zoneWidth
    /// to z*zoneWidth.
    /// </summary>
    void PrepBuoys() {
        int zone = mTargetZone + 1;
        List<PlayerProfile.BuoyData> tempBuoys = PlayerProfile.GetBuoysWithin(zone * zoneWidth - zoneWidth,
            zone * zoneWidth);
        foreach (PlayerProfile.BuoyData b in tempBuoys) {
            InstantiateBuoy (b);
        }
    }

    /// <summary>
    /// Takes a pooled buoy, places it at the saved x with y = -1, shows the ice hole only when not
    /// fallen, and rebuilds wearables from the comma list. Returns null when the pool is at its
    /// limit.
    /// </summary>
    public GameObject InstantiateBuoy (PlayerProfile.BuoyData buoyData, bool isFallen = false) {
        GameObject buoy = GOManager.GetReusableObj("Buoy");

        if (buoy == null) {
            return null;
        }
        buoy.GetComponent<Buoy> ().iceHole.SetActive (!isFallen);
		buoy.transform.position = new Vector3(buoyData.xPos,-1,0);
        Buoy b = buoy.GetComponent<Buoy> ();
        string[] wearableSplit = buoyData.wearables.Split(',');
        b.ResetWearables();
        foreach (string s in wearableSplit) {
            b.EquipWearable(s);
        }
        b.ToggleTongue (buoyData.mTongue);
        b.ToggleShoes(buoyData.mShoes);
        b.data = buoyData;
        return buoy;
    }


    GameObject SetNarwhal () {
        narwhal = GameObject.Find ("Narwhal");
        return narwhal;
    }

	/// <summary>
	/// Walks the queue backwards so removals don't skip entries. Items whose zone index is below
	/// currentZone - 1 are discarded; items within QueueDistance vertically of the narwhal are
	/// spawned, combos excepted, and removed. Until the narwhal is found, a call only looks it up.
	/// </summary>
	void SpawnNearObjects() {
        if (narwhal == null) {
            SetNarwhal();
            return;
        }
		for (int i = potentialItems.Count - 1; i >= 0; i--) {
			ZoneItem zi = potentialItems[i];

            //Check to see if we need to destroy any of these that are in memory
            if (zi.zoneIndex < currentZone - 1)
            {
                potentialItems.Remove (zi);
            }
            //calc distance
            else if (Mathf.Abs(zi.position.y - narwhal.transform.position.y) < QueueDistance )
            {
                if (!zi.IsCombo) {
                    SpawnObjectAt(zi.type, zi.position, zi.zoneNumber, zi.zoneIndex, zi.sortOrder);
                }
                potentialItems.Remove (zi);
            }
		}
	}

	/// <summary>
	/// Spawns at most one queued item per frame, oldest first.
	/// </summary>
	void SpawnAllObjects() {
		if (potentialItems.Count > 0) {
			ZoneItem zi = potentialItems[0];
			if (!zi.IsCombo) {
				SpawnObjectAt(zi.type, zi.position, zi.zoneNumber, zi.zoneIndex, zi.sortOrder);
			}
			potentialItems.Remove(zi);
		}
	}

	public void ClearItems() {
		potentialItems.Clear();
	}

    /// <summary>
    /// Returns the gravity scalar of the first layer in array order whose maxY is at or above
    /// height, or 1 above all of them. Example: maxY values 10 and 50 with height 20 pick the
    /// second layer.
    /// </summary>
    public float GetGravityScalarAt(float height)
    {
        JSONArray layers = levelData["layers"].AsArray;
        for (int i = 0; i < layers.Count; i++)
        {
            if (height <= layers[i]["maxY"].AsFloat)
            {
                return layers[i]["gravityScalar"].AsFloat;
            }
        }
        return 1;
    }

    /// <summary>
    /// Reads the weight for the current sector from a comma list clamped to the last entry, then
    /// adds the new-unlock bonus.
    /// </summary>
    float GetWeightOfObject(JSONArray objectArray, int objIndex)
    {
        string tempString = objectArray[objIndex]["weight"].Value;
        string[] tempArray = tempString.Split(',');
        int tempInt = Mathf.Clamp(currentSector, 0, tempArray.Length - 1);
        if (objectArray["object"].Value == "underwater_shrimp")
        {
            Debug.Log(float.Parse(tempArray[tempInt]).ToString());
        }
        float weight = float.Parse(tempArray[tempInt]);
        if (unlockManager.GetLockedStatus(objectArray[objIndex]["object"]) == UnlockManager.LockedStatus.NewUnlock)
        {
            weight += mNewlyUnlockedWeightIncrease;
        }
        return weight;
    }

    void CalculateSumOfWeights(JSONNode layerData)
    {
        float sumOfWeights = 0;
        JSONArray tempObjectArray = layerData["objects"].AsArray;
        for (int i = 0; i < tempObjectArray.Count; i++)
        {
            sumOfWeights += GetWeightOfObject(tempObjectArray, i);
        }
        layerData["sumOfWeights"].AsFloat = sumOfWeights;
    }

    /// <summary>
    /// Draws a value from 0 to sumOfWeights and returns the first object whose running weight total
    /// reaches it. Example: weights 1, 3 and 1 (sum 5) with a draw of 2.5 return the second.
    /// sumOfWeights must already be stored by CalculateSumOfWeights.
    /// </summary>
    string GetRandomObject(JSONNode layerData)
    {
        JSONArray objects = layerData["objects"].AsArray;
        float sumOfWeights = layerData["sumOfWeights"].AsFloat;

        //get a random weight within our sum
        float randomWeight = Random.Range(0, sumOfWeights);
        float tempWeightSum = 0;
        int winningObjIndex = 0;
        //cycle through the objects, and find out which one is the winner!
        for (; winningObjIndex < objects.Count; winningObjIndex++)
        {
            //take the weight of the currently checked object
            tempWeightSum += GetWeightOfObject(objects, winningObjIndex);
            if (randomWeight <= tempWeightSum)
            {
                break;
            }
        }

        return objects[winningObjIndex]["object"];
    }

    /// <summary>
    /// Donut 9 for Halloween, 10 to 12 for holidays, otherwise 1 to 8; spawned in the current zone
    /// with list index 2 and sort order 0.
    /// </summary>
    public void SpawnDonutInFront(Vector3 locationToSpawn, bool isHalloween = false, bool isHoliday = false)
    {
        int randNum = 0; 
        if (isHalloween)
        {
            randNum = 9;
        }
        else if (isHoliday) {
            randNum = Random.Range(10, 13);
        }
        else
        {
            randNum = Random.Range(1, 9);
        }

        SpawnObjectAt("donut" + randNum.ToString(), locationToSpawn, currentZone, 2, 0);
    }

    /// <summary>
    /// Maps layer names to indexes 0 to 5; unknown names count as Sky (1).
    /// </summary>
    int GetLayerAsInt(JSONNode layer) {
        string temp = layer["name"];
        switch (temp) {
            case "Ocean":
                return 0;
            case "Sky":
                return 1;
            case "Twilight":
                return 2;
            case "Atmosphere":
                return 3;
            case "Space":
                return 4;
            case "Deep Space":
                return 5;
            default:
                return 1;
        }
    }

    /// <summary>
    /// True when the new bounds intersect a planned item of the same layer and zone, or any live
    /// collider in that zone whatever its layer. Null entries are removed as they are found, and
    /// the index steps back so the next entry isn't skipped.
    /// </summary>
    bool OverlapCheck(int zone, ZoneItem newItem, int layer) {
        if (mOverlapCheckItems.ContainsKey(layer) && mOverlapCheckItems[layer].ContainsKey(zone)) {
            for (int i = 0; i < mOverlapCheckItems[layer][zone].Count; i++) {
                if (mOverlapCheckItems[layer][zone][i] == null) {
                    mOverlapCheckItems[layer][zone].RemoveAt(i);
                    i--;
                }
                else if (newItem.bounds.Intersects(mOverlapCheckItems[layer][zone][i].bounds)) {
                    return true;
                }
            }
        }

        if (mActiveColliders.ContainsKey(zone)) {
            for (int i = 0; i < mActiveColliders[zone].Count; i++) {
                if (mActiveColliders[zone][i] == null) {
                    mActiveColliders[zone].RemoveAt(i);
                    i--;
                }
                else if (newItem.bounds.Intersects(mActiveColliders[zone][i].bounds)) {
                    return true;
                }
            }
        }
        return false;
    }
}
