// Stand-in for the Unity engine: Physics (plain box physics and raycasts), RaycastHit, Collision, ForceMode.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public enum ForceMode
	{
		Force,
		Acceleration,
		Impulse,
		VelocityChange
	}

	public struct RaycastHit
	{
		public Collider collider { get; set; }
		public Vector3 point { get; set; }
		public float distance { get; set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
	}

	public class Collision
	{
		public Vector3 relativeVelocity { get; internal set; }
		public Collider collider { get; internal set; }
		public GameObject gameObject { get; internal set; }
		public Rigidbody rigidbody { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public static class Physics
	{
		private const float TouchSlop = 1e-3f;      // boxes this close count as touching
		private const float CloseSlop = 0.1f;       // pairs this close are resolved in the step
		private const float SleepSpeed = 0.05f;
		private const int SleepSteps = 10;
		private const float Friction = 0.5f;
		private const int Iterations = 4;

		private static Vector3 s_Gravity = new Vector3(0f, -9.81f, 0f);
		private static float s_StepTime = 1f / 60f;
		// The pairs of colliders that touched at the end of the previous step.
		private static HashSet<Pair> s_Touching = new HashSet<Pair>();

		public static Vector3 gravity
		{
			get { return s_Gravity; }
			set { s_Gravity = value; }
		}

		// The length of the last step (1/60 before the first), used by AddForce.
		internal static float StepTime { get { return s_StepTime; } }

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask);
		}

		// The nearest collider hit within the distance; as in Unity, one that holds the origin is not hit.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			float best = float.PositiveInfinity;
			foreach (Collider c in Engine.ActiveComponents<Collider>())
			{
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0)
				{
					continue;
				}
				Bounds b = c.bounds;
				float d;
				if (!b.IntersectRay(ray, out d) || d > distance || d >= best || (d == 0f && b.Contains(ray.origin)))
				{
					continue;
				}
				best = d;
				hitInfo = new RaycastHit { collider = c, point = ray.GetPoint(d), distance = d };
			}
			return hitInfo.collider != null;
		}

		// One step: moves the awake bodies, then finds the contacts, resolves them and sends the messages.
		internal static void Simulate(float deltaTime)
		{
			if (deltaTime <= 0f)
			{
				return;
			}
			s_StepTime = deltaTime;

			var owners = new Dictionary<GameObject, Rigidbody>(RefComparer<GameObject>.Instance);
			var forces = new Dictionary<GameObject, ConstantForce>(RefComparer<GameObject>.Instance);
			foreach (ConstantForce cf in Engine.ActiveComponents<ConstantForce>())
			{
				forces[cf.gameObject] = cf;
			}
			foreach (Rigidbody rb in Engine.ActiveComponents<Rigidbody>())
			{
				owners[rb.gameObject] = rb;
				rb.m_InContact = false;
				rb.m_Supported = false;
				rb.m_StepOffset = Vector3.zero;
				if (rb.isKinematic || rb.m_Sleeping)
				{
					continue;
				}
				Vector3 v = rb.rawVelocity;
				if (rb.useGravity)
				{
					v += s_Gravity * deltaTime;
				}
				ConstantForce cf;
				if (forces.TryGetValue(rb.gameObject, out cf) && cf.enabled)
				{
					v += cf.force * (deltaTime / Mass(rb));
				}
				v *= 1f / (1f + rb.drag * deltaTime);
				rb.rawVelocity = v;
				rb.transform.position += v * deltaTime;
			}

			// The colliders of this step, their world boxes (before any push) and their bodies.
			var colliders = new List<Collider>();
			foreach (Collider c in Engine.ActiveComponents<Collider>())
			{
				if (c.enabled)
				{
					colliders.Add(c);
				}
			}
			int n = colliders.Count;
			var boxes = new Bounds[n];
			var bodies = new Rigidbody[n];
			var bodyOf = new Dictionary<Collider, Rigidbody>(RefComparer<Collider>.Instance);
			for (int i = 0; i < n; i++)
			{
				boxes[i] = colliders[i].bounds;
				for (Transform t = colliders[i].transform; t != null && bodies[i] == null; t = t.parent)
				{
					owners.TryGetValue(t.gameObject, out bodies[i]);
				}
				bodyOf[colliders[i]] = bodies[i];
			}

			// Contacts: one sweep along x finds the touching pairs (and the close ones, resolved below).
			var order = new int[n];
			var kind = new int[n];  // 1: has a body, 2: has a non-kinematic body, +4: trigger
			for (int i = 0; i < n; i++)
			{
				order[i] = i;
				kind[i] = (bodies[i] is null ? 0 : (bodies[i].isKinematic ? 1 : 3)) + (colliders[i].isTrigger ? 4 : 0);
			}
			System.Array.Sort(order, (p, q) => boxes[p].min.x.CompareTo(boxes[q].min.x));
			var touching = new HashSet<Pair>();
			var events = new List<Event>();
			var close = new List<(int, int)>();
			for (int ii = 0; ii < n; ii++)
			{
				int i = order[ii];
				float reach = boxes[i].max.x + CloseSlop;
				for (int jj = ii + 1; jj < n; jj++)
				{
					int j = order[jj];
					if (boxes[j].min.x > reach)
					{
						break;
					}
					int k = kind[i] | kind[j];
					bool trigger = (k & 4) != 0;
					Rigidbody a = bodies[i];
					Rigidbody b = bodies[j];
					if (((k & 2) == 0 && !(trigger && (k & 1) != 0)) || ReferenceEquals(a, b))
					{
						continue;
					}
					if (!Touch(boxes[i], boxes[j], CloseSlop))
					{
						continue;
					}
					if (!trigger)
					{
						close.Add((i, j));
					}
					if (!Touch(boxes[i], boxes[j], TouchSlop))
					{
						continue;
					}
					var pair = new Pair(colliders[i], colliders[j]);
					touching.Add(pair);
					if (!s_Touching.Contains(pair))
					{
						NewContact(colliders[i], a, colliders[j], b, trigger, events);
					}
				}
			}
			// Bottom-up, so that stacks settle in few passes.
			close.Sort((p, q) => Mathf.Min(boxes[p.Item1].min.y, boxes[p.Item2].min.y).CompareTo(Mathf.Min(boxes[q.Item1].min.y, boxes[q.Item2].min.y)));
			for (int iter = 0; iter < Iterations; iter++)
			{
				foreach (var (i, j) in close)
				{
					Bounds ba = Shifted(boxes[i], bodies[i]);
					Bounds bb = Shifted(boxes[j], bodies[j]);
					if (Touch(ba, bb, TouchSlop))
					{
						Resolve(ba, bodies[i], bb, bodies[j]);
					}
				}
			}

			// Contacts that ended (separated, destroyed, disabled) wake the bodies that lay on them.
			foreach (Pair p in s_Touching)
			{
				if (!touching.Contains(p))
				{
					WakeIfAlive(p.A, bodyOf);
					WakeIfAlive(p.B, bodyOf);
				}
			}
			s_Touching = touching;

			// Apply the pushes, then let bodies that rest slowly in contact fall asleep.
			foreach (Rigidbody rb in owners.Values)
			{
				if (rb.m_StepOffset.sqrMagnitude > 0f)
				{
					rb.transform.position += rb.m_StepOffset;
					rb.m_StepOffset = Vector3.zero;
				}
				if (rb.isKinematic || rb.m_Sleeping)
				{
					continue;
				}
				rb.m_SlowSteps = rb.m_InContact && rb.rawVelocity.magnitude < SleepSpeed ? rb.m_SlowSteps + 1 : 0;
				if (rb.m_SlowSteps >= SleepSteps)
				{
					rb.Sleep();
				}
			}

			foreach (Event e in events)
			{
				if (e.Target != null)
				{
					Engine.SendMessage(e.Target, e.Message, e.Argument);
				}
			}
		}

		private static void NewContact(Collider ca, Rigidbody a, Collider cb, Rigidbody b, bool trigger, List<Event> events)
		{
			if (trigger)
			{
				AddEvents(ca, a, "OnTriggerEnter", cb, events);
				AddEvents(cb, b, "OnTriggerEnter", ca, events);
				return;
			}
			Vector3 va = a != null ? a.rawVelocity : Vector3.zero;
			Vector3 vb = b != null ? b.rawVelocity : Vector3.zero;
			// A moving body wakes a sleeping one that it hits.
			if (a != null && a.m_Sleeping && Moving(b))
			{
				a.WakeUp();
			}
			if (b != null && b.m_Sleeping && Moving(a))
			{
				b.WakeUp();
			}
			AddEvents(ca, a, "OnCollisionEnter", new Collision { relativeVelocity = vb - va, collider = cb, gameObject = cb.gameObject, rigidbody = b }, events);
			AddEvents(cb, b, "OnCollisionEnter", new Collision { relativeVelocity = va - vb, collider = ca, gameObject = ca.gameObject, rigidbody = a }, events);
		}

		// The message goes to the collider's object and, when it differs, to its body's object.
		private static void AddEvents(Collider c, Rigidbody rb, string message, object argument, List<Event> events)
		{
			events.Add(new Event { Target = c.gameObject, Message = message, Argument = argument });
			if (rb != null && !ReferenceEquals(rb.gameObject, c.gameObject))
			{
				events.Add(new Event { Target = rb.gameObject, Message = message, Argument = argument });
			}
		}

		// Pushes the movable side(s) out along the axis of least penetration (the lighter one moves
		// more) and removes the approaching velocity, with a little friction along the contact. A
		// body that already rests on something counts as fixed for what lies on top of it.
		private static void Resolve(Bounds ba, Rigidbody a, Bounds bb, Rigidbody b)
		{
			bool movA = Movable(a);
			bool movB = Movable(b);
			if (!movA && !movB)
			{
				return;
			}
			Vector3 amin = ba.min, amax = ba.max, bmin = bb.min, bmax = bb.max;
			float px = Mathf.Min(amax.x - bmin.x, bmax.x - amin.x);
			float py = Mathf.Min(amax.y - bmin.y, bmax.y - amin.y);
			float pz = Mathf.Min(amax.z - bmin.z, bmax.z - amin.z);
			// n points from b to a.
			Vector3 n;
			float depth;
			if (px <= py && px <= pz)
			{
				depth = px;
				n = new Vector3(ba.center.x < bb.center.x ? -1f : 1f, 0f, 0f);
			}
			else if (py <= pz)
			{
				depth = py;
				n = new Vector3(0f, ba.center.y < bb.center.y ? -1f : 1f, 0f);
			}
			else
			{
				depth = pz;
				n = new Vector3(0f, 0f, ba.center.z < bb.center.z ? -1f : 1f);
			}
			float invA = movA && !(n.y < 0f && a.m_Supported) ? 1f / Mass(a) : 0f;
			float invB = movB && !(n.y > 0f && b.m_Supported) ? 1f / Mass(b) : 0f;
			float invSum = invA + invB;
			if (invSum <= 0f)
			{
				invA = movA ? 1f : 0f;
				invB = movB ? 1f : 0f;
				invSum = invA + invB;
			}
			if (movA)
			{
				a.m_InContact = true;
				a.m_Supported |= n.y > 0f && invB == 0f;
			}
			if (movB)
			{
				b.m_InContact = true;
				b.m_Supported |= n.y < 0f && invA == 0f;
			}
			if (depth > 0f)
			{
				if (movA)
				{
					a.m_StepOffset += n * (depth * invA / invSum);
				}
				if (movB)
				{
					b.m_StepOffset -= n * (depth * invB / invSum);
				}
			}
			Vector3 rel = (movA ? a.rawVelocity : Vector3.zero) - (movB ? b.rawVelocity : Vector3.zero);
			float vn = Vector3.Dot(rel, n);
			if (vn >= 0f)
			{
				return;
			}
			Vector3 tangent = rel - n * vn;
			float vt = tangent.magnitude;
			Vector3 change = n * (-vn);
			if (vt > 1e-6f)
			{
				change -= tangent * (Mathf.Min(vt, Friction * -vn) / vt);
			}
			if (movA)
			{
				a.rawVelocity += change * (invA / invSum);
			}
			if (movB)
			{
				b.rawVelocity -= change * (invB / invSum);
			}
		}

		private static bool Touch(Bounds a, Bounds b, float slop)
		{
			Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
			return amin.x <= bmax.x + slop && amax.x >= bmin.x - slop
				&& amin.y <= bmax.y + slop && amax.y >= bmin.y - slop
				&& amin.z <= bmax.z + slop && amax.z >= bmin.z - slop;
		}

		private static Bounds Shifted(Bounds box, Rigidbody rb)
		{
			if (!(rb is null))
			{
				box.center += rb.m_StepOffset;
			}
			return box;
		}

		private static bool Movable(Rigidbody rb)
		{
			return !(rb is null) && !rb.isKinematic && !rb.m_Sleeping;
		}

		private static bool Moving(Rigidbody rb)
		{
			return Movable(rb) && rb.rawVelocity.magnitude >= SleepSpeed;
		}

		private static float Mass(Rigidbody rb)
		{
			return rb.mass > 1e-4f ? rb.mass : 1e-4f;
		}

		private static void WakeIfAlive(Collider c, Dictionary<Collider, Rigidbody> bodyOf)
		{
			Rigidbody rb;
			if (c != null && bodyOf.TryGetValue(c, out rb) && rb != null && rb.m_Sleeping)
			{
				rb.WakeUp();
			}
		}

		private struct Event
		{
			public GameObject Target;
			public string Message;
			public object Argument;
		}

		// An unordered pair of colliders, compared by reference.
		private struct Pair : System.IEquatable<Pair>
		{
			public readonly Collider A;
			public readonly Collider B;

			public Pair(Collider a, Collider b)
			{
				A = a;
				B = b;
			}

			public bool Equals(Pair o)
			{
				return (ReferenceEquals(A, o.A) && ReferenceEquals(B, o.B)) || (ReferenceEquals(A, o.B) && ReferenceEquals(B, o.A));
			}

			public override bool Equals(object o)
			{
				return o is Pair && Equals((Pair)o);
			}

			public override int GetHashCode()
			{
				return RuntimeHelpers.GetHashCode(A) ^ RuntimeHelpers.GetHashCode(B);
			}
		}

		private sealed class RefComparer<T> : IEqualityComparer<T> where T : class
		{
			public static readonly RefComparer<T> Instance = new RefComparer<T>();

			public bool Equals(T x, T y)
			{
				return ReferenceEquals(x, y);
			}

			public int GetHashCode(T o)
			{
				return RuntimeHelpers.GetHashCode(o);
			}
		}
	}
}
