// Stand-in for UnityEngine's Rigidbody, ForceMode and RigidbodyConstraints (plain integration, no contact solver).
using System;

namespace UnityEngine
{
	/// <summary>
	/// Rigidbody gathers forces and torques from its Add calls into one sum per ForceMode, and
	/// Step, run once per fixed step by Physics.Simulate, turns those sums into velocity, moves and
	/// turns the transform about the centre of mass, then counts slow time toward sleep. ForceMode
	/// here has no Acceleration member, unlike Unity's.
	/// </summary>
	public enum ForceMode
	{
		Force = 0,
		Impulse = 1,
		VelocityChange = 2
	}

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotationZ = 64,
		FreezePosition = 14,
		FreezeRotation = 112,
		FreezeAll = 126
	}

	public class Rigidbody : Component
	{
		// The engine's defaults: angular speed cap and the time a body must stay slow before it sleeps.
		const float MaxAngularVelocity = 7f;
		const float TimeToSleep = 0.4f;

		Vector3 m_Velocity;
		Vector3 m_AngularVelocity;
		float m_Mass = 1f;
		bool m_Sleeping;
		float m_SlowTime;
		bool m_ComSet;
		Vector3 m_Com;

		// Forces gathered since the last step, resolved by ForceMode at the step.
		Vector3 m_Force, m_Impulse, m_VelocityChange;
		Vector3 m_Torque, m_AngularImpulse, m_AngularVelocityChange;
		bool m_HasMove;
		Vector3 m_MoveTarget;

		public float drag = 0f;
		public float angularDrag = 0.05f;
		public bool useGravity = true;
		public bool isKinematic = false;
		public RigidbodyConstraints constraints = RigidbodyConstraints.None;
		public float sleepVelocity = 0.14f;
		public float sleepAngularVelocity = 0.14f;

		public Vector3 velocity
		{
			get { return m_Velocity; }
			set
			{
				m_Velocity = value;
				if (value.sqrMagnitude > 0f)
					WakeUp();
			}
		}

		public Vector3 angularVelocity
		{
			get { return m_AngularVelocity; }
			set
			{
				m_AngularVelocity = value;
				if (value.sqrMagnitude > 0f)
					WakeUp();
			}
		}

		public float mass
		{
			get { return m_Mass; }
			set { m_Mass = Math.Max(value, 1e-7f); }
		}

		/// <summary>Local-space centre of mass; until set, the centre of the collider on this object.</summary>
		public Vector3 centerOfMass
		{
			get
			{
				if (m_ComSet)
					return m_Com;
				Collider c = GetComponent<Collider>();
				return c != null ? c.GetScaledCenter() : Vector3.zero;
			}
			set
			{
				m_Com = value;
				m_ComSet = true;
			}
		}

		/// <summary>
		/// Reads and writes go straight to the transform in this stub, whereas in Unity a position
		/// set here reaches the transform only after the next physics step.
		/// </summary>
		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		public bool IsSleeping()
		{
			return m_Sleeping;
		}

		public void Sleep()
		{
			m_Sleeping = true;
			m_Velocity = Vector3.zero;
			m_AngularVelocity = Vector3.zero;
			ClearForces();
		}

		public void WakeUp()
		{
			m_Sleeping = false;
			m_SlowTime = 0f;
		}

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (mode == ForceMode.Impulse)
				m_Impulse += force;
			else if (mode == ForceMode.VelocityChange)
				m_VelocityChange += force;
			else
				m_Force += force;
			WakeUp();
		}

		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
		{
			if (mode == ForceMode.Impulse)
				m_AngularImpulse += torque;
			else if (mode == ForceMode.VelocityChange)
				m_AngularVelocityChange += torque;
			else
				m_Torque += torque;
			WakeUp();
		}

		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
		{
			AddForce(force, mode);
			AddTorque(Vector3.Cross(position - WorldCenterOfMass(), force), mode);
		}

		/// <summary>
		/// Pushes away from explosionPosition. The force falls linearly to zero at explosionRadius, measured
		/// from the explosion to the closest point of the body's colliders (radius 0: full force anywhere).
		/// The direction runs from the explosion point, moved down by upwardsModifier, to the centre of mass.
		/// </summary>
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
		{
			Vector3 com = WorldCenterOfMass();
			float distance = float.PositiveInfinity;
			bool anyCollider = false;
			foreach (Collider c in GetComponentsInChildren<Collider>())
			{
				if (!c.enabled || c.attachedRigidbody != this)
					continue;
				anyCollider = true;
				distance = Math.Min(distance, c.GetWorldShape().DistanceTo(explosionPosition));
			}
			if (!anyCollider)
				distance = (com - explosionPosition).magnitude;

			float scale = 1f;
			if (explosionRadius > 0f)
			{
				if (distance > explosionRadius)
					return;
				scale = 1f - distance / explosionRadius;
			}

			Vector3 from = explosionPosition;
			from.y -= upwardsModifier;
			Vector3 dir = com - from;
			if (dir.sqrMagnitude < 1e-12f)
				dir = Vector3.up;
			AddForce(dir.normalized * (explosionForce * scale), mode);
		}

		/// <summary>Moves the body to position at the next physics step.</summary>
		public void MovePosition(Vector3 position)
		{
			m_MoveTarget = position;
			m_HasMove = true;
		}

		Vector3 WorldCenterOfMass()
		{
			return transform.position + transform.rotation * centerOfMass;
		}

		void ClearForces()
		{
			m_Force = m_Impulse = m_VelocityChange = Vector3.zero;
			m_Torque = m_AngularImpulse = m_AngularVelocityChange = Vector3.zero;
		}

		// Stand-in internal: one fixed step for this body (called by Physics.Simulate).
		internal void Step(float dt, Vector3 gravity)
		{
			Transform t = transform;
			if (m_HasMove)
			{
				m_HasMove = false;
				t.position = m_MoveTarget;
			}
			if (isKinematic || m_Sleeping)
			{
				ClearForces();
				return;
			}

			Quaternion rot = t.rotation;
			Quaternion inv = Quaternion.Inverse(rot);
			float m = m_Mass;

			Vector3 v = m_Velocity;
			if (useGravity)
				v += gravity * dt;
			v += m_Force * (dt / m) + m_Impulse / m + m_VelocityChange;

			Vector3 w = m_AngularVelocity;
			Collider shape = GetComponent<Collider>();
			Vector3 inertia = shape != null ? shape.GetLocalInertia(m) : new Vector3(0.1f, 0.1f, 0.1f) * m;
			Vector3 angularImpulse = m_Torque * dt + m_AngularImpulse;
			if (angularImpulse.sqrMagnitude > 0f)
			{
				Vector3 local = inv * angularImpulse;
				local = new Vector3(local.x / Math.Max(inertia.x, 1e-6f), local.y / Math.Max(inertia.y, 1e-6f), local.z / Math.Max(inertia.z, 1e-6f));
				w += rot * local;
			}
			w += m_AngularVelocityChange;
			ClearForces();

			v *= Math.Max(0f, 1f - dt * drag);
			w *= Math.Max(0f, 1f - dt * angularDrag);

			if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
			if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
			if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
			if ((constraints & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0f;
			if ((constraints & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0f;
			if ((constraints & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0f;
			if (w.magnitude > MaxAngularVelocity)
				w = w.normalized * MaxAngularVelocity;

			m_Velocity = v;
			m_AngularVelocity = w;

			// Move the centre of mass by v and turn the body about it by w.
			Vector3 com = centerOfMass;
			Vector3 worldCom = t.position + rot * com + v * dt;
			float speed = w.magnitude;
			if (speed > 0f)
			{
				Quaternion turn = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, w / speed);
				rot = Normalized(turn * rot);
				t.rotation = rot;
			}
			if (v.sqrMagnitude > 0f || speed > 0f)
				t.position = worldCom - rot * com;

			if (v.magnitude < sleepVelocity && speed < sleepAngularVelocity)
			{
				m_SlowTime += dt;
				if (m_SlowTime >= TimeToSleep)
					Sleep();
			}
			else
			{
				m_SlowTime = 0f;
			}
		}

		static Quaternion Normalized(Quaternion q)
		{
			float n = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			if (n < 1e-9f)
				return Quaternion.identity;
			return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
		}
	}
}
