// Part of the headless engine host for Narwhal (example/), not part of the game: the level-object prefabs (LevelObjects/<name>) that LevelGen, GOManager and the collision handlers load:
// every object and combo of levelData and donut1 to donut12, each an Item with a placeholder skeleton on
// `visual`, its trigger on `subcollider` and its bounds on `overlapbounds`.
using UnityEngine;
using B = Item.BounceType;

public static class LevelObjects {
	// every wearable slot the items equip; the narwhal's skeleton has a wearable_<name> slot for each
	public static string[] Wearables = { "carrot", "topHat", "wig", "bowtie", "stiletto1", "stiletto2", "pacifier", "snorkel" };

	static SkeletonDataAsset sSkeleton;

	public static void Register() {
		EngineHost.CreatingAssets = true;
		var data = new Spine.SkeletonData();
		data.AddAnimation("idle", 1f);
		data.AddAnimation("hit", 0.5f);
		sSkeleton = new SkeletonDataAsset(data);

		// bouncers that make up the combos (bounce amounts are multiples of the narwhal's flight speed)
		Bouncer("toilet", B.Normal, 1f, 1f);
		Bouncer("monkey", B.High, 1f, 1.6f);
		Bouncer("dollar", B.Small, 1f, 0.5f);
		Bouncer("soda", B.Normal, 1f, 1f);
		Bouncer("pig", B.Long, 1.6f, 0.8f);
		Bouncer("chicken", B.Small, 1f, 0.5f);
		Bouncer("boot", B.Normal, 1f, 1f);
		Bouncer("burger", B.Small, 1f, 0.5f);
		Bouncer("ducky", B.Normal, 1f, 1f);
		Bouncer("corn", B.Small, 1f, 0.5f);
		Bouncer("teeth", B.Normal, 1f, 1f);
		Bouncer("sushi", B.Small, 1f, 0.5f);
		Bouncer("nose", B.High, 1f, 1.6f);
		Bouncer("hotAirBalloon", B.High, 1f, 1.6f, 4f);
		Bouncer("ufo", B.High, 1f, 1.6f, 3f);
		Bouncer("bat", B.Small, 1f, 0.5f);
		Bouncer("pizza", B.Normal, 1f, 1f);
		Bouncer("satellite", B.High, 1f, 1.6f, 3f);
		Bouncer("underwater_jellyfish", B.High, 1f, 1.6f);
		Bouncer("underwater_eel", B.Electrocute, 1f, 0.5f);
		// rides
		Bouncer("underwater_submarine", B.Submarine, 1.5f, -0.5f, 3f);
		Bouncer("motorcycle", B.Motorcycle, 1.8f, 1f);
		Bouncer("broom", B.Broom, 1.5f, 1.2f);
		Handler<Rocket>(Bouncer("rocket", B.Rocket, 2f, 1.5f));
		Handler<Parachute>(Bouncer("parachute", B.Parachute, 1f, 0f)).overridesVelocity = true;
		Handler<Sleigh>(Bouncer("sleigh", B.Sleigh, 1.2f, 0f, 4f)).overridesVelocity = true;
		// the other custom handlers
		Handler<CandyCorn>(Bouncer("candyCorn", B.Normal, 1f, 1f));
		Handler<Dreidel>(Bouncer("dreidel", B.Normal, 1f, 1.2f));
		Handler<OldBird>(Bouncer("oldBird", B.Small, 1f, 0.5f));
		Handler<ThunderCloud>(Bouncer("thunderCloud", B.Electrocute, 0.6f, -0.6f, 4f));
		Handler<Comet>(Bouncer("comet", B.Long, 1.8f, 0.6f, 3f));
		Handler<RedCloud>(Make("redCloud", 4f));
		Handler<WormHole>(Make("wormHole", 4f));
		Handler<Tornado>(Make("tornado", 4f));
		// wearables: name, body part, slots
		Wearable("carrot", "horn", "carrot");
		Wearable("topHat", "prop", "topHat");
		Wearable("wig", "prop", "wig");
		Wearable("bowtie", "neck", "bowtie");
		Wearable("stiletto", "feet", "stiletto1", "stiletto2").replaceShoes = true;
		Wearable("pacifier", "mouth", "pacifier").replaceTongue = true;
		Handler<Snorkel>(Wearable("snorkel", "", "snorkel"));
		Handler<Snorkel>(Wearable("underwater_snorkel", "", "snorkel"));
		// pickups
		for (int i = 1; i <= 12; i++) {
			Donut("donut" + i);
		}
		Donut("sugarRushDonut").isSugarRush = true;
		Clam("clam");
		Clam("underwater_clam");
		// combos: children item_<name> in the order the narwhal meets them
		Combo("combo_dollarMonkeyToilet", "dollar", "dollar", "monkey", "toilet");
		Combo("combo_toiletSodaPig", "toilet", "soda", "pig");
		Combo("combo_monkeyChickenBoot", "monkey", "chicken", "boot");
		Combo("combo_bowtieMonkeyBalloon", "bowtie", "monkey", "hotAirBalloon");
		Combo("combo_toiletBurgerMonkeyWig", "toilet", "burger", "monkey", "wig");
		Combo("combo_monkeyToiletStiletto", "monkey", "toilet", "stiletto");
		Combo("combo_ufoBatPizza", "ufo", "bat", "pizza");
		Combo("combo_duckyCornTeeth", "ducky", "corn", "teeth");
		Combo("combo_sushiPigNose", "sushi", "sushi", "pig", "nose");
		EngineHost.CreatingAssets = false;
	}

	static GameObject Child(GameObject parent, string name) {
		var child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}

	static Item Prefab(string name, float width, float height) {
		var go = new GameObject(name);
		var bounds = Child(go, "overlapbounds").AddComponent<BoxCollider2D>();
		bounds.size = new Vector2(width, height);
		bounds.isTrigger = true;
		EngineHost.RegisterPrefab("LevelObjects/" + name, go);
		return go.AddComponent<Item>();
	}

	static Item Make(string name, float size = 2f) {
		var item = Prefab(name, size + 1f, size + 1f);
		Child(item.gameObject, "visual").AddComponent<SkeletonAnimation>().skeletonDataAsset = sSkeleton;
		var sub = Child(item.gameObject, "subcollider");
		var trigger = sub.AddComponent<CircleCollider2D>();
		trigger.radius = size / 2f;
		trigger.isTrigger = true;
		sub.AddComponent<ItemSubcollider>();
		return item;
	}

	static Item Bouncer(string name, B type, float x, float y, float size = 2f) {
		var item = Make(name, size);
		item.bounces = true;
		item.bounceType = type;
		item.bounceAmt = new Vector3(x, y, 0f);
		return item;
	}

	static Item Handler<T>(Item item) where T : CustomCollisionHandler {
		item.gameObject.AddComponent<T>();
		return item;
	}

	static Item Wearable(string name, string part, params string[] slots) {
		var item = Bouncer(name, B.Wearable, 1f, 0.6f);
		item.bodyPart = part;
		item.wearableSlots = slots;
		return item;
	}

	static Item Donut(string name) {
		var item = Bouncer(name, B.EatDonut, 0f, 0f, 1f);
		item.donut = true;
		item.registersForCombos = false;
		item.hasHitAnim = false;
		return item;
	}

	static void Clam(string name) {
		var item = Bouncer(name, B.Small, 1f, 0.4f);
		item.isClam = true;
		item.registersForCombos = false;
		item.hasHitAnim = false;
	}

	// Each child 6 on from the one before, where the bounce off that one carries the narwhal in the sky (the scene's
	// flight speed and gravity, the narwhal's drag of 0.01 a step), so that a combo met at its first child can be flown.
	static void Combo(string name, params string[] items) {
		const float speed = Scene.FlightSpeed;
		var at = new Vector3[items.Length];
		for (int i = 1; i < items.Length; i++) {
			Vector3 bounce = ((GameObject)Resources.Load("LevelObjects/" + items[i - 1])).GetComponent<Item>().bounceAmt * speed;
			Vector3 v = new Vector3(Mathf.Max(bounce.x, speed), bounce.y, 0f);
			for (at[i] = at[i - 1]; at[i].x < at[i - 1].x + 6f; at[i] += v) {
				v = new Vector3(v.x > speed ? v.x * 0.99f : v.x, (v.y + Scene.Gravity) * 0.99f, 0f);
			}
		}
		Vector3 centre = (at[0] + at[items.Length - 1]) / 2f;
		var item = Prefab(name, at[items.Length - 1].x + 6f, Mathf.Abs(at[items.Length - 1].y) + 4f);
		item.isComboParent = true;
		for (int i = 0; i < items.Length; i++) {
			Child(item.gameObject, "item_" + items[i]).transform.position = at[i] - centre;
		}
	}
}
