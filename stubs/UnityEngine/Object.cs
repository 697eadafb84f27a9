// Stand-in for Unity's Object (UnityEngine), not the engine: Instantiate deep-copies, Destroy waits for the frame's end.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	public class Object {
		string mName;
		internal bool mDestroyed;

		public virtual string name { get { return mName; } set { mName = value; } }

		public static bool operator ==(Object a, Object b) {
			bool aNull = a is null || a.mDestroyed, bNull = b is null || b.mDestroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return ReferenceEquals(this, o) || o == null && mDestroyed; }
		public override int GetHashCode() { return base.GetHashCode(); }

		// Destroyed at the end of the frame (after t seconds of game time), OnDestroy sent first.
		public static void Destroy(Object obj) { Destroy(obj, 0); }
		public static void Destroy(Object obj, float t) { EngineHost.QueueDestroy(obj, t); }

		public static Object Instantiate(Object original) { return Clone(original, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			return Clone(original, (position, rotation));
		}

		// Copies the GameObject of `original` with its children and components; references into the copied hierarchy
		// point at the copies. Awake is sent to the copy at once when it is active (not while the scene is built).
		static Object Clone(Object original, (Vector3 position, Quaternion rotation)? place) {
			if (original is null) {
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CopyTree(source, null, map);
			foreach (KeyValuePair<object, object> pair in map) {
				if (pair.Key is Component) {
					CopyFields(pair.Key, pair.Value, map);
				}
			}
			copy.name = source.name + "(Clone)";
			copy.transform.position = place?.position ?? source.transform.position;
			copy.transform.rotation = place?.rotation ?? source.transform.rotation;
			EngineHost.WakeUp(copy);
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map) {
			var copy = new GameObject(source.name);
			copy.mActive = source.mActive;
			map[source] = copy;
			if (source.transform is RectTransform) {
				copy.AddComponent<RectTransform>();
			}
			map[source.transform] = copy.transform;
			if (parent is not null) {
				copy.transform.mParent = parent;
				parent.mChildren.Add(copy.transform);
			}
			foreach (Component c in source.mComponents) {
				if (c is not Transform) {
					var n = (Component)Activator.CreateInstance(c.GetType(), true);
					copy.Attach(n);
					map[c] = n;
				}
			}
			foreach (Transform child in source.transform.mChildren) {
				CopyTree(child.gameObject, copy.transform, map);
			}
			return copy;
		}

		// Unity copies serialized fields: the public ones of scripts (not dictionaries or delegates); the stand-in's
		// own components keep their state in fields of the UnityEngine namespaces and copy all but [NonSerialized] ones.
		// Objects outside the copied hierarchy and plain class instances are shared with the original.
		static void CopyFields(object source, object copy, Dictionary<object, object> map) {
			for (Type t = source.GetType(); t != typeof(Component); t = t.BaseType) {
				bool engine = t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType) || typeof(IDictionary).IsAssignableFrom(f.FieldType) || !engine && (!f.IsPublic || f.IsInitOnly)) {
						continue;
					}
					f.SetValue(copy, CopyValue(f.GetValue(source), map));
				}
			}
		}

		static object CopyValue(object value, Dictionary<object, object> map) {
			if (value is Object o) {
				return map.TryGetValue(o, out object mapped) ? mapped : o;
			}
			if (value is Array array) {
				var a = (Array)array.Clone();
				for (int i = 0; i < a.Length; i++) {
					a.SetValue(CopyValue(a.GetValue(i), map), i);
				}
				return a;
			}
			if (value is IList list && value.GetType().IsGenericType) {
				var l = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) {
					l.Add(CopyValue(item, map));
				}
				return l;
			}
			return value;
		}
	}
}
