// Stand-in for Unity's Component, Behaviour, MonoBehaviour and Transform (UnityEngine), not the engine: shortcuts and a hierarchy.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Component : Object {
		internal GameObject mGameObject;

		public GameObject gameObject { get { return mGameObject; } }
		public Transform transform { get { return mGameObject.transform; } }
		public override string name { get { return mGameObject.name; } set { mGameObject.name = value; } }

		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }

		public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return mGameObject.GetComponents<T>(); }
		public T[] GetComponentsInChildren<T>() { return mGameObject.GetComponentsInChildren<T>(); }
		public void SendMessage(string methodName) { mGameObject.SendMessage(methodName); }
	}

	public class Behaviour : Component {
		bool mEnabled = true;

		public bool enabled { get { return mEnabled; } set { mEnabled = value; } }
		internal bool isActiveAndEnabled { get { return mEnabled && !mDestroyed && mGameObject.activeInHierarchy; } }
	}

	// Its messages (Awake, Start, Update, FixedUpdate, LateUpdate, OnDestroy, OnTriggerEnter2D, ...) are found by
	// name, private ones too, and sent by EngineHost's player loop.
	public class MonoBehaviour : Behaviour {
		[NonSerialized] internal bool mAwoken;
		[NonSerialized] internal bool mStarted;
	}

	public class Transform : Component {
		Vector3 mLocalPosition;
		Quaternion mLocalRotation = Quaternion.identity;
		Vector3 mLocalScale = new Vector3(1, 1, 1);
		[NonSerialized] internal Transform mParent;
		[NonSerialized] internal List<Transform> mChildren = new List<Transform>();

		public Vector3 localPosition { get { return mLocalPosition; } set { mLocalPosition = value; } }
		public Vector3 localScale { get { return mLocalScale; } set { mLocalScale = value; } }

		public Vector3 position {
			get { return mParent is null ? mLocalPosition : mParent.TransformPoint(mLocalPosition); }
			set { mLocalPosition = mParent is null ? value : mParent.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return mParent is null ? mLocalRotation : mParent.rotation * mLocalRotation; }
			set { mLocalRotation = mParent is null ? value : Quaternion.Inverse(mParent.rotation) * value; }
		}

		// Setting it turns the object in the xy plane, as a 2D game does.
		public Vector3 right {
			get { return rotation * Vector3.right; }
			set { rotation = Quaternion.Euler(0, 0, MathF.Atan2(value.y, value.x) * 180f / MathF.PI); }
		}

		// The world position, rotation and scale stay.
		public Transform parent {
			get { return mParent; }
			set {
				if (ReferenceEquals(value, mParent)) {
					return;
				}
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				mParent?.mChildren.Remove(this);
				mParent = value;
				mParent?.mChildren.Add(this);
				position = p;
				rotation = r;
				mLocalScale = mParent is null ? s : Divide(s, mParent.lossyScale);
			}
		}

		public int childCount { get { return mChildren.Count; } }
		public Transform GetChild(int index) { return mChildren[index]; }

		// A direct child by name, inactive ones too.
		public Transform Find(string name) { return mChildren.Find(t => t.name == name); }
		/// <summary>
		/// FindChild, like Find here, matches only a direct child's name and takes no "a/b" path,
		/// which Unity's Find does.
		/// </summary>
		public Transform FindChild(string name) { return Find(name); }

		public void Translate(float x, float y, float z) { position += rotation * new Vector3(x, y, z); }

		internal Vector3 lossyScale { get { return mParent is null ? mLocalScale : Vector3.Scale(mParent.lossyScale, mLocalScale); } }

		internal Vector3 TransformPoint(Vector3 p) {
			Vector3 local = mLocalPosition + mLocalRotation * Vector3.Scale(mLocalScale, p);
			return mParent is null ? local : mParent.TransformPoint(local);
		}

		internal Vector3 InverseTransformPoint(Vector3 p) {
			if (mParent is not null) {
				p = mParent.InverseTransformPoint(p);
			}
			return Divide(Quaternion.Inverse(mLocalRotation) * (p - mLocalPosition), mLocalScale);
		}

		static Vector3 Divide(Vector3 a, Vector3 b) {
			return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
		}

		// Takes the place of another transform in the hierarchy (a RectTransform replacing a plain one).
		internal void Adopt(Transform old) {
			mLocalPosition = old.mLocalPosition;
			mLocalRotation = old.mLocalRotation;
			mLocalScale = old.mLocalScale;
			mParent = old.mParent;
			mChildren = old.mChildren;
			if (mParent is not null) {
				mParent.mChildren[mParent.mChildren.IndexOf(old)] = this;
			}
			foreach (Transform child in mChildren) {
				child.mParent = this;
			}
		}
	}

	// Its rect is sizeDelta wide and high around its pivot in the middle.
	public class RectTransform : Transform {
		Vector2 mSizeDelta = new Vector2(100, 100);

		public Vector2 sizeDelta { get { return mSizeDelta; } set { mSizeDelta = value; } }
		public Rect rect { get { return new Rect(-mSizeDelta.x / 2, -mSizeDelta.y / 2, mSizeDelta.x, mSizeDelta.y); } }
	}
}
