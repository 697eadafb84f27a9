/*
 * Reads each unlockable's name and cost from the "unlockables" JSON resource in Awake. It keeps
 * two name lists in PlayerPrefs: names already unlocked and names newly unlocked. RefreshLocks
 * recomputes every lock flag from these lists and must run again after they change. The player's
 * currency is a separate PlayerPrefs int under "Currency".
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class UnlockManager : MonoBehaviour {

	public enum LockedStatus { Locked, Unlocked, NewUnlock }

	public bool allowObjectsToBeLocked = true;
	public int FinalClamCount;
	public float FinalHighScore;

	private List<Unlockable> mUnlockables = new List<Unlockable>();
	private List<string> mUnlocked;
	private List<string> mNewUnlocks;

	void Awake() {
		mUnlocked = new List<string>(PlayerPrefsX.GetStringArray("UnlockedItems"));
		mNewUnlocks = new List<string>(PlayerPrefsX.GetStringArray("NewUnlocks"));

		TextAsset tData = Resources.Load("unlockables") as TextAsset;
		JSONArray tArray = JSON.Parse(tData.text)["unlockables"].AsArray;
		for (int i = 0; i < tArray.Count; i++) {
			mUnlockables.Add(new Unlockable(tArray[i]["name"].Value, tArray[i]["cost"].AsInt, true));
		}
		RefreshLocks();
	}

	void RefreshLocks() {
		foreach (Unlockable u in mUnlockables) {
			// An item with cost 0 or less is never locked. A name in either list also counts as
			// unlocked.
			u.mIsLocked = u.mCost > 0 && !mUnlocked.Contains(u.mName) && !mNewUnlocks.Contains(u.mName);
		}
	}

	Unlockable GetUnlockable(string name) {
		if (name.StartsWith("underwater_")) {
			// Drops the 11-character "underwater_" prefix, so for example "underwater_clam" finds
			// the entry for "clam".
			name = name.Substring(11);
		}
		return mUnlockables.Find(u => u.mName == name);
	}

	void SaveLists() {
		PlayerPrefsX.SetStringArray("UnlockedItems", mUnlocked.ToArray());
		PlayerPrefsX.SetStringArray("NewUnlocks", mNewUnlocks.ToArray());
		PlayerPrefs.Save();
	}

	public LockedStatus GetLockedStatus(string name) {
		Unlockable tItem = GetUnlockable(name);
		if (tItem == null) {
			// A name with no entry is treated as unlocked.
			return LockedStatus.Unlocked;
		}
		if (tItem.mIsLocked && allowObjectsToBeLocked) {
			return LockedStatus.Locked;
		}
		// When allowObjectsToBeLocked is false, a locked item reports Unlocked, since a locked
		// name is in neither list.
		return mNewUnlocks.Contains(tItem.mName) ? LockedStatus.NewUnlock : LockedStatus.Unlocked;
	}

	public float GetUnlockPercentage() {
		if (!allowObjectsToBeLocked || mUnlockables.Count == 0) {
			return 1f;
		}
		// Counts unlocked entries over all entries. For example, 3 unlocked out of 4 gives 0.75.
		return (float)mUnlockables.FindAll(u => !u.mIsLocked).Count / mUnlockables.Count;
	}

	public void RemoveObjectFromNewUnlockList(string name) {
		Unlockable tItem = GetUnlockable(name);
		// Moves the name from the new list to the unlocked list, and saves only if it was in the
		// new list.
		if (tItem != null && mNewUnlocks.Remove(tItem.mName)) {
			if (!mUnlocked.Contains(tItem.mName)) {
				mUnlocked.Add(tItem.mName);
			}
			SaveLists();
		}
	}

	public int GetCurrentUserCurrencyValue() {
		return PlayerPrefs.GetInt("Currency");
	}

	public void AddUserCurrency(int amount) {
		PlayerPrefs.SetInt("Currency", GetCurrentUserCurrencyValue() + amount);
		PlayerPrefs.Save();
	}

	public bool DisplayAvailableContentBadge() {
		int tCurrency = GetCurrentUserCurrencyValue();
		// True when some locked item costs no more than the currency held.
		return mUnlockables.Exists(u => u.mIsLocked && u.mCost <= tCurrency);
	}

	public void VerifyPlayerValues() {
		if (GetCurrentUserCurrencyValue() < 0) {
			PlayerPrefs.SetInt("Currency", 0);
		}
		// Drops saved names that no longer match any unlockable.
		mUnlocked.RemoveAll(n => !mUnlockables.Exists(u => u.mName == n));
		mNewUnlocks.RemoveAll(n => !mUnlockables.Exists(u => u.mName == n));
		SaveLists();
		RefreshLocks();
	}
}
