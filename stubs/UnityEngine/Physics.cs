// Stand-in for Unity's physics, plain: Rigidbody keeps velocity and moves by it and gravity each fixed step;
// ray casts test enabled box, sphere and capsule colliders as axis-aligned boxes and spheres. Contacts are
// overlapping bounds: trigger and collision messages, a moving body kept out of solid colliders that don't fall.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse }

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public float mass = 1f, drag;
		public bool useGravity = true, freezeRotation;
		bool kinematic;
		// A body made kinematic keeps no velocity: let go, it starts from rest.
		public bool isKinematic { get { return kinematic; } set { if (value) velocity = angularVelocity = Vector3.zero; kinematic = value; } }

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z)); }
		public void AddForce(Vector3 force, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force: velocity += force * (Time.fixedDeltaTime / mass); break;
				case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				default: velocity += force; break;
			}
		}
		public void AddTorque(float x, float y, float z) { AddTorque(new Vector3(x, y, z)); }
		/// <summary>
		/// Torque is divided by mass here; Unity divides it by the body's inertia tensor.
		/// </summary>
		public void AddTorque(Vector3 torque) { angularVelocity += torque * (Time.fixedDeltaTime / mass); }

		internal void Step(float dt)
		{
			if (isKinematic || !gameObject.activeInHierarchy) return;
			if (useGravity) velocity += Physics.gravity * dt;
			if (drag > 0) velocity *= Math.Max(0f, 1f - drag * dt);
			// Only the position moves: angularVelocity and freezeRotation are never applied, so a
			// body keeps whatever rotation a script gives it; Unity turns the body by its angular
			// velocity each step.
			transform.position += velocity * dt;
		}
	}

	public class Collider : Component
	{
		bool isEnabled = true;
		public bool enabled { get { return isEnabled; } set { isEnabled = value; if (!value) Physics.Forget(); } }
		public bool isTrigger;
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		internal virtual bool Hit(Ray ray, out float distance) { return Physics.RayBox(ray, bounds, out distance); }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.TransformPoint(center), new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)));
			}
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
		public override Bounds bounds { get { float r = WorldRadius; return new Bounds(transform.TransformPoint(center), new Vector3(2 * r, 2 * r, 2 * r)); } }
		internal override bool Hit(Ray ray, out float distance)
		{
			Vector3 oc = ray.origin - transform.TransformPoint(center);
			float r = WorldRadius;
			float b = Vector3.Dot(oc, ray.direction), c = oc.sqrMagnitude - r * r;
			float disc = b * b - c;
			distance = 0;
			if (disc < 0) return false;
			float t = -b - (float)Math.Sqrt(disc);
			if (t < 0) t = -b + (float)Math.Sqrt(disc);
			distance = Math.Max(0f, t);
			return t >= 0;
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, height = 2f;
		public int direction = 1;
		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				Vector3 size = new Vector3(2 * radius, 2 * radius, 2 * radius);
				size[direction] = Math.Max(height, 2 * radius);
				return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z))));
			}
		}
	}

	/// <summary>
	/// Derives from Collider in this stub, so FindObjectsOfType&lt;Collider&gt; finds it and ray
	/// casts and contacts treat it as a zero-size box at its object's position; in Unity,
	/// BoxCollider2D derives from Collider2D and never takes part in 3D queries.
	/// </summary>
	public class BoxCollider2D : Collider { }

	public struct Ray
	{
		public Vector3 origin;
		Vector3 dir;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; dir = direction.normalized; }
		public Vector3 direction { get { return dir; } set { dir = value.normalized; } }
		public Vector3 GetPoint(float distance) { return origin + dir * distance; }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public struct ContactPoint
	{
		public Vector3 point, normal;
		public Collider thisCollider, otherCollider;
	}

	/// <summary>What OnCollisionEnter/Stay/Exit receive.</summary>
	public class Collision
	{
		public Collision() { }
		public Collision(Collider collider) { this.collider = collider; }
		public Collider collider;
		public ContactPoint[] contacts = new ContactPoint[0];
		public Vector3 relativeVelocity;
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
	}

	public struct LayerMask
	{
		public static int NameToLayer(string layerName) { int i = Physics.Layers.IndexOf(layerName); return i; }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		public const int DefaultRaycastLayers = -5;
		/// <summary>The project's layer names by index (Unity's built-in ones, then the game's).</summary>
		public static readonly List<string> Layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Player", "Monster", "Ground" };
		static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();

		// The pairs of colliders touching after the last step (true: a trigger pair), and what each body stands on.
		static Dictionary<(Collider, Collider), bool> contacts = new Dictionary<(Collider, Collider), bool>();
		static readonly Dictionary<Rigidbody, (Collider on, Vector3 at, Vector3 rider)> standing = new Dictionary<Rigidbody, (Collider, Vector3, Vector3)>();

		internal static void Reset() { ignored.Clear(); contacts.Clear(); standing.Clear(); }

		static bool Moves(Rigidbody r) { return r != null && !r.isKinematic; }
		static bool Falls(Rigidbody r) { return Moves(r) && r.useGravity; }
		static bool Live(Collider c) { return c != null && c.enabled && c.gameObject.activeInHierarchy; }

		internal static void Step(float dt)
		{
			// A body standing on a collider moves with it, unless a script has put it elsewhere since.
			var riders = standing.Where(s => Live(s.Value.on) && Moves(s.Key) && s.Key.transform.position == s.Value.rider).ToArray();
			standing.Clear();
			foreach (Rigidbody r in Object.FindObjectsOfType<Rigidbody>()) r.Step(dt);
			foreach (var s in riders) s.Key.transform.position += s.Value.on.bounds.center - s.Value.at;

			Collider[] all = Object.FindObjectsOfType<Collider>().Where(Live).ToArray();
			var now = new Dictionary<(Collider, Collider), bool>();
			for (int i = 0; i < all.Length; i++)
				for (int j = i + 1; j < all.Length; j++)
				{
					Collider a = all[i], b = all[j];
					Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					if ((ra == null && rb == null) || ra == rb || GetIgnoreCollision(a, b)) continue;
					bool trigger = a.isTrigger || b.isTrigger;
					if (!trigger && !Moves(ra) && !Moves(rb)) continue;
					if (!Overlap(a.bounds, b.bounds)) continue;
					if (!trigger)
					{
						// Of two bodies that don't fall, the upper one rides the other.
						bool pushA = Moves(ra) && !Falls(rb), pushB = Moves(rb) && !Falls(ra);
						if (pushA && pushB) pushA = a.bounds.center.y >= b.bounds.center.y;
						if (pushA) KeepOut(ra, a, b);
						else if (pushB) KeepOut(rb, b, a);
					}
					now[(a, b)] = trigger;
				}

			foreach (Rigidbody r in standing.Keys.ToArray()) standing[r] = (standing[r].on, standing[r].at, r.transform.position);
			Dictionary<(Collider, Collider), bool> before = contacts;
			contacts = now;
			foreach (var pair in now)
			{
				Collider a = pair.Key.Item1, b = pair.Key.Item2;
				string phase = before.ContainsKey((a, b)) || before.ContainsKey((b, a)) ? "Stay" : "Enter";
				Send(a, b, pair.Value, phase);
			}
			foreach (var pair in before)
			{
				Collider a = pair.Key.Item1, b = pair.Key.Item2;
				if (!now.ContainsKey((a, b)) && !now.ContainsKey((b, a))) Send(a, b, pair.Value, "Exit");
			}
		}

		// Colliders touch within Unity's default contact offset, so a body resting on a surface stays in contact.
		const float ContactOffset = 0.01f;
		static bool Overlap(Bounds a, Bounds b)
		{
			Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
			for (int i = 0; i < 3; i++)
				if (amin[i] >= bmax[i] + ContactOffset || amax[i] <= bmin[i] - ContactOffset) return false;
			return true;
		}

		// Pushes the body of c out of the solid other the shortest way (across x or y: the game is drawn in that plane),
		// drops its velocity into the surface, and has it stand on other when pushed up.
		static void KeepOut(Rigidbody body, Collider c, Collider other)
		{
			Bounds a = c.bounds, b = other.bounds;
			float up = b.max.y - a.min.y, down = a.max.y - b.min.y, right = b.max.x - a.min.x, left = a.max.x - b.min.x;
			float least = Math.Min(Math.Min(up, down), Math.Min(right, left));
			Vector3 v = body.velocity;
			float depth = Math.Max(least, 0);
			if (least == up) { body.transform.position += Vector3.up * depth; v.y = Math.Max(v.y, 0); standing[body] = (other, b.center, Vector3.zero); }
			else if (least == down) { body.transform.position += Vector3.down * depth; v.y = Math.Min(v.y, 0); }
			else if (least == right) { body.transform.position += Vector3.right * depth; v.x = Math.Max(v.x, 0); }
			else { body.transform.position += Vector3.left * depth; v.x = Math.Min(v.x, 0); }
			body.velocity = v;
		}

		// OnTrigger/OnCollision + phase to both sides: to each collider's object and, where it differs, its rigidbody's.
		static void Send(Collider a, Collider b, bool trigger, string phase)
		{
			Send(a, b, trigger, phase, a.attachedRigidbody, b.attachedRigidbody);
			Send(b, a, trigger, phase, b.attachedRigidbody, a.attachedRigidbody);
		}

		static void Send(Collider to, Collider other, bool trigger, string phase, Rigidbody body, Rigidbody otherBody)
		{
			if (!Live(to) || other == null || (phase != "Exit" && !Live(other))) return;
			object message = other;
			if (!trigger)
			{
				Bounds a = to.bounds, b = other.bounds;
				Vector3 normal = a.center.y >= b.max.y - 0.01f ? Vector3.up : a.center.y <= b.min.y + 0.01f ? Vector3.down : a.center.x < b.center.x ? Vector3.left : Vector3.right;
				Vector3 point = new Vector3(Mathf.Clamp(a.center.x, b.min.x, b.max.x), Mathf.Clamp(a.center.y, b.min.y, b.max.y), a.center.z);
				message = new Collision(other)
				{
					contacts = new[] { new ContactPoint { point = point, normal = normal, thisCollider = to, otherCollider = other } },
					relativeVelocity = (body != null ? body.velocity : Vector3.zero) - (otherBody != null ? otherBody.velocity : Vector3.zero)
				};
			}
			string name = (trigger ? "OnTrigger" : "OnCollision") + phase;
			to.gameObject.SendMessage(name, message, SendMessageOptions.DontRequireReceiver);
			if (body != null && body.gameObject != to.gameObject)
				body.gameObject.SendMessage(name, message, SendMessageOptions.DontRequireReceiver);
		}

		public static void IgnoreCollision(Collider a, Collider b) { IgnoreCollision(a, b, true); }
		public static void IgnoreCollision(Collider a, Collider b, bool ignore)
		{
			if (ignore) { ignored.Add((a, b)); ignored.Add((b, a)); }
			else { ignored.Remove((a, b)); ignored.Remove((b, a)); }
		}
		public static bool GetIgnoreCollision(Collider a, Collider b) { return ignored.Contains((a, b)); }
		// A collider switched off (disabled, or its object made inactive) loses the pairs it ignored.
		internal static void Forget() { ignored.RemoveWhere(p => !Live(p.Item1) || !Live(p.Item2)); }

		internal static bool RayBox(Ray ray, Bounds b, out float distance)
		{
			float tmin = 0f, tmax = float.MaxValue;
			distance = 0;
			for (int i = 0; i < 3; i++)
			{
				float o = ray.origin[i], d = ray.direction[i], lo = b.min[i], hi = b.max[i];
				if (Math.Abs(d) < 1e-8f)
				{
					if (o < lo || o > hi) return false;
					continue;
				}
				float t1 = (lo - o) / d, t2 = (hi - o) / d;
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
				tmin = Math.Max(tmin, t1);
				tmax = Math.Min(tmax, t2);
				if (tmin > tmax) return false;
			}
			distance = tmin;
			return true;
		}

		public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray, float.PositiveInfinity, DefaultRaycastLayers); }
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
		{
			var hits = new List<RaycastHit>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				if (c.Hit(ray, out float d) && d <= maxDistance)
					hits.Add(new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) });
			}
			// Hits come back sorted nearest first here; Unity leaves the order of RaycastAll's
			// results undefined.
			return hits.OrderBy(h => h.distance).ToArray();
		}

		public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, float.PositiveInfinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) { return Raycast(ray, out hit, maxDistance, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
		{
			RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
			hit = hits.FirstOrDefault();
			return hits.Length > 0;
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance) { return Raycast(new Ray(origin, direction), out hit, maxDistance); }
	}
}
