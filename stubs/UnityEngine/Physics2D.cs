// Stand-in for Unity's 2D physics (UnityEngine), not the engine: nothing moves; overlaps that begin send enter messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	/// <summary>
	/// Unlike Unity's Rigidbody2D, it has no velocity, mass or body type, and it only marks which
	/// colliders take part in the contact pass.
	/// </summary>
	public class Rigidbody2D : Component { }

	public class Collider : Component { }

	public class Collision2D {
		internal Collision2D(Collider2D other) {
			collider = other;
			Rigidbody2D body = other.attachedRigidbody;
			gameObject = body is null ? other.gameObject : body.gameObject;
		}

		public GameObject gameObject { get; }
		public Collider2D collider { get; }
	}

	// Its shape is placed by the transform: position, rotation and scale of the object and its parents.
	public abstract class Collider2D : Behaviour {
		public bool isTrigger { get; set; }
		public Vector2 offset { get; set; }

		// The world box around the shape, at the object's depth.
		public Bounds bounds {
			get {
				Vector3[] points = WorldPoints();
				float x0 = points[0].x, x1 = x0, y0 = points[0].y, y1 = y0;
				foreach (Vector3 p in points) {
					x0 = Math.Min(x0, p.x);
					x1 = Math.Max(x1, p.x);
					y0 = Math.Min(y0, p.y);
					y1 = Math.Max(y1, p.y);
				}
				return new Bounds(new Vector3((x0 + x1) / 2, (y0 + y1) / 2, transform.position.z), new Vector3(x1 - x0, y1 - y0, 0));
			}
		}

		internal Rigidbody2D attachedRigidbody {
			get {
				for (Transform t = transform; t is not null; t = t.mParent) {
					Rigidbody2D body = t.GetComponent<Rigidbody2D>();
					if (body is not null) {
						return body;
					}
				}
				return null;
			}
		}

		internal abstract Vector3[] WorldPoints();

		internal Vector3 World(float x, float y) { return transform.TransformPoint(new Vector3(x + offset.x, y + offset.y, 0)); }

		internal bool Overlaps(Collider2D other) {
			if (this is CircleCollider2D a && other is CircleCollider2D b) {
				Vector3 d = a.Center - b.Center;
				return d.x * d.x + d.y * d.y <= (a.Radius + b.Radius) * (a.Radius + b.Radius);
			}
			if (this is CircleCollider2D || other is CircleCollider2D) {
				var circle = (CircleCollider2D)(this is CircleCollider2D ? this : other);
				Bounds box = (this is CircleCollider2D ? other : this).bounds;
				Vector3 c = circle.Center, lo = box.min, hi = box.max;
				float dx = c.x - Mathf.Clamp(c.x, lo.x, hi.x), dy = c.y - Mathf.Clamp(c.y, lo.y, hi.y);
				return dx * dx + dy * dy <= circle.Radius * circle.Radius;
			}
			// Boxes and polygons are tested by their axis-aligned world bounds, so a rotated box
			// or a concave polygon can report contact where Unity's exact shapes would not.
			return Touch(bounds, other.bounds);
		}

		internal static bool Touch(Bounds p, Bounds q) {
			return p.min.x <= q.max.x && p.max.x >= q.min.x && p.min.y <= q.max.y && p.max.y >= q.min.y;
		}
	}

	public class BoxCollider2D : Collider2D {
		public Vector2 size { get; set; } = new Vector2(1, 1);

		internal override Vector3[] WorldPoints() {
			float x = size.x / 2, y = size.y / 2;
			return new[] { World(-x, -y), World(x, -y), World(x, y), World(-x, y) };
		}
	}

	public class CircleCollider2D : Collider2D {
		public float radius { get; set; } = 0.5f;

		internal Vector3 Center { get { return World(0, 0); } }
		internal float Radius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }

		internal override Vector3[] WorldPoints() {
			Vector3 c = Center;
			float r = Radius;
			return new[] { new Vector3(c.x - r, c.y - r, c.z), new Vector3(c.x + r, c.y + r, c.z) };
		}
	}

	public class PolygonCollider2D : Collider2D {
		public Vector2[] points { get; set; } = new Vector2[0];

		internal override Vector3[] WorldPoints() {
			return points.Length == 0 ? new[] { World(0, 0) } : points.Select(p => World(p.x, p.y)).ToArray();
		}
	}

	// The contact pass run by EngineHost after each FixedUpdate.
	internal static class Physics2D {
		static HashSet<(Collider2D, Collider2D)> sContacts = new HashSet<(Collider2D, Collider2D)>();

		internal static void Clear() { sContacts.Clear(); }

		// Two enabled colliders on active objects, one of them under a Rigidbody2D (not the same one), that overlap now
		// and did not after the previous step.
		internal static void Simulate() {
			List<Collider2D> colliders = EngineHost.sComponents.OfType<Collider2D>().Where(c => c.isActiveAndEnabled).ToList();
			Rigidbody2D[] bodies = colliders.Select(c => c.attachedRigidbody).ToArray();
			Bounds[] boxes = colliders.Select(c => c.bounds).ToArray();
			var now = new HashSet<(Collider2D, Collider2D)>();
			var enters = new List<(Collider2D, Collider2D)>();
			for (int i = 0; i < colliders.Count; i++) {
				if (bodies[i] is null) {
					continue;
				}
				for (int j = 0; j < colliders.Count; j++) {
					if (j == i || ReferenceEquals(bodies[i], bodies[j]) || j < i && bodies[j] is not null
						|| !Collider2D.Touch(boxes[i], boxes[j]) || !colliders[i].Overlaps(colliders[j])) {
						continue;
					}
					var pair = (colliders[i], colliders[j]);
					now.Add(pair);
					if (!sContacts.Contains(pair)) {
						enters.Add(pair);
					}
				}
			}
			sContacts = now;
			// Only enter messages are sent, so unlike Unity no Stay or Exit messages follow for
			// lasting or ended contacts.
			foreach ((Collider2D a, Collider2D b) in enters) {
				if (a.isTrigger || b.isTrigger) {
					EngineHost.Send(a.gameObject, "OnTriggerEnter2D", b, SendMessageOptions.DontRequireReceiver);
					EngineHost.Send(b.gameObject, "OnTriggerEnter2D", a, SendMessageOptions.DontRequireReceiver);
				}
				else {
					EngineHost.Send(a.gameObject, "OnCollisionEnter2D", new Collision2D(b), SendMessageOptions.DontRequireReceiver);
					EngineHost.Send(b.gameObject, "OnCollisionEnter2D", new Collision2D(a), SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}
}
