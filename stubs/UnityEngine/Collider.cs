// Stand-in for UnityEngine's Collider, BoxCollider, SphereCollider and CapsuleCollider (world shapes and bounds, no solver).
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		public bool isTrigger;

		/// <summary>World-space axis-aligned box around the collider's shape.</summary>
		public Bounds bounds
		{
			// This box is computed whether or not the collider is enabled and its object active;
			// Unity returns an empty box for a disabled collider or an inactive object.
			get { return GetWorldShape().GetBounds(); }
		}

		/// <summary>The Rigidbody on this object or on the nearest parent that has one.</summary>
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody rb = t.GetComponent<Rigidbody>();
					if (rb != null)
						return rb;
				}
				return null;
			}
		}

		// Stand-in internal: the collider's shape in world space. A bare Collider is a point.
		internal virtual PhysicsShape GetWorldShape()
		{
			return PhysicsShape.Capsule(transform.position, transform.position, 0f);
		}

		// Stand-in internal: principal moments of inertia (body-local axes) for a body of this shape.
		internal virtual Vector3 GetLocalInertia(float mass)
		{
			return new Vector3(0.1f, 0.1f, 0.1f) * mass;
		}

		// Stand-in internal: the shape's centre in the (unscaled) local frame of its transform.
		internal virtual Vector3 GetScaledCenter()
		{
			return Vector3.zero;
		}

		internal static float MaxAbs(float a, float b)
		{
			return Math.Max(Math.Abs(a), Math.Abs(b));
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override PhysicsShape GetWorldShape()
		{
			Transform t = transform;
			Quaternion r = t.rotation;
			Vector3 s = t.lossyScale;
			Vector3 half = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) * 0.5f;
			return PhysicsShape.Box(t.TransformPoint(center), r * Vector3.right, r * Vector3.up, r * Vector3.forward, half);
		}

		internal override Vector3 GetLocalInertia(float mass)
		{
			Vector3 s = transform.lossyScale;
			float x = size.x * s.x, y = size.y * s.y, z = size.z * s.z;
			return new Vector3(y * y + z * z, x * x + z * z, x * x + y * y) * (mass / 12f);
		}

		internal override Vector3 GetScaledCenter()
		{
			return Vector3.Scale(center, transform.lossyScale);
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		internal float WorldRadius()
		{
			Vector3 s = transform.lossyScale;
			return Math.Abs(radius) * MaxAbs(MaxAbs(s.x, s.y), s.z);
		}

		internal override PhysicsShape GetWorldShape()
		{
			Vector3 c = transform.TransformPoint(center);
			return PhysicsShape.Capsule(c, c, WorldRadius());
		}

		internal override Vector3 GetLocalInertia(float mass)
		{
			float r = WorldRadius();
			float i = 0.4f * mass * r * r;
			return new Vector3(i, i, i);
		}

		internal override Vector3 GetScaledCenter()
		{
			return Vector3.Scale(center, transform.lossyScale);
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public float height = 2f;
		/// <summary>0 = X, 1 = Y, 2 = Z axis of the transform.</summary>
		public int direction = 1;

		void WorldSize(out float r, out float h, out Vector3 localAxis)
		{
			Vector3 s = transform.lossyScale;
			if (direction == 0)
			{
				localAxis = Vector3.right;
				r = Math.Abs(radius) * MaxAbs(s.y, s.z);
				h = Math.Abs(height * s.x);
			}
			else if (direction == 2)
			{
				localAxis = Vector3.forward;
				r = Math.Abs(radius) * MaxAbs(s.x, s.y);
				h = Math.Abs(height * s.z);
			}
			else
			{
				localAxis = Vector3.up;
				r = Math.Abs(radius) * MaxAbs(s.x, s.z);
				h = Math.Abs(height * s.y);
			}
		}

		internal override PhysicsShape GetWorldShape()
		{
			float r, h;
			Vector3 localAxis;
			WorldSize(out r, out h, out localAxis);
			Vector3 c = transform.TransformPoint(center);
			float halfSeg = Math.Max(0f, h * 0.5f - r);
			Vector3 axis = transform.rotation * localAxis;
			return PhysicsShape.Capsule(c - axis * halfSeg, c + axis * halfSeg, r);
		}

		internal override Vector3 GetLocalInertia(float mass)
		{
			// Solid cylinder of the capsule's radius and full height.
			float r, h;
			Vector3 localAxis;
			WorldSize(out r, out h, out localAxis);
			// Unity's physics works out a capsule's inertia from the real shape with rounded ends,
			// so these cylinder-based values differ from Unity's for the same mass and size.
			float along = 0.5f * mass * r * r;
			float across = mass * (3f * r * r + h * h) / 12f;
			if (direction == 0)
				return new Vector3(along, across, across);
			if (direction == 2)
				return new Vector3(across, across, along);
			return new Vector3(across, along, across);
		}

		internal override Vector3 GetScaledCenter()
		{
			return Vector3.Scale(center, transform.lossyScale);
		}
	}

	// Stand-in internal: a world-space shape, either an oriented box or a swept sphere
	// (segment p0-p1 with a radius; a sphere has p0 == p1, a point has radius 0).
	internal struct PhysicsShape
	{
		public bool isBox;
		public Vector3 center;
		public Vector3 ax, ay, az;
		public Vector3 half;
		public Vector3 p0, p1;
		public float radius;

		public static PhysicsShape Box(Vector3 center, Vector3 ax, Vector3 ay, Vector3 az, Vector3 half)
		{
			PhysicsShape s = new PhysicsShape();
			s.isBox = true;
			s.center = center;
			s.ax = ax;
			s.ay = ay;
			s.az = az;
			s.half = half;
			return s;
		}

		public static PhysicsShape Capsule(Vector3 p0, Vector3 p1, float radius)
		{
			PhysicsShape s = new PhysicsShape();
			s.isBox = false;
			s.p0 = p0;
			s.p1 = p1;
			s.center = (p0 + p1) * 0.5f;
			s.radius = radius;
			return s;
		}

		public Bounds GetBounds()
		{
			if (isBox)
			{
				Vector3 e = new Vector3(
					Math.Abs(ax.x) * half.x + Math.Abs(ay.x) * half.y + Math.Abs(az.x) * half.z,
					Math.Abs(ax.y) * half.x + Math.Abs(ay.y) * half.y + Math.Abs(az.y) * half.z,
					Math.Abs(ax.z) * half.x + Math.Abs(ay.z) * half.y + Math.Abs(az.z) * half.z);
				return new Bounds(center, e * 2f);
			}
			Vector3 min = Vector3.Min(p0, p1) - new Vector3(radius, radius, radius);
			Vector3 max = Vector3.Max(p0, p1) + new Vector3(radius, radius, radius);
			return new Bounds((min + max) * 0.5f, max - min);
		}

		Vector3 Axis(int i)
		{
			return i == 0 ? ax : (i == 1 ? ay : az);
		}

		static float Comp(Vector3 v, int i)
		{
			return i == 0 ? v.x : (i == 1 ? v.y : v.z);
		}

		/// <summary>Closest point of the solid shape to p (p itself when inside).</summary>
		public Vector3 ClosestPoint(Vector3 p)
		{
			if (isBox)
				return ClosestOnBox(p);
			Vector3 q = ClosestOnSegment(p0, p1, p);
			Vector3 d = p - q;
			float len = d.magnitude;
			if (len <= radius)
				return p;
			return q + d * (radius / len);
		}

		Vector3 ClosestOnBox(Vector3 p)
		{
			Vector3 d = p - center;
			Vector3 q = center;
			for (int i = 0; i < 3; i++)
			{
				Vector3 a = Axis(i);
				float h = Comp(half, i);
				float dist = Vector3.Dot(d, a);
				if (dist > h) dist = h;
				if (dist < -h) dist = -h;
				q += a * dist;
			}
			return q;
		}

		public float DistanceTo(Vector3 p)
		{
			return (ClosestPoint(p) - p).magnitude;
		}

		public bool Contains(Vector3 p)
		{
			if (isBox)
			{
				Vector3 d = p - center;
				for (int i = 0; i < 3; i++)
					if (Math.Abs(Vector3.Dot(d, Axis(i))) > Comp(half, i))
						return false;
				return true;
			}
			return (p - ClosestOnSegment(p0, p1, p)).sqrMagnitude <= radius * radius;
		}

		public static Vector3 ClosestOnSegment(Vector3 a, Vector3 b, Vector3 p)
		{
			Vector3 ab = b - a;
			float len2 = ab.sqrMagnitude;
			if (len2 < 1e-12f)
				return a;
			float t = Vector3.Dot(p - a, ab) / len2;
			if (t < 0f) t = 0f;
			if (t > 1f) t = 1f;
			return a + ab * t;
		}

		/// <summary>Ray (unit direction) against the shape; no hit when the origin is inside, as in the engine.</summary>
		public bool Raycast(Vector3 origin, Vector3 dir, out float distance)
		{
			distance = 0f;
			if (Contains(origin))
				return false;
			if (isBox)
				return RaycastBox(origin, dir, out distance);
			return RaycastCapsule(origin, dir, out distance);
		}

		bool RaycastBox(Vector3 origin, Vector3 dir, out float distance)
		{
			distance = 0f;
			float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
			Vector3 d = origin - center;
			for (int i = 0; i < 3; i++)
			{
				Vector3 a = Axis(i);
				float h = Comp(half, i);
				float o = Vector3.Dot(d, a);
				float v = Vector3.Dot(dir, a);
				if (Math.Abs(v) < 1e-9f)
				{
					if (o < -h || o > h)
						return false;
					continue;
				}
				float t1 = (-h - o) / v, t2 = (h - o) / v;
				if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
				if (t1 > tMin) tMin = t1;
				if (t2 < tMax) tMax = t2;
				if (tMin > tMax)
					return false;
			}
			if (tMin < 0f)
				return false;
			distance = tMin;
			return true;
		}

		bool RaycastCapsule(Vector3 origin, Vector3 dir, out float distance)
		{
			distance = 0f;
			float best = float.PositiveInfinity;
			float t;
			if (RaySphere(origin, dir, p0, radius, out t) && t < best) best = t;
			if (RaySphere(origin, dir, p1, radius, out t) && t < best) best = t;
			Vector3 axis = p1 - p0;
			float len = axis.magnitude;
			if (len > 1e-6f)
			{
				axis = axis / len;
				Vector3 m = origin - p0;
				Vector3 dp = dir - axis * Vector3.Dot(dir, axis);
				Vector3 mp = m - axis * Vector3.Dot(m, axis);
				float a = Vector3.Dot(dp, dp);
				if (a > 1e-12f)
				{
					float b = Vector3.Dot(mp, dp);
					float c = Vector3.Dot(mp, mp) - radius * radius;
					float disc = b * b - a * c;
					if (disc >= 0f)
					{
						t = (-b - (float)Math.Sqrt(disc)) / a;
						float s = Vector3.Dot(m + dir * t, axis);
						if (t >= 0f && s >= 0f && s <= len && t < best)
							best = t;
					}
				}
			}
			if (float.IsPositiveInfinity(best))
				return false;
			distance = best;
			return true;
		}

		static bool RaySphere(Vector3 origin, Vector3 dir, Vector3 c, float r, out float t)
		{
			t = 0f;
			Vector3 m = origin - c;
			float b = Vector3.Dot(m, dir);
			float cc = Vector3.Dot(m, m) - r * r;
			if (cc > 0f && b > 0f)
				return false;
			float disc = b * b - cc;
			if (disc < 0f)
				return false;
			t = -b - (float)Math.Sqrt(disc);
			return t >= 0f;
		}

		public static bool Overlap(PhysicsShape a, PhysicsShape b)
		{
			if (a.isBox && b.isBox)
				return BoxBox(a, b);
			if (a.isBox)
				return SegmentBoxDistance(b.p0, b.p1, a) <= b.radius;
			if (b.isBox)
				return SegmentBoxDistance(a.p0, a.p1, b) <= a.radius;
			float r = a.radius + b.radius;
			return SegmentSegmentDistanceSq(a.p0, a.p1, b.p0, b.p1) <= r * r;
		}

		// The distance from a box to a point moving along a segment is convex, so a ternary search finds its minimum.
		static float SegmentBoxDistance(Vector3 s0, Vector3 s1, PhysicsShape box)
		{
			if ((s1 - s0).sqrMagnitude < 1e-12f)
				return box.DistanceTo(s0);
			float lo = 0f, hi = 1f;
			for (int i = 0; i < 40; i++)
			{
				float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
				if (box.DistanceTo(Vector3.Lerp(s0, s1, m1)) <= box.DistanceTo(Vector3.Lerp(s0, s1, m2)))
					hi = m2;
				else
					lo = m1;
			}
			return box.DistanceTo(Vector3.Lerp(s0, s1, (lo + hi) * 0.5f));
		}

		static float SegmentSegmentDistanceSq(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2)
		{
			Vector3 d1 = q1 - p1, d2 = q2 - p2, r = p1 - p2;
			float a = Vector3.Dot(d1, d1), e = Vector3.Dot(d2, d2), f = Vector3.Dot(d2, r);
			float s, t;
			const float eps = 1e-12f;
			if (a <= eps && e <= eps)
				return r.sqrMagnitude;
			if (a <= eps)
			{
				s = 0f;
				t = Clamp01(f / e);
			}
			else
			{
				float c = Vector3.Dot(d1, r);
				if (e <= eps)
				{
					t = 0f;
					s = Clamp01(-c / a);
				}
				else
				{
					float b = Vector3.Dot(d1, d2);
					float denom = a * e - b * b;
					s = denom > eps ? Clamp01((b * f - c * e) / denom) : 0f;
					t = (b * s + f) / e;
					if (t < 0f) { t = 0f; s = Clamp01(-c / a); }
					else if (t > 1f) { t = 1f; s = Clamp01((b - c) / a); }
				}
			}
			return ((p1 + d1 * s) - (p2 + d2 * t)).sqrMagnitude;
		}

		static float Clamp01(float v)
		{
			return v < 0f ? 0f : (v > 1f ? 1f : v);
		}

		// Separating-axis test for two oriented boxes (15 axes).
		static bool BoxBox(PhysicsShape a, PhysicsShape b)
		{
			Vector3 t = b.center - a.center;
			for (int i = 0; i < 3; i++)
			{
				if (Separated(a.Axis(i), t, a, b)) return false;
				if (Separated(b.Axis(i), t, a, b)) return false;
			}
			for (int i = 0; i < 3; i++)
				for (int j = 0; j < 3; j++)
				{
					Vector3 axis = Vector3.Cross(a.Axis(i), b.Axis(j));
					if (axis.sqrMagnitude < 1e-10f)
						continue;
					if (Separated(axis.normalized, t, a, b)) return false;
				}
			return true;
		}

		static bool Separated(Vector3 axis, Vector3 t, PhysicsShape a, PhysicsShape b)
		{
			float ra = 0f, rb = 0f;
			for (int i = 0; i < 3; i++)
			{
				ra += Comp(a.half, i) * Math.Abs(Vector3.Dot(a.Axis(i), axis));
				rb += Comp(b.half, i) * Math.Abs(Vector3.Dot(b.Axis(i), axis));
			}
			return Math.Abs(Vector3.Dot(t, axis)) > ra + rb;
		}
	}
}
