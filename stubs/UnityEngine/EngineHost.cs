// Stand-in for Unity's player loop (UnityEngine), not the engine; stand-in only: EngineHost is the host side Unity does not have.
// It builds the scene, steps frames, feeds input and keeps the transcript of what a screen and speakers would show.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class EngineHost {
		internal static List<GameObject> sObjects = new List<GameObject>();
		internal static List<GameObject> sAssets = new List<GameObject>();
		internal static List<Component> sComponents = new List<Component>();
		internal static Dictionary<string, Object> sPrefabs = new Dictionary<string, Object>();
		internal static bool sLoadPending;
		static bool sBuilding;
		static Action sBuilder;
		static List<Object> sPendingDestroys = new List<Object>();
		static List<(Object obj, float time)> sDelayedDestroys = new List<(Object, float)>();
		static Dictionary<(Type, string), MethodInfo> sMethods = new Dictionary<(Type, string), MethodInfo>();

		public static void RegisterScene(Action build) { sBuilder = build; }

		// Destroys every scene object now, then builds the scene; Awake goes to every component of the active objects
		// once the builder returns, in creation order.
		public static void LoadScene() {
			DestroyScene();
			sBuilding = true;
			try {
				sBuilder?.Invoke();
			}
			finally {
				sBuilding = false;
			}
			for (int i = 0; i < sComponents.Count; i++) {
				if (sComponents[i] is MonoBehaviour b && !b.mAwoken && !b.mDestroyed && b.gameObject.activeInHierarchy) {
					Awake(b);
				}
			}
		}

		// For tests: everything goes (scene and prefabs), with input, transcript, quit flag, time and Random seed.
		// PlayerPrefs stay.
		public static void Reset() {
			DestroyScene();
			foreach (GameObject asset in sAssets.ToArray()) {
				DestroyNow(asset);
			}
			sAssets.Clear();
			sPrefabs.Clear();
			Input.Reset();
			Transcript.Clear();
			QuitRequested = false;
			CreatingAssets = false;
			Time.Reset();
			Seed(0);
		}

		public static bool CreatingAssets { get; set; }

		public static void RegisterPrefab(string path, Object asset) { sPrefabs[path] = asset; }

		public static float FrameTime { get; set; } = 1f / 60f;

		// One frame: Start, FixedUpdate steps each followed by the 2D contact pass, Update, animators and delayed
		// Destroys, LateUpdate, then pending Destroys and a pending LoadLevel.
		public static void Step() {
			if (QuitRequested) {
				return;
			}
			RunStarts();
			Time.sDeltaTime = FrameTime * Time.timeScale;
			Time.sTime += Time.sDeltaTime;
			// Unity limits how far a frame catches up through Time.maximumDeltaTime, but this loop
			// runs as many fixed steps as the elapsed time needs.
			while (Time.fixedDeltaTime > 0 && Time.sFixedTime + Time.fixedDeltaTime <= Time.sTime + 1e-6) {
				Time.sFixedTime += Time.fixedDeltaTime;
				Time.sInFixedUpdate = true;
				try {
					Broadcast("FixedUpdate");
					Physics2D.Simulate();
				}
				finally {
					Time.sInFixedUpdate = false;
				}
			}
			RunStarts();
			Broadcast("Update");
			foreach (Animator animator in sComponents.OfType<Animator>().ToArray()) {
				animator.Advance(Time.deltaTime);
			}
			AdvanceDelayedDestroys();
			Broadcast("LateUpdate");
			FlushDestroys();
			if (sLoadPending) {
				sLoadPending = false;
				LoadScene();
			}
			sObjects.RemoveAll(o => o.mDestroyed);
			sComponents.RemoveAll(c => c.mDestroyed);
			Input.EndFrame();
		}

		public static void PressKey(KeyCode k) { Input.sDown.Add(k); }

		public static void HoldKey(KeyCode k) {
			Input.sDown.Add(k);
			Input.sHeld.Add(k);
		}

		public static void ReleaseKey(KeyCode k) {
			if (Input.sHeld.Remove(k)) {
				Input.sUp.Add(k);
			}
		}

		public static void PressMouse(int button) { Input.sMouseDown.Add(button); }
		public static Vector3 MousePosition { set { Input.sMousePosition = value; } }
		public static void SetTouches(params Touch[] touches) { Input.sTouches = touches; }
		public static Vector3 Acceleration { set { Input.sAcceleration = value; } }

		public static void SetFocus(bool focused) { Notify("OnApplicationFocus", focused); }
		public static void SetPause(bool paused) { Notify("OnApplicationPause", paused); }

		public static bool QuitRequested { get; internal set; }

		public static void Seed(int seed) { Random.sRng = new System.Random(seed); }

		public static List<string> Transcript { get; } = new List<string>();
		public static event Action<string> Recorded;

		public static void Record(string line) {
			Transcript.Add(line);
			Recorded?.Invoke(line);
		}

		public static IEnumerable<GameObject> SceneObjects { get { return sObjects.Where(o => !o.mDestroyed).ToList(); } }

		public static string PrefsPath { get { return PlayerPrefs.FilePath; } set { PlayerPrefs.FilePath = value; } }

		// ---- the engine side ----

		static void DestroyScene() {
			foreach (GameObject go in sObjects.ToArray()) {
				if (go.transform.mParent is null) {
					DestroyNow(go);
				}
			}
			sObjects.Clear();
			sComponents.Clear();
			sPendingDestroys.Clear();
			sDelayedDestroys.Clear();
			sLoadPending = false;
			Physics2D.Clear();
		}

		// Awake for the components of an active scene object and its children that never had it.
		internal static void WakeUp(GameObject go) {
			if (sBuilding || go.mAsset || !go.activeInHierarchy) {
				return;
			}
			foreach (GameObject g in go.Tree(true)) {
				foreach (Component c in g.mComponents.ToArray()) {
					if (c is MonoBehaviour b && !b.mAwoken && !b.mDestroyed && g.activeInHierarchy) {
						Awake(b);
					}
				}
			}
		}

		static void Awake(MonoBehaviour b) {
			b.mAwoken = true;
			Call(b, "Awake", null);
		}

		static void RunStarts() {
			foreach (Component c in sComponents.ToArray()) {
				if (c is MonoBehaviour b && b.mAwoken && !b.mStarted && b.isActiveAndEnabled) {
					b.mStarted = true;
					Call(b, "Start", null);
				}
			}
		}

		static void Broadcast(string message) {
			foreach (Component c in sComponents.ToArray()) {
				if (c is MonoBehaviour b && b.mStarted && b.isActiveAndEnabled) {
					Call(b, message, null);
				}
			}
		}

		static void Notify(string message, bool value) {
			foreach (Component c in sComponents.ToArray()) {
				if (c is MonoBehaviour b && b.mAwoken && !b.mDestroyed && b.gameObject.activeInHierarchy) {
					Call(b, message, value);
				}
			}
		}

		internal static void Send(GameObject go, string message, object value, SendMessageOptions options) {
			bool received = false;
			if (go.activeInHierarchy) {
				foreach (Component c in go.mComponents.ToArray()) {
					if (c is MonoBehaviour b && Find(b.GetType(), message) != null) {
						received = true;
						Call(b, message, value);
					}
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver) {
				Debug.LogError("SendMessage " + message + " has no receiver!");
			}
		}

		// The named method with at most one parameter, private ones and those of base classes too.
		static MethodInfo Find(Type type, string name) {
			if (!sMethods.TryGetValue((type, name), out MethodInfo method)) {
				for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType) {
					method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
				}
				sMethods[(type, name)] = method;
			}
			return method;
		}

		// As in Unity, an exception in a script is logged and the frame goes on.
		static void Call(MonoBehaviour b, string message, object value) {
			MethodInfo method = Find(b.GetType(), message);
			if (method == null) {
				return;
			}
			ParameterInfo[] parameters = method.GetParameters();
			try {
				if (parameters.Length == 0) {
					method.Invoke(b, null);
				}
				else {
					Type type = parameters[0].ParameterType;
					method.Invoke(b, new[] { value ?? (type.IsValueType ? Activator.CreateInstance(type) : null) });
				}
			}
			catch (Exception e) when (e is TargetInvocationException || e is ArgumentException) {
				Exception inner = e.InnerException ?? e;
				Debug.Write(LogType.Exception, inner.GetType().Name + ": " + inner.Message, inner.StackTrace ?? "");
			}
		}

		internal static void QueueDestroy(Object obj, float t) {
			if (obj is null) {
				return;
			}
			if (t > 0) {
				sDelayedDestroys.Add((obj, t));
			}
			else {
				sPendingDestroys.Add(obj);
			}
		}

		static void AdvanceDelayedDestroys() {
			var waiting = new List<(Object, float)>();
			foreach ((Object obj, float time) in sDelayedDestroys) {
				if (time - Time.deltaTime > 0) {
					waiting.Add((obj, time - Time.deltaTime));
				}
				else {
					sPendingDestroys.Add(obj);
				}
			}
			sDelayedDestroys = waiting;
		}

		static void FlushDestroys() {
			while (sPendingDestroys.Count > 0) {
				Object[] destroys = sPendingDestroys.ToArray();
				sPendingDestroys.Clear();
				foreach (Object obj in destroys) {
					DestroyNow(obj);
				}
			}
		}

		// OnDestroy to the awoken behaviours of the object and its children, then they compare equal to null.
		static void DestroyNow(Object obj) {
			if (obj.mDestroyed) {
				return;
			}
			if (obj is GameObject go) {
				List<GameObject> tree = go.Tree(false);
				foreach (GameObject g in tree) {
					foreach (Component c in g.mComponents.ToArray()) {
						if (c is MonoBehaviour b && b.mAwoken) {
							Call(b, "OnDestroy", null);
						}
					}
				}
				go.transform.mParent?.mChildren.Remove(go.transform);
				foreach (GameObject g in tree) {
					g.mDestroyed = true;
					g.mComponents.ForEach(c => c.mDestroyed = true);
				}
			}
			else if (obj is Component c) {
				if (c is Transform) {
					return;
				}
				if (c is MonoBehaviour b && b.mAwoken) {
					Call(b, "OnDestroy", null);
				}
				c.mDestroyed = true;
				c.gameObject.mComponents.Remove(c);
			}
			else {
				obj.mDestroyed = true;
			}
		}
	}
}
