/*
 * Shows and hides parts of a Spine skeleton for a character's cosmetic wearables by setting each
 * slot's alpha and visibility on both the slot and its slot data. A wearable named X lives in the
 * slot "wearable_X". The carrot wearable and the horn slot are always shown as opposites.
 * Equipping any name in the hat list hides the prop and engine slots. Awake must run before
 * EquipWearable, because it builds that list.
 */
using UnityEngine;
using System.Collections.Generic;

public class Buoy : MonoBehaviour {
    public SkeletonAnimation skelAnim;
    public  PlayerProfile.BuoyData data;
    public  GameObject iceHole;

    /// <summary>
    /// Wearables treated as hats: equipping any of these hides the prop slots. The list is null
    /// until Awake runs.
    /// </summary>
    private List<string> hatWearables;

    // Use this for initialization
    void Awake () {
        hatWearables = new List<string>();
        hatWearables.Add("sombrero");
        hatWearables.Add("witchHat");
        hatWearables.Add("wig");
        hatWearables.Add("crown");
        hatWearables.Add("catEars");
        hatWearables.Add("capeFront");
        hatWearables.Add("capeBack");
        hatWearables.Add("topHat");
        hatWearables.Add("santaHat");
	}
	

    /// <summary>
    /// Hides every slot whose string form starts with "wearable_", then shows the horn and props
    /// again. Through ToggleHorn(true), this also hides the carrot slot.
    /// </summary>
    public void ResetWearables() {
        foreach (Spine.Slot s in skelAnim.skeleton.Slots) {
            if (s.ToString().StartsWith("wearable_")) {
                s.a = 0;
                s.data.a = 0;
                s.visible = false;
            }
            ToggleProp(true);

            ToggleHorn(true);
        }
    }

    /// <summary>
    /// A name with no matching slot changes nothing. Removing the carrot brings the horn back.
    /// </summary>
    public void RemoveWearable(string wearable) {
        Spine.Slot temp = skelAnim.skeleton.FindSlot("wearable_" + wearable);
        if (temp != null) {
            temp.a = 0;
            temp.data.a = 0;
            temp.visible = false;
            if (wearable == "carrot") {
                ToggleHorn(true);
            }
        }
    }

    /// <summary>
    /// The hat check runs even when no slot matched. For example, EquipWearable("crown") hides the
    /// props even if the skeleton has no "wearable_crown" slot.
    /// </summary>
    public void EquipWearable(string wearable) {
        Spine.Slot temp = skelAnim.skeleton.FindSlot("wearable_" + wearable);
        if (temp != null) {
            temp.a = 1;
            temp.data.a = 1;
            temp.visible = true;
            if (wearable == "carrot") {
                ToggleHorn(false);
            }
        }
        foreach (string s in hatWearables) {
            if (s == wearable) {
                ToggleProp(false);
            }
        }
    }

    /// <summary>
    /// Horn and carrot always end up opposite: showHorn true gives horn alpha 1 and visible, and
    /// carrot alpha 0 and hidden.
    /// </summary>
    private void ToggleHorn(bool showHorn) {
        Spine.Slot temp = skelAnim.skeleton.FindSlot("horn");
        temp.a = showHorn ? 1 : 0;
        temp.data.a = showHorn ? 1 : 0;
        temp.visible = showHorn ? true : false;

        Spine.Slot temp2 = skelAnim.skeleton.FindSlot("wearable_carrot");
        temp2.a = !showHorn ? 1 : 0;
        temp2.data.a = !showHorn ? 1 : 0;
        temp2.visible = !showHorn ? true : false;
    }

    /// <summary>
    /// Each foot slot is handled on its own, so a missing slot is skipped without affecting the
    /// other.
    /// </summary>
    public void ToggleShoes(bool shoesVisible) {
        Spine.Slot temp = skelAnim.skeleton.FindSlot("footBack");
       
        if (temp != null) {
            temp.a = shoesVisible ? 1 : 0;
            temp.data.a = shoesVisible ? 1 : 0;
            temp.visible = shoesVisible;           
        }

        temp = skelAnim.skeleton.FindSlot("footFront");

        if (temp != null) {
            temp.a = shoesVisible ? 1 : 0;
            temp.data.a = shoesVisible ? 1 : 0;
            temp.visible = shoesVisible;
        }
    }

    public void ToggleTongue(bool tongueVisible) {
        Spine.Slot temp = skelAnim.skeleton.FindSlot("toung");
        if (temp != null) {
            temp.a = tongueVisible ? 1 : 0;
            temp.data.a = tongueVisible ? 1 : 0;
            temp.visible = tongueVisible;
        }
    }

    /// <summary>
    /// Applies the same state to all six slots: "prop", "prop1" to "prop4", and "engine".
    /// </summary>
    private void ToggleProp(bool showProp) {
        Spine.Slot[] propSlot = {skelAnim.skeleton.FindSlot("prop"),
            skelAnim.skeleton.FindSlot("prop1"),
            skelAnim.skeleton.FindSlot("prop2"),
            skelAnim.skeleton.FindSlot("prop3"),
            skelAnim.skeleton.FindSlot("prop4"),
        skelAnim.skeleton.FindSlot("engine")};
        foreach (Spine.Slot temp in propSlot) {
            temp.a = showProp ? 1 : 0;
            temp.data.a = showProp ? 1 : 0;
            temp.visible = showProp ? true : false;
        }
    }

}
