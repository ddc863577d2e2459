// Stand-in for Unity's 2D physics: axis-aligned collider bounds, gravity with landing, contact messages, point effectors, raycasts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode2D { Force, Impulse }

	public class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
		public Vector2 offset { get; set; }
		internal virtual void Local(out Vector2 min, out Vector2 max) { min = max = offset; }
		internal Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

		// World box from position and scale (rotation ignored); z is the transform's depth.
		public Bounds bounds
		{
			get
			{
				Vector3 p = transform.position, s = Physics2D.WorldScale(transform);
				Local(out Vector2 a, out Vector2 b);
				float x1 = p.x + a.x * s.x, x2 = p.x + b.x * s.x, y1 = p.y + a.y * s.y, y2 = p.y + b.y * s.y;
				return new Bounds(new Vector3((x1 + x2) / 2, (y1 + y2) / 2, p.z), new Vector3(Math.Abs(x2 - x1), Math.Abs(y2 - y1), 0));
			}
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = new Vector2(1, 1);
		internal override void Local(out Vector2 min, out Vector2 max) { min = offset - size / 2; max = offset + size / 2; }
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius { get; set; } = 0.5f;
		/// <summary>
		/// Contacts, landing and raycasts treat the circle as its bounding square, unlike Unity,
		/// which uses a round shape.
		/// </summary>
		internal override void Local(out Vector2 min, out Vector2 max) { min = offset - new Vector2(radius, radius); max = offset + new Vector2(radius, radius); }
	}

	public class PolygonCollider2D : Collider2D
	{
		Vector2[] path = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };
		/// <summary>
		/// The index is ignored and only one path exists, where Unity keeps pathCount paths.
		/// </summary>
		public Vector2[] GetPath(int index) { return (Vector2[])path.Clone(); }
		public void SetPath(int index, Vector2[] points) { path = (Vector2[])points.Clone(); }
		internal override void Local(out Vector2 min, out Vector2 max)
		{
			min = new Vector2(float.MaxValue, float.MaxValue); max = -min;
			foreach (var v in path) { min = new Vector2(Math.Min(min.x, v.x), Math.Min(min.y, v.y)); max = new Vector2(Math.Max(max.x, v.x), Math.Max(max.y, v.y)); }
			if (path.Length == 0) min = max = Vector2.zero;
			min += offset; max += offset;
		}
	}

	public class Rigidbody2D : Component
	{
		public bool isKinematic { get; set; }
		public float gravityScale { get; set; } = 1f;
		public float mass { get; set; } = 1f;
		public Vector2 velocity { get; set; }
		internal Vector2 pos;
		internal Vector3 local;
		internal int seen = -1;

		/// <summary>
		/// Force mode changes velocity at once by force/mass times Time.deltaTime, whereas Unity
		/// applies forces during its next physics step.
		/// </summary>
		public void AddForce(Vector2 force, ForceMode2D mode) { velocity += force / mass * (mode == ForceMode2D.Impulse ? 1f : Time.deltaTime); }
	}

	public class Collision2D
	{
		public Collider2D collider { get; }
		public Rigidbody2D rigidbody { get; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
		internal Collision2D(Collider2D other) { collider = other; rigidbody = other.attachedRigidbody; }
	}

	public class PointEffector2D : Behaviour
	{
		public float forceMagnitude { get; set; }
	}

	public class WheelJoint2D : Behaviour
	{
		public bool useMotor { get; set; }
	}

	public static class Physics2D
	{
		/// <summary>
		/// Gravity is fixed here, while Unity's Physics2D.gravity is settable and defaults to (0,
		/// -9.81).
		/// </summary>
		const float Gravity = -9.81f;
		static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
		static int frame;

		internal static Vector3 WorldScale(Transform t)
		{
			Vector3 s = t.localScale;
			for (var p = t.parent; p != null; p = p.parent) s = new Vector3(s.x * p.localScale.x, s.y * p.localScale.y, s.z * p.localScale.z);
			return s;
		}

		static List<T> Live<T>() where T : Component
		{
			var list = new List<T>();
			foreach (var c in Component.all) if (c is T x && c.live) list.Add(x);
			return list;
		}

		static bool Touch(Bounds a, Bounds b, float slack)
		{
			return a.min.x <= b.max.x + slack && b.min.x <= a.max.x + slack && a.min.y <= b.max.y + slack && b.min.y <= a.max.y + slack;
		}

		static bool Dynamic(Rigidbody2D r) { return r != null && !r.isKinematic; }

		// Once a frame: point effectors push, dynamic bodies fall and land, then contacts raise their messages.
		internal static void Simulate(float dt)
		{
			frame++;
			var cols = Live<Collider2D>();
			var owner = new Dictionary<Collider2D, Rigidbody2D>();
			foreach (var c in cols) owner[c] = c.attachedRigidbody;
			var bodies = Live<Rigidbody2D>().FindAll(Dynamic);
			bodies.Sort((a, b) => a.transform.position.y.CompareTo(b.transform.position.y));

			foreach (var e in Live<PointEffector2D>())
				foreach (var area in cols)
					if (area.isTrigger && area.gameObject == e.gameObject)
						foreach (var r in bodies)
							if (cols.Exists(c => owner[c] == r && Touch(c.bounds, area.bounds, 0)))
								r.velocity += ((Vector2)(r.transform.position - area.bounds.center)).normalized * (e.forceMagnitude / r.mass * dt);

			foreach (var r in bodies) Step(r, cols, owner, dt);

			var now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < cols.Count; i++)
				for (int j = i + 1; j < cols.Count; j++)
				{
					Collider2D a = cols[i], b = cols[j];
					Rigidbody2D ra = owner[a], rb = owner[b];
					if (ra != null && ra == rb) continue;
					bool trigger = a.isTrigger || b.isTrigger;
					if (trigger ? ra == null && rb == null : !Dynamic(ra) && !Dynamic(rb)) continue;
					if (Touch(a.bounds, b.bounds, 0.001f)) now.Add((a, b));
				}
			foreach (var p in now)
			{
				bool was = contacts.Contains(p) || contacts.Contains((p.Item2, p.Item1));
				// A continuing collision sends no message here, unlike Unity, which sends
				// OnCollisionStay2D every step.
				if (p.Item1.isTrigger || p.Item2.isTrigger) { if (was) Both(p, "OnTriggerStay2D", false); else Both(p, "OnTriggerEnter2D", false); }
				else if (!was) Both(p, "OnCollisionEnter2D", true);
			}
			foreach (var p in contacts)
				if (!now.Contains(p) && !now.Contains((p.Item2, p.Item1)))
					Both(p, p.Item1.isTrigger || p.Item2.isTrigger ? "OnTriggerExit2D" : "OnCollisionExit2D", !(p.Item1.isTrigger || p.Item2.isTrigger));
			contacts = now;
		}

		static void Both((Collider2D, Collider2D) p, string message, bool collision)
		{
			Send(p.Item1, p.Item2, message, collision);
			Send(p.Item2, p.Item1, message, collision);
		}

		// To the collider's object and, if elsewhere, its body's object, as SendMessage does.
		static void Send(Collider2D to, Collider2D other, string message, bool collision)
		{
			if (to == null || other == null) return;
			object arg = collision ? new Collision2D(other) : (object)other;
			to.gameObject.Message(message, arg, SendMessageOptions.DontRequireReceiver, false);
			var r = to.attachedRigidbody;
			if (r != null && r.gameObject != to.gameObject) r.gameObject.Message(message, arg, SendMessageOptions.DontRequireReceiver, false);
		}

		// Falls under gravity and is pushed out of the solid colliders it overlaps, landing on top of what was below it.
		static void Step(Rigidbody2D r, List<Collider2D> cols, Dictionary<Collider2D, Rigidbody2D> owner, float dt)
		{
			var t = r.transform;
			if (r.seen != frame - 1 || t.localPosition != r.local) r.pos = t.position;
			r.velocity += new Vector2(0, Gravity * r.gravityScale * dt);
			Vector2 move = r.velocity * dt;
			r.pos += move;
			t.position = new Vector3(r.pos.x, r.pos.y, t.position.z);
			foreach (var c in cols)
				if (owner[c] == r && !c.isTrigger)
					foreach (var o in cols)
					{
						if (o.isTrigger || owner[o] == r) continue;
						Bounds a = c.bounds, s = o.bounds;
						if (!Touch(a, s, -0.0001f)) continue;
						Vector2 d;
						if (a.min.y - move.y >= s.max.y - 0.001f) { d = new Vector2(0, s.max.y - a.min.y); r.velocity = new Vector2(r.velocity.x, 0); }
						else if (a.max.y - move.y <= s.min.y + 0.001f) { d = new Vector2(0, s.min.y - a.max.y); r.velocity = new Vector2(r.velocity.x, 0); }
						else { d = new Vector2(a.center.x < s.center.x ? s.min.x - a.max.x : s.max.x - a.min.x, 0); r.velocity = new Vector2(0, r.velocity.y); }
						r.pos += d;
						t.position = new Vector3(r.pos.x, r.pos.y, t.position.z);
					}
			r.local = t.localPosition;
			r.seen = frame;
		}

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
		{
			// Only collider and point are filled in here.
			var hit = new RaycastHit2D();
			float best = float.MaxValue;
			foreach (var c in Live<Collider2D>())
			{
				var b = c.bounds;
				float near = 0, far = float.MaxValue;
				bool miss = false;
				for (int k = 0; k < 2 && !miss; k++)
				{
					float o = k == 0 ? origin.x : origin.y, d = k == 0 ? direction.x : direction.y, lo = k == 0 ? b.min.x : b.min.y, hi = k == 0 ? b.max.x : b.max.y;
					if (Math.Abs(d) < 1e-9f) { miss = o < lo || o > hi; continue; }
					float t1 = (lo - o) / d, t2 = (hi - o) / d;
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
					miss = near > far;
				}
				if (miss || near >= best) continue;
				best = near;
				hit.collider = c;
				hit.point = origin + direction * near;
			}
			return hit;
		}

		public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB)
		{
			var area = new Bounds((Vector3)((pointA + pointB) / 2), new Vector3(Math.Abs(pointA.x - pointB.x), Math.Abs(pointA.y - pointB.y), 0));
			return Live<Collider2D>().FindAll(c => Touch(c.bounds, area, 0)).ToArray();
		}
	}
}
