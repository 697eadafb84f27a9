// Stand-in for Unity's GameObject (UnityEngine), not the engine: components, activation, Find and SendMessage.
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal List<Component> mComponents = new List<Component>();
		internal bool mActive = true;
		internal bool mAsset;
		Transform mTransform;

		// Part of the scene, or a prefab asset while EngineHost.CreatingAssets is set.
		public GameObject(string name) {
			this.name = name;
			mAsset = EngineHost.CreatingAssets;
			mTransform = new Transform();
			Attach(mTransform);
			(mAsset ? EngineHost.sAssets : EngineHost.sObjects).Add(this);
		}

		public Transform transform { get { return mTransform; } }
		public GameObject gameObject { get { return this; } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public bool activeSelf { get { return mActive; } }
		public bool activeInHierarchy { get { return mActive && (mTransform.mParent is null || mTransform.mParent.gameObject.activeInHierarchy); } }

		// Activating an object sends Awake to the components that never had it.
		public void SetActive(bool value) {
			mActive = value;
			EngineHost.WakeUp(this);
		}

		public static GameObject Find(string name) {
			foreach (GameObject go in EngineHost.sObjects) {
				if (!go.mDestroyed && go.name == name && go.activeInHierarchy) {
					return go;
				}
			}
			return null;
		}

		// Awake at once on an active scene object, unless the scene is being built.
		public T AddComponent<T>() where T : Component {
			if (typeof(T) == typeof(RectTransform)) {
				if (mTransform is not RectTransform) {
					var rect = new RectTransform();
					rect.Adopt(mTransform);
					mTransform.mDestroyed = true;
					mComponents[0] = rect;
					rect.mGameObject = this;
					if (!mAsset) {
						EngineHost.sComponents.Add(rect);
					}
					mTransform = rect;
				}
				return (T)(Component)mTransform;
			}
			var c = (T)System.Activator.CreateInstance(typeof(T), true);
			Attach(c);
			EngineHost.WakeUp(this);
			return c;
		}

		internal void Attach(Component c) {
			c.mGameObject = this;
			mComponents.Add(c);
			if (!mAsset) {
				EngineHost.sComponents.Add(c);
			}
		}

		public T GetComponent<T>() {
			foreach (Component c in mComponents) {
				if (c is T t) {
					return t;
				}
			}
			return default(T);
		}

		public T[] GetComponents<T>() {
			var list = new List<T>();
			foreach (Component c in mComponents) {
				if (c is T t) {
					list.Add(t);
				}
			}
			return list.ToArray();
		}

		// Only active objects, this one included.
		public T[] GetComponentsInChildren<T>() {
			var list = new List<T>();
			if (activeInHierarchy) {
				foreach (GameObject go in Tree(true)) {
					list.AddRange(go.GetComponents<T>());
				}
			}
			return list.ToArray();
		}

		internal List<GameObject> Tree(bool activeOnly) {
			var list = new List<GameObject>();
			AddTree(list, activeOnly);
			return list;
		}

		void AddTree(List<GameObject> list, bool activeOnly) {
			if (activeOnly && !mActive) {
				return;
			}
			list.Add(this);
			foreach (Transform child in mTransform.mChildren) {
				child.gameObject.AddTree(list, activeOnly);
			}
		}

		// To every MonoBehaviour of an active object, private methods too; a receiver without a parameter ignores
		// the value; an error is logged when no receiver is found unless DontRequireReceiver.
		public void SendMessage(string methodName) { EngineHost.Send(this, methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { EngineHost.Send(this, methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { EngineHost.Send(this, methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { EngineHost.Send(this, methodName, value, options); }
	}
}
