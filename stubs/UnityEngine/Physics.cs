// Stand-in for Unity's physics: box (possibly rotated), sphere and capsule colliders, and the queries the scripts make
// against the colliders of the scene's active objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	// One surface the CharacterController touched during a Move.
	public class ControllerColliderHit
	{
		public CharacterController controller;
		public Collider collider;
		public Vector3 point, normal, moveDirection;
		public float moveLength;
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}

	public abstract class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public abstract Bounds bounds { get; }

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			return RayHit(ray.origin, ray.direction, distance, out hitInfo);
		}

		// The nearest entry of the ray into the shape; a ray that starts inside does not hit.
		internal abstract bool RayHit(Vector3 origin, Vector3 direction, float maxDistance, out RaycastHit hit);
		// The point of the shape nearest to p (p itself when inside).
		internal abstract Vector3 ClosestPoint(Vector3 p);

		// The points of segment a-b and of the shape nearest each other.
		internal virtual void Closest(Vector3 a, Vector3 b, out Vector3 onSegment, out Vector3 onShape)
		{
			onSegment = a;
			onShape = ClosestPoint(a);
			for (int i = 0; i < 12; i++)
			{
				onSegment = Physics.ClosestOnSegment(a, b, onShape);
				onShape = ClosestPoint(onSegment);
			}
		}

		internal Vector3 WorldCenter(Vector3 center) { return transform.position + transform.rotation * Vector3.Scale(center, transform.lossyScale); }
		internal static float MaxAbs(Vector3 v) { return Mathf.Max(Mathf.Abs(v.x), Mathf.Max(Mathf.Abs(v.y), Mathf.Abs(v.z))); }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		Vector3 Half { get { Vector3 s = transform.lossyScale; return new Vector3(Mathf.Abs(s.x * size.x), Mathf.Abs(s.y * size.y), Mathf.Abs(s.z * size.z)) * 0.5f; } }

		public override Bounds bounds
		{
			get
			{
				Quaternion r = transform.rotation;
				Vector3 h = Half, ax = r * Vector3.right, ay = r * Vector3.up, az = r * Vector3.forward;
				Vector3 e = new Vector3(
					Mathf.Abs(ax.x) * h.x + Mathf.Abs(ay.x) * h.y + Mathf.Abs(az.x) * h.z,
					Mathf.Abs(ax.y) * h.x + Mathf.Abs(ay.y) * h.y + Mathf.Abs(az.y) * h.z,
					Mathf.Abs(ax.z) * h.x + Mathf.Abs(ay.z) * h.y + Mathf.Abs(az.z) * h.z);
				return new Bounds(WorldCenter(center), e * 2f);
			}
		}

		// Slab test in the box's own frame; the face coordinate of the hit is set exactly.
		internal override bool RayHit(Vector3 origin, Vector3 direction, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Quaternion r = transform.rotation, inv = Quaternion.Inverse(r);
			Vector3 c = WorldCenter(center), h = Half;
			Vector3 o = inv * (origin - c), d = inv * direction.normalized;
			float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
			int axis = -1;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(d[i]) < 1e-12f)
				{
					if (o[i] < -h[i] || o[i] > h[i]) return false;
					continue;
				}
				float t1 = (-h[i] - o[i]) / d[i], t2 = (h[i] - o[i]) / d[i];
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
				if (t1 > tNear) { tNear = t1; axis = i; }
				if (t2 < tFar) tFar = t2;
				if (tNear > tFar) return false;
			}
			if (axis < 0 || tNear < 0f || tNear > maxDistance) return false;
			Vector3 local = o + d * tNear, n = Vector3.zero;
			local[axis] = d[axis] > 0 ? -h[axis] : h[axis];
			n[axis] = d[axis] > 0 ? -1f : 1f;
			hit.point = c + r * local;
			hit.normal = r * n;
			hit.distance = tNear;
			hit.collider = this;
			return true;
		}

		internal override Vector3 ClosestPoint(Vector3 p)
		{
			Quaternion r = transform.rotation;
			Vector3 c = WorldCenter(center), h = Half, l = Quaternion.Inverse(r) * (p - c);
			for (int i = 0; i < 3; i++) l[i] = Mathf.Clamp(l[i], -h[i], h[i]);
			return c + r * l;
		}

		// The outward normal of the face nearest to a point on or in the box.
		internal Vector3 FaceNormal(Vector3 p)
		{
			Quaternion r = transform.rotation;
			Vector3 h = Half, l = Quaternion.Inverse(r) * (p - WorldCenter(center)), n = Vector3.zero;
			int axis = 0; float best = float.PositiveInfinity;
			for (int i = 0; i < 3; i++) { float gap = h[i] - Mathf.Abs(l[i]); if (gap < best) { best = gap; axis = i; } }
			n[axis] = l[axis] >= 0 ? 1f : -1f;
			return r * n;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		float WorldRadius { get { return radius * MaxAbs(transform.lossyScale); } }
		public override Bounds bounds { get { return new Bounds(WorldCenter(center), Vector3.one * WorldRadius * 2f); } }
		internal override bool RayHit(Vector3 origin, Vector3 direction, float maxDistance, out RaycastHit hit)
		{
			return Physics.RaySphere(this, origin, direction, maxDistance, WorldCenter(center), WorldRadius, out hit);
		}
		internal override Vector3 ClosestPoint(Vector3 p)
		{
			Vector3 c = WorldCenter(center), d = p - c;
			float r = WorldRadius;
			return d.magnitude <= r ? p : c + d.normalized * r;
		}
		internal override void Closest(Vector3 a, Vector3 b, out Vector3 onSegment, out Vector3 onShape)
		{
			onSegment = Physics.ClosestOnSegment(a, b, WorldCenter(center));
			onShape = ClosestPoint(onSegment);
		}
	}

	[Flags]
	public enum CollisionFlags { None = 0, Sides = 1, CollidedSides = 1, Above = 2, CollidedAbove = 2, Below = 4, CollidedBelow = 4 }

	// The character's capsule, standing along the object's up axis.
	public class CharacterController : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;
		public float slopeLimit = 45f;
		public float stepOffset = 0.3f;
		public CollisionFlags collisionFlags { get; private set; }
		public bool isGrounded { get { return (collisionFlags & CollisionFlags.Below) != 0; } }
		public Vector3 velocity { get; private set; }

		// Moves in steps of half the radius; at each step the capsule is pushed out of the solid colliders it
		// entered and the rest of the motion slides along them. Each surface touched gets one
		// OnControllerColliderHit, the ground last.
		public CollisionFlags Move(Vector3 motion)
		{
			// slopeLimit and stepOffset are never read in this stub's Move, so the capsule neither
			// climbs steps nor stops on steep slopes, unlike Unity's CharacterController, which
			// does both.
			Vector3 start = transform.position, position = start;
			float r = WorldRadius;
			Bounds swept = bounds;
			swept.Encapsulate(new Bounds(swept.center + motion, swept.size));
			swept.extents += Vector3.one * r;
			List<Collider> solids = new List<Collider>();
			foreach (Collider c in Physics.Colliders(~0))
				if (c != this && !c.isTrigger && Physics.Intersects(c.bounds, swept)) solids.Add(c);
			CollisionFlags flags = CollisionFlags.None;
			List<ControllerColliderHit> hits = new List<ControllerColliderHit>();
			int steps = Mathf.Max(1, Mathf.CeilToInt(motion.magnitude / Mathf.Max(r * 0.5f, 0.01f)));
			Vector3 step = motion / steps;
			for (int i = 0; i < steps; i++)
			{
				position += step;
				for (int pass = 0; pass < 4; pass++)
				{
					bool pushed = false;
					foreach (Collider c in solids)
					{
						Vector3 a, b, onSegment, onShape;
						Segment(position, out a, out b);
						c.Closest(a, b, out onSegment, out onShape);
						Vector3 away = onSegment - onShape;
						float distance = away.magnitude;
						if (distance >= r) continue;
						Vector3 normal = distance > 1e-5f ? away / distance : c is BoxCollider ? ((BoxCollider)c).FaceNormal(onSegment) : Vector3.up;
						position += normal * (r - distance + 1e-4f);
						float into = Vector3.Dot(step, normal);
						if (into < 0f) step -= normal * into;
						CollisionFlags flag = normal.y > 0.05f ? CollisionFlags.Below : normal.y < -0.05f ? CollisionFlags.Above : CollisionFlags.Sides;
						flags |= flag;
						hits.RemoveAll(h => h.collider == c);
						hits.Add(new ControllerColliderHit { controller = this, collider = c, point = onShape, normal = normal, moveDirection = motion.normalized, moveLength = motion.magnitude });
						pushed = true;
					}
					if (!pushed) break;
				}
			}
			transform.position = position;
			collisionFlags = flags;
			velocity = Time.deltaTime > 0f ? (position - start) / Time.deltaTime : Vector3.zero;
			hits.Sort((x, y) => x.normal.y.CompareTo(y.normal.y));
			foreach (ControllerColliderHit hit in hits) SendMessage("OnControllerColliderHit", hit, SendMessageOptions.DontRequireReceiver);
			return flags;
		}

		internal float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.z)); } }
		internal void Segment(out Vector3 a, out Vector3 b) { Segment(transform.position, out a, out b); }
		void Segment(Vector3 position, out Vector3 a, out Vector3 b)
		{
			Vector3 c = position + transform.rotation * Vector3.Scale(center, transform.lossyScale), up = transform.up;
			float half = Mathf.Max(0f, height * Mathf.Abs(transform.lossyScale.y) * 0.5f - WorldRadius);
			a = c - up * half; b = c + up * half;
		}
		public override Bounds bounds
		{
			get
			{
				Vector3 a, b; Segment(out a, out b);
				Vector3 r = Vector3.one * WorldRadius;
				Bounds bb = new Bounds((a + b) * 0.5f, Vector3.zero);
				bb.Encapsulate(Vector3.Min(a, b) - r); bb.Encapsulate(Vector3.Max(a, b) + r);
				return bb;
			}
		}
		internal override bool RayHit(Vector3 origin, Vector3 direction, float maxDistance, out RaycastHit hit)
		{
			Vector3 a, b; Segment(out a, out b);
			float r = WorldRadius;
			hit = new RaycastHit();
			if ((origin - Physics.ClosestOnSegment(a, b, origin)).magnitude < r) return false;
			// March across the capsule's bounds to the surface, then refine: the capsule is convex, so the first
			// entry is found.
			Vector3 d = direction.normalized;
			float step = Mathf.Max(r * 0.25f, 0.01f), t, leave;
			if (!Physics.Slab(bounds, origin, d, out t, out leave)) return false;
			t = Mathf.Max(t, 0f);
			while (t <= Mathf.Min(maxDistance, leave + step))
			{
				Vector3 p = origin + d * t;
				if ((p - Physics.ClosestOnSegment(a, b, p)).magnitude <= r)
				{
					float lo = Mathf.Max(0f, t - step), hi = t;
					for (int i = 0; i < 30; i++)
					{
						float mid = (lo + hi) * 0.5f; Vector3 m = origin + d * mid;
						if ((m - Physics.ClosestOnSegment(a, b, m)).magnitude <= r) hi = mid; else lo = mid;
					}
					hit.distance = hi;
					hit.point = origin + d * hi;
					hit.normal = (hit.point - Physics.ClosestOnSegment(a, b, hit.point)).normalized;
					hit.collider = this;
					return true;
				}
				t += step;
			}
			return false;
		}
		internal override Vector3 ClosestPoint(Vector3 p)
		{
			Vector3 a, b; Segment(out a, out b);
			Vector3 s = Physics.ClosestOnSegment(a, b, p), d = p - s;
			float r = WorldRadius;
			return d.magnitude <= r ? p : s + d.normalized * r;
		}
	}

	public static class Physics
	{
		const int DefaultRaycastLayers = ~(1 << 2);

		internal static bool Intersects(Bounds a, Bounds b)
		{
			Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
			return amin.x <= bmax.x && amax.x >= bmin.x && amin.y <= bmax.y && amax.y >= bmin.y && amin.z <= bmax.z && amax.z >= bmin.z;
		}

		// Each frame: OnTriggerEnter and OnTriggerExit between trigger colliders and character controllers, sent to both.
		static readonly HashSet<KeyValuePair<Collider, Collider>> sTouching = new HashSet<KeyValuePair<Collider, Collider>>();
		/// <summary>
		/// Trigger contacts are checked only between trigger colliders and character controllers,
		/// and once per frame before Update. No OnTriggerStay is sent while a pair stays
		/// overlapping, unlike Unity, which also pairs triggers with rigidbodies and sends
		/// OnTriggerStay.
		/// </summary>
		internal static void Step()
		{
			List<Collider> all = Colliders(~0), triggers = all.FindAll(c => c.isTrigger), bodies = all.FindAll(c => c is CharacterController);
			HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
			foreach (Collider trigger in triggers)
				foreach (Collider body in bodies)
				{
					if (trigger.gameObject == body.gameObject || !Intersects(trigger.bounds, body.bounds)) continue;
					Vector3 a, b;
					((CharacterController)body).Segment(out a, out b);
					if (Overlaps(trigger, a, b, ((CharacterController)body).WorldRadius)) now.Add(new KeyValuePair<Collider, Collider>(trigger, body));
				}
			foreach (KeyValuePair<Collider, Collider> pair in now)
				if (!sTouching.Contains(pair)) Tell(pair, "OnTriggerEnter");
			foreach (KeyValuePair<Collider, Collider> pair in sTouching)
				if (!now.Contains(pair) && pair.Key && pair.Value) Tell(pair, "OnTriggerExit");
			sTouching.Clear();
			sTouching.UnionWith(now);
		}
		static void Tell(KeyValuePair<Collider, Collider> pair, string message)
		{
			pair.Key.SendMessage(message, pair.Value, SendMessageOptions.DontRequireReceiver);
			if (pair.Value) pair.Value.SendMessage(message, pair.Key, SendMessageOptions.DontRequireReceiver);
		}
		internal static void Reset() { sTouching.Clear(); }

		internal static Vector3 ClosestOnSegment(Vector3 a, Vector3 b, Vector3 p)
		{
			Vector3 ab = b - a;
			float len = ab.sqrMagnitude;
			return len < 1e-12f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len);
		}

		internal static bool RaySphere(Collider c, Vector3 origin, Vector3 direction, float maxDistance, Vector3 center, float radius, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Vector3 d = direction.normalized, m = origin - center;
			float b = Vector3.Dot(m, d), cc = m.sqrMagnitude - radius * radius;
			if (cc <= 0f) return false;
			float disc = b * b - cc;
			if (b > 0f || disc < 0f) return false;
			float t = -b - Mathf.Sqrt(disc);
			if (t > maxDistance) return false;
			hit.distance = t;
			hit.point = origin + d * t;
			hit.normal = (hit.point - center).normalized;
			hit.collider = c;
			return true;
		}

		// The enabled colliders of active objects whose layer is in the mask.
		internal static List<Collider> Colliders(int layerMask)
		{
			List<Collider> list = new List<Collider>();
			foreach (GameObject go in Runtime.sObjects)
			{
				if (go.mDestroyed || (layerMask & (1 << go.layer)) == 0 || !go.activeInHierarchy) continue;
				foreach (Component c in go.mComponents)
					if (c is Collider && ((Collider)c).enabled && !c.mDestroyed) list.Add((Collider)c);
			}
			return list;
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Colliders(layerMask))
			{
				RaycastHit h;
				if (c.RayHit(origin, direction, distance, out h)) hits.Add(h);
			}
			// Hits are sorted nearest first here, while Unity's RaycastAll returns its hits in no
			// guaranteed order.
			hits.Sort((x, y) => x.distance.CompareTo(y.distance));
			return hits.ToArray();
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			RaycastHit[] hits = RaycastAll(origin, direction, distance, layerMask);
			hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
			return hits.Length > 0;
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance) { return Raycast(origin, direction, out hitInfo, distance, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Raycast(origin, direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance) { RaycastHit h; return Raycast(origin, direction, out h, distance, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray.origin, ray.direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo)
		{
			return Raycast(start, end - start, out hitInfo, (end - start).magnitude, DefaultRaycastLayers);
		}

		public static bool CheckSphere(Vector3 position, float radius, int layerMask) { return OverlapSphere(position, radius, layerMask).Length > 0; }

		static bool Overlaps(Collider c, Vector3 a, Vector3 b, float radius)
		{
			Vector3 onSegment, onShape;
			c.Closest(a, b, out onSegment, out onShape);
			return (onSegment - onShape).magnitude <= radius;
		}

		// Sweeps the capsule a-b of the radius along the direction; colliders it overlaps at the start are left out.
		public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			Vector3 d = direction.normalized;
			float best = float.PositiveInfinity, step = Mathf.Max(radius * 0.25f, 0.02f);
			foreach (Collider c in Colliders(layerMask))
			{
				if (Overlaps(c, point1, point2, radius)) continue;
				// Only the stretch of the sweep that crosses the collider's bounds is walked.
				Bounds near = c.bounds;
				near.extents += Vector3.one * (radius + (point2 - point1).magnitude * 0.5f);
				float enter, leave;
				if (!Slab(near, (point1 + point2) * 0.5f, d, out enter, out leave) || enter > distance || leave < 0f) continue;
				for (float t = Mathf.Max(enter, 0f) + step; t < Mathf.Min(leave, distance) + step; t += step)
				{
					float tt = Mathf.Min(t, distance);
					if (tt >= best) break;
					if (!Overlaps(c, point1 + d * tt, point2 + d * tt, radius)) continue;
					float lo = tt - step, hi = tt;
					for (int i = 0; i < 24; i++) { float mid = (lo + hi) * 0.5f; if (Overlaps(c, point1 + d * mid, point2 + d * mid, radius)) hi = mid; else lo = mid; }
					Vector3 onSegment, onShape;
					c.Closest(point1 + d * hi, point2 + d * hi, out onSegment, out onShape);
					best = hi;
					hitInfo.distance = hi;
					hitInfo.point = onShape;
					hitInfo.normal = (onSegment - onShape).normalized;
					hitInfo.collider = c;
					break;
				}
			}
			return hitInfo.collider != null;
		}

		// Where a ray enters and leaves a box.
		internal static bool Slab(Bounds box, Vector3 origin, Vector3 d, out float enter, out float leave)
		{
			enter = float.NegativeInfinity; leave = float.PositiveInfinity;
			Vector3 min = box.min, max = box.max;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(d[i]) < 1e-12f) { if (origin[i] < min[i] || origin[i] > max[i]) return false; continue; }
				float t1 = (min[i] - origin[i]) / d[i], t2 = (max[i] - origin[i]) / d[i];
				enter = Mathf.Max(enter, Mathf.Min(t1, t2));
				leave = Mathf.Min(leave, Mathf.Max(t1, t2));
			}
			return enter <= leave;
		}

		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return CapsuleCast(origin, origin, radius, direction, out hitInfo, distance, layerMask);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius) { return OverlapSphere(position, radius, ~0); }
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			List<Collider> found = new List<Collider>();
			foreach (Collider c in Colliders(layerMask))
				if ((c.ClosestPoint(position) - position).magnitude <= radius) found.Add(c);
			return found.ToArray();
		}
	}
}
