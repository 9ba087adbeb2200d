// Stand-in for UnityEngine's Physics, RaycastHit and Collision (raycasts, overlap, trigger/collision and mouse messages; no contact solver).
using System.Collections.Generic;

namespace UnityEngine
{
	public struct RaycastHit
	{
		Vector3 m_Point;
		Collider m_Collider;

		public Vector3 point { get { return m_Point; } set { m_Point = value; } }
		public Collider collider { get { return m_Collider; } }
		/// <summary>The hit body's transform, else the collider's, as in the engine.</summary>
		public Transform transform { get { return rigidbody != null ? rigidbody.transform : (m_Collider != null ? m_Collider.transform : null); } }
		public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }

		internal RaycastHit(Collider collider, Vector3 point)
		{
			m_Collider = collider;
			m_Point = point;
		}
	}

	/// <summary>What a receiver of OnCollisionEnter learns about the other body.</summary>
	public class Collision
	{
		internal Collider m_Collider;
		internal Rigidbody m_Rigidbody;

		public GameObject gameObject { get { return m_Rigidbody != null ? m_Rigidbody.gameObject : (m_Collider != null ? m_Collider.gameObject : null); } }
	}

	public static class Physics
	{
		internal const int IgnoreRaycastLayer = 1 << 2;
		internal const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		internal const int AllLayers = ~0;

		static readonly Vector3 DefaultGravity = new Vector3(0f, -9.81f, 0f);
		static Vector3 s_Gravity = DefaultGravity;

		public static Vector3 gravity
		{
			get { return s_Gravity; }
			set { s_Gravity = value; }
		}

		// ---- Raycasts: nearest hit over enabled colliders on active objects whose layer is in the mask.

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return RaycastNearest(ray.origin, ray.direction, distance, layerMask, out hitInfo);
		}

		static bool RaycastNearest(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			if (direction.sqrMagnitude < 1e-12f)
				return false;
			Vector3 dir = direction.normalized;
			bool found = false;
			float best = maxDistance;
			foreach (Collider c in ActiveColliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0)
					continue;
				float d;
				if (c.GetWorldShape().Raycast(origin, dir, out d) && d <= best)
				{
					best = d;
					hitInfo = new RaycastHit(c, origin + dir * d);
					found = true;
				}
			}
			return found;
		}

		/// <summary>Colliders whose world bounds touch the sphere (the engine checks bounding volumes here).</summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			List<Collider> result = new List<Collider>();
			foreach (Collider c in ActiveColliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0)
					continue;
				Bounds b = c.bounds;
				Vector3 min = b.min, max = b.max;
				Vector3 q = new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
				if ((q - position).sqrMagnitude <= radius * radius)
					result.Add(c);
			}
			return result.ToArray();
		}

		static List<Collider> ActiveColliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
			{
				Collider c = o as Collider;
				if (c != null && c.enabled && c.gameObject.activeInHierarchy)
					list.Add(c);
			}
			return list;
		}

		// ---- The fixed step: integrate bodies, then trigger and collision messages.

		sealed class Contact
		{
			public Collider a, b;
			public Rigidbody rbA, rbB;
			// Receivers, kept from when the contact was found so a later Exit still reaches them.
			public GameObject goA, goB, bodyGoA, bodyGoB;
			public bool trigger;
		}

		static Dictionary<long, Contact> s_Contacts = new Dictionary<long, Contact>();

		internal static void Simulate(float dt)
		{
			foreach (Object o in Object.FindObjectsOfType(typeof(Rigidbody)))
			{
				Rigidbody rb = o as Rigidbody;
				if (rb != null)
					rb.Step(dt, s_Gravity);
			}

			List<Collider> colliders = ActiveColliders();
			int n = colliders.Count;
			PhysicsShape[] shapes = new PhysicsShape[n];
			Vector3[] mins = new Vector3[n], maxs = new Vector3[n];
			Rigidbody[] bodies = new Rigidbody[n];
			for (int i = 0; i < n; i++)
			{
				shapes[i] = colliders[i].GetWorldShape();
				Bounds b = shapes[i].GetBounds();
				mins[i] = b.min;
				maxs[i] = b.max;
				bodies[i] = colliders[i].attachedRigidbody;
			}

			Dictionary<long, Contact> current = new Dictionary<long, Contact>();
			List<Contact> order = new List<Contact>();
			for (int i = 0; i < n; i++)
			{
				for (int j = i + 1; j < n; j++)
				{
					Rigidbody ri = bodies[i], rj = bodies[j];
					if (ri == null && rj == null)
						continue;
					if (ri != null && ri == rj)
						continue;
					bool trigger = colliders[i].isTrigger || colliders[j].isTrigger;
					if (!trigger && !IsDynamic(ri) && !IsDynamic(rj))
						continue;
					if (mins[i].x > maxs[j].x || mins[j].x > maxs[i].x || mins[i].y > maxs[j].y || mins[j].y > maxs[i].y || mins[i].z > maxs[j].z || mins[j].z > maxs[i].z)
						continue;
					if (!PhysicsShape.Overlap(shapes[i], shapes[j]))
						continue;

					Collider a = colliders[i], b = colliders[j];
					Rigidbody ra = ri, rbb = rj;
					if (a.GetInstanceID() > b.GetInstanceID())
					{
						a = colliders[j]; b = colliders[i];
						ra = rj; rbb = ri;
					}
					Contact c = new Contact { a = a, b = b, rbA = ra, rbB = rbb, trigger = trigger };
					c.goA = a.gameObject;
					c.goB = b.gameObject;
					c.bodyGoA = ra != null ? ra.gameObject : null;
					c.bodyGoB = rbb != null ? rbb.gameObject : null;
					long key = Key(a, b);
					current[key] = c;
					order.Add(c);
				}
			}

			Dictionary<long, Contact> previous = s_Contacts;
			s_Contacts = current;

			foreach (Contact c in order)
			{
				Contact old;
				bool existed = previous.TryGetValue(Key(c.a, c.b), out old);
				if (c.trigger)
				{
					string msg = existed && old.trigger ? "OnTriggerStay" : "OnTriggerEnter";
					SendPair(c, msg);
				}
				else if (!existed || old.trigger)
				{
					// Solid contacts get OnCollisionEnter only. This stub never sends
					// OnCollisionStay or OnCollisionExit, unlike Unity, which sends Stay on each
					// step while bodies touch and Exit when they part.
					SendCollisionEnter(c);
				}
			}
			foreach (KeyValuePair<long, Contact> kv in previous)
			{
				if (kv.Value.trigger && !current.ContainsKey(kv.Key))
					SendPair(kv.Value, "OnTriggerExit");
			}
		}

		static bool IsDynamic(Rigidbody rb)
		{
			return rb != null && !rb.isKinematic;
		}

		static long Key(Collider a, Collider b)
		{
			return ((long)a.GetInstanceID() << 32) ^ (uint)b.GetInstanceID();
		}

		static void SendPair(Contact c, string message)
		{
			SendTo(c.goA, c.bodyGoA, message, c.b);
			SendTo(c.goB, c.bodyGoB, message, c.a);
		}

		static void SendCollisionEnter(Contact c)
		{
			SendTo(c.goA, c.bodyGoA, "OnCollisionEnter", MakeCollision(c.b, c.rbB));
			SendTo(c.goB, c.bodyGoB, "OnCollisionEnter", MakeCollision(c.a, c.rbA));
		}

		static Collision MakeCollision(Collider other, Rigidbody otherBody)
		{
			Collision col = new Collision();
			col.m_Collider = other;
			col.m_Rigidbody = otherBody;
			return col;
		}

		// Sends to the collider's object and to its rigidbody's object when that is another one.
		static void SendTo(GameObject go, GameObject bodyGo, string message, object arg)
		{
			Send(go, message, arg);
			if ((object)bodyGo != null && !ReferenceEquals(bodyGo, go))
				Send(bodyGo, message, arg);
		}

		static void Send(GameObject go, string message, object arg)
		{
			if (go != null && go.activeInHierarchy)
				go.SendMessageInternal(message, arg);
		}

		// ---- Mouse messages through Camera.main.

		static GameObject s_Hover;
		static GameObject s_Down;

		/// <summary>
		/// Only OnMouseEnter, OnMouseExit, OnMouseDown and OnMouseUp are sent here. Unlike Unity,
		/// this stub never sends OnMouseOver, OnMouseDrag or OnMouseUpAsButton.
		/// </summary>
		internal static void SendMouseMessages()
		{
			GameObject hovered = null;
			Camera cam = Camera.main;
			if (cam != null)
			{
				Ray ray = cam.ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;
				if (Raycast(ray, out hit, cam.farClipPlane, DefaultRaycastLayers))
					hovered = hit.collider.gameObject;
			}

			if (hovered != s_Hover)
			{
				GameObject old = s_Hover;
				s_Hover = hovered;
				Send(old, "OnMouseExit", null);
				Send(hovered, "OnMouseEnter", null);
			}
			if (Input.GetMouseButtonDown(0) && hovered != null)
			{
				s_Down = hovered;
				Send(hovered, "OnMouseDown", null);
			}
			if (Input.GetMouseButtonUp(0) && (object)s_Down != null)
			{
				GameObject down = s_Down;
				s_Down = null;
				Send(down, "OnMouseUp", null);
			}
		}

		// Stand-in internal: forget contacts and mouse state and restore gravity (for a clean scene).
		internal static void ResetState()
		{
			s_Contacts = new Dictionary<long, Contact>();
			s_Hover = null;
			s_Down = null;
			s_Gravity = DefaultGravity;
		}
	}
}
