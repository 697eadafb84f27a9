/*
 * Keeps a run's donut counts and the list of run-end buoys in static state. currentDonuts is the
 * real count, while sVisibleDonuts is the count on show: CollectDonut raises both, RemoveDonut
 * lowers only the shown one, and UpdateVisuals copies the real count back into it. Buoys stay
 * sorted by xPos, and sBuoyIndex is a cursor that GetBuoysWithin moves forward, so each buoy is
 * handed out at most once until ResetBuoyIndex.
 */
using System.Collections.Generic;

public static class PlayerProfile {

	public class BuoyData {
		public float xPos;
		public string wearables;
		public bool mTongue;
		public bool mShoes;

		public BuoyData(float x, string wearing, bool tongue, bool shoes) {
			xPos = x;
			wearables = wearing;
			mTongue = tongue;
			mShoes = shoes;
		}
	}

	public static int currentDonuts;
	public static int sVisibleDonuts;
	public static float currentDistance;

	// every run's end while the game runs, by position; sBuoyIndex is the first not yet placed this run
	static List<BuoyData> sBuoys = new List<BuoyData>();
	static int sBuoyIndex;

	public static void CollectDonut() {
		++currentDonuts;
		++sVisibleDonuts;
	}

	/// <summary>
	/// With no donuts this raises the OutOfDonuts tutorial event and returns false, leaving both
	/// counts unchanged.
	/// </summary>
	public static bool EatDonut() {
		if (currentDonuts > 0) {
			--currentDonuts;
			return true;
		}
		TutorialManager.CallTutorialEvent(TutorialManager.TutorialEvent.OutOfDonuts);
		return false;
	}

	public static void RemoveDonut() {
		if (sVisibleDonuts > 0) {
			--sVisibleDonuts;
		}
	}

	public static void UpdateVisuals() {
		sVisibleDonuts = currentDonuts;
	}

	public static BuoyData CreateBuoy(float x, string wearables, bool tongue, bool shoes) {
		BuoyData tData = new BuoyData(x, wearables, tongue, shoes);
		int i = 0;
		// Uses <= so a new buoy goes after any buoy at the same x. For example, with buoys at 5
		// and 10, a new one at 10 lands at index 2.
		while (i < sBuoys.Count && sBuoys[i].xPos <= x) {
			++i;
		}
		sBuoys.Insert(i, tData);
		// Keeps the cursor on the same entry, so a buoy inserted behind it is not handed out again
		// this run.
		if (i < sBuoyIndex) {
			++sBuoyIndex;
		}
		return tData;
	}

	public static List<BuoyData> GetBuoysWithin(float min, float max) {
		List<BuoyData> tBuoys = new List<BuoyData>();
		// Buoys below min are passed over and never returned later. For example, with buoys at 3,
		// 8 and 15 and a range of 5 to 10, only 8 is returned and the cursor stops at 15.
		while (sBuoyIndex < sBuoys.Count && sBuoys[sBuoyIndex].xPos < max) {
			if (sBuoys[sBuoyIndex].xPos >= min) {
				tBuoys.Add(sBuoys[sBuoyIndex]);
			}
			++sBuoyIndex;
		}
		return tBuoys;
	}

	public static void ResetBuoyIndex() {
		sBuoyIndex = 0;
	}

	public static void DestroyBuoy(BuoyData data) {
		int i = sBuoys.IndexOf(data);
		if (i < 0) {
			return;
		}
		sBuoys.RemoveAt(i);
		if (i < sBuoyIndex) {
			--sBuoyIndex;
		}
	}
}
