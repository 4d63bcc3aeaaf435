// Stand-in for the Unity engine: Rigidbody, ConstantForce and the joints.
namespace UnityEngine
{
	public enum RigidbodyInterpolation
	{
		None,
		Interpolate,
		Extrapolate
	}

	public class Rigidbody : Component
	{
		private Vector3 m_Velocity;
		private bool m_IsKinematic;

		// Physics state, read and written by Physics.Simulate. Plain values only: clones copy them.
		internal bool m_Sleeping;
		internal int m_SlowSteps;
		internal bool m_InContact;
		internal bool m_Supported;
		internal Vector3 m_StepOffset;

		public Vector3 angularVelocity;
		public float drag;
		public float angularDrag = 0.05f;
		public float mass = 1f;
		public bool useGravity = true;
		public Vector3 inertiaTensor = Vector3.one;
		public Quaternion inertiaTensorRotation = Quaternion.identity;
		public RigidbodyInterpolation interpolation = RigidbodyInterpolation.None;

		// Setting the velocity wakes the body.
		public Vector3 velocity
		{
			get { return m_Velocity; }
			set
			{
				m_Velocity = value;
				WakeUp();
			}
		}

		internal Vector3 rawVelocity
		{
			get { return m_Velocity; }
			set { m_Velocity = value; }
		}

		// Kinematic bodies do not move by physics; turning that off wakes the body.
		public bool isKinematic
		{
			get { return m_IsKinematic; }
			set
			{
				if (m_IsKinematic && !value)
				{
					WakeUp();
				}
				m_IsKinematic = value;
			}
		}

		public void AddForce(Vector3 force)
		{
			AddForce(force, ForceMode.Force);
		}

		public void AddForce(Vector3 force, ForceMode mode)
		{
			float dt = Physics.StepTime;
			float m = mass > 0f ? mass : 1f;
			switch (mode)
			{
				case ForceMode.Force: m_Velocity += force * (dt / m); break;
				case ForceMode.Acceleration: m_Velocity += force * dt; break;
				case ForceMode.Impulse: m_Velocity += force / m; break;
				default: m_Velocity += force; break;
			}
			WakeUp();
		}

		// A kinematic body does not move by physics, so it counts as asleep.
		public bool IsSleeping()
		{
			return m_Sleeping || m_IsKinematic;
		}

		public void Sleep()
		{
			m_Sleeping = true;
			m_Velocity = Vector3.zero;
			angularVelocity = Vector3.zero;
		}

		public void WakeUp()
		{
			m_Sleeping = false;
			m_SlowSteps = 0;
		}
	}

	public class ConstantForce : Behaviour
	{
		public Vector3 force;
		public Vector3 torque;
	}

	public class Joint : Component
	{
		public Rigidbody connectedBody;
	}

	public class HingeJoint : Joint
	{
		public bool useMotor;
	}

	public class FixedJoint : Joint
	{
	}
}
