// Stand-in for the Unity engine's Rigidbody: integrated by the fixed physics step (gravity, forces with their
// ForceMode, drag, torque and angular drag), then moves its transform.
using System;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		/// <summary>
		/// A fixed cap of 7 rad/s; in Unity maxAngularVelocity is a settable property whose default
		/// is 7.
		/// </summary>
		const float maxAngularVelocity = 7f;

		public float mass = 1f;
		public float drag = 0f;
		public float angularDrag = 0.05f;
		public bool useGravity = true;
		public bool isKinematic;
		public float sleepThreshold = 0.005f;

		[NonSerialized] Vector3 m_Velocity;
		[NonSerialized] Vector3 m_AngularVelocity;
		[NonSerialized] bool m_Sleeping;
		[NonSerialized] Vector3 m_Force, m_Acceleration, m_Impulse, m_VelocityChange;
		[NonSerialized] Vector3 m_Torque, m_AngularAcceleration, m_AngularImpulse, m_AngularVelocityChange;
		[NonSerialized] bool m_HasMoveRotation;
		[NonSerialized] Quaternion m_MoveRotation;

		static Rigidbody() { Physics.Hook(); }

		public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; m_Sleeping = false; } }
		public Vector3 angularVelocity { get { return m_AngularVelocity; } set { m_AngularVelocity = value; m_Sleeping = false; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

		public void AddForce(Vector3 force, ForceMode mode)
		{
			m_Sleeping = false;
			switch (mode)
			{
				case ForceMode.Force: m_Force += force; break;
				case ForceMode.Acceleration: m_Acceleration += force; break;
				case ForceMode.Impulse: m_Impulse += force; break;
				default: m_VelocityChange += force; break;
			}
		}

		public void AddTorque(Vector3 torque, ForceMode mode)
		{
			m_Sleeping = false;
			switch (mode)
			{
				case ForceMode.Force: m_Torque += torque; break;
				case ForceMode.Acceleration: m_AngularAcceleration += torque; break;
				case ForceMode.Impulse: m_AngularImpulse += torque; break;
				default: m_AngularVelocityChange += torque; break;
			}
		}

		public void MoveRotation(Quaternion rot) { m_MoveRotation = rot; m_HasMoveRotation = true; m_Sleeping = false; }

		public void Sleep()
		{
			m_Sleeping = true;
			m_Velocity = Vector3.zero;
			m_AngularVelocity = Vector3.zero;
		}

		public void WakeUp() { m_Sleeping = false; }

		// a body the step moves (dynamic and awake)
		internal bool Moving { get { return !isKinematic && !m_Sleeping; } }

		internal void Integrate(float dt)
		{
			Transform t = transform;
			if (m_HasMoveRotation) t.rotation = m_MoveRotation;
			m_HasMoveRotation = false;
			if (Moving)
			{
				// an inertia of the body's mass on every axis keeps torques plain
				float inverseMass = mass > 0f ? 1f / mass : 0f;
				Vector3 v = m_Velocity;
				if (useGravity) v += Physics.gravity * dt;
				v += (m_Force * inverseMass + m_Acceleration) * dt + m_Impulse * inverseMass + m_VelocityChange;
				v *= 1f / (1f + drag * dt);
				Vector3 w = m_AngularVelocity;
				w += (m_Torque * inverseMass + m_AngularAcceleration) * dt + m_AngularImpulse * inverseMass + m_AngularVelocityChange;
				w *= 1f / (1f + angularDrag * dt);
				if (w.magnitude > maxAngularVelocity) w = w.normalized * maxAngularVelocity;
				m_Velocity = v;
				m_AngularVelocity = w;
				t.position += v * dt;
				float speed = w.magnitude;
				if (speed > 0f) t.rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, w / speed) * t.rotation;
			}
			m_Force = m_Acceleration = m_Impulse = m_VelocityChange = Vector3.zero;
			m_Torque = m_AngularAcceleration = m_AngularImpulse = m_AngularVelocityChange = Vector3.zero;
		}

		internal void Push(Vector3 delta, Vector3 normal)
		{
			transform.position += delta;
			float into = Vector3.Dot(m_Velocity, normal);
			if (into < 0f) m_Velocity -= normal * into;
		}
	}
}
