// Part of the headless engine host for Narwhal (example/), not part of the game: the builders the scene and the
// prefabs share, and the placeholder art that stands where the Unity project's assets were (blank sprites, fonts and
// clips named for their fields, Spine skeleton data and Animator states with the events the scripts expect).
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Kit {
	public static Sprite Sprite(string name) { return new Sprite { name = name }; }
	public static Font Font(string name) { return new Font { name = name }; }
	public static AudioClip Clip(string name) { return new AudioClip { name = name }; }
	public static AudioClip[] Clips(params string[] names) { return names.Select(Clip).ToArray(); }

	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	// Each spec is "name length event@time ...".
	static (string name, float length, (float time, string name)[] events) Spec(string spec) {
		string[] p = spec.Split(' ');
		return (p[0], F(p[1]), p.Skip(2).Select(e => e.Split('@')).Select(e => (F(e[1]), e[0])).ToArray());
	}

	public static Animator States(GameObject go, bool enabled, params string[] specs) {
		var animator = go.AddComponent<Animator>();
		foreach (var s in specs.Select(Spec)) {
			animator.AddState(s.name, s.length, s.events.Select(e => new AnimationEvent { time = e.time, functionName = e.name }).ToArray());
		}
		animator.enabled = enabled;
		return animator;
	}

	public static SkeletonDataAsset Skeleton(string[] slots, params string[] specs) {
		var data = new Spine.SkeletonData();
		foreach (string slot in slots) {
			data.AddSlot(slot);
		}
		foreach (var s in specs.Select(Spec)) {
			data.AddAnimation(s.name, s.length, s.events);
		}
		return new SkeletonDataAsset(data);
	}

	// A skeleton on its object, drawn by a mesh; `start` is the animation it plays from the start (looping).
	public static SkeletonAnimation Rig(GameObject go, SkeletonDataAsset data, string start = null) {
		go.AddComponent<MeshRenderer>();
		var anim = go.AddComponent<SkeletonAnimation>();
		anim.skeletonDataAsset = data;
		anim.AnimationName = start;
		anim.loop = true;
		return anim;
	}

	public static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, bool active = true) {
		var go = new GameObject(name);
		if (parent != null) {
			go.transform.parent = parent.transform;
		}
		go.transform.position = new Vector3(x, y, 0);
		go.SetActive(active);
		return go;
	}

	public static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

	public static SpriteRenderer SpriteObj(string name, GameObject parent, float x = 0, float y = 0, string sprite = null) {
		var r = Add<SpriteRenderer>(Obj(name, parent, x, y));
		r.sprite = Sprite(sprite ?? name);
		return r;
	}

	// UI: positions are screen pixels (the canvases sit at the origin).
	public static GameObject Ui(string name, GameObject parent, float x = 0, float y = 0, bool active = true, float w = 100, float h = 100) {
		GameObject go = Obj(name, parent, x, y, active);
		Add<RectTransform>(go).sizeDelta = new Vector2(w, h);
		Add<CanvasRenderer>(go);
		return go;
	}

	public static GameObject Canvas(string name, GameObject parent = null, bool active = true) {
		GameObject go = Ui(name, parent, 0, 0, active, Screen.width, Screen.height);
		Add<Canvas>(go);
		return go;
	}

	public static Image Panel(string name, GameObject parent, float x = 0, float y = 0, bool active = true, float w = 100, float h = 100) {
		var image = Add<Image>(Ui(name, parent, x, y, active, w, h));
		image.sprite = Sprite(name);
		return image;
	}

	// A text; with a copy machine it carries a CopyFinder and `text` is the copy id.
	public static Text Label(string name, GameObject parent, string text, float x = 0, float y = 0, CopyMachine copy = null, int size = 32, bool active = true) {
		var t = Add<Text>(Ui(name, parent, x, y, active, 100, size));
		t.fontSize = size;
		t.text = text;
		if (copy != null) {
			Add<CopyFinder>(t.gameObject).copyMachine = copy;
		}
		return t;
	}

	// A button whose click sends message(param) to the target object; `label` is a copy id (or plain text without copy).
	public static GameObject Button(string name, GameObject parent, float x, float y, string target, string message, string param = "", string label = null, CopyMachine copy = null, bool active = true) {
		GameObject go = Panel(name, parent, x, y, active, 240, 80).gameObject;
		Add<Button>(go);
		var click = Add<ButtonOnClick>(go);
		click.target = target;
		click.message = message;
		click.param = param;
		if (label != null) {
			Label(name + " Label", go, label, x, y, copy);
		}
		return go;
	}
}
