/*
 * Holds an item's name, cost and locked flag, all set once by the constructor.
 */
using UnityEngine;

public class Unlockable {
    public string mName;
    public int mCost;

    public bool mIsLocked;


    public Unlockable(string name, int cost, bool locked) {
        mName = name;
        mCost = cost;
        mIsLocked = locked;
    }

	void Start () {
	
	}
	
	void Update () {
	
	}
}
