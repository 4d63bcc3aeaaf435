// Stand-in for the Unity engine: Collider, BoxCollider, SphereCollider and CapsuleCollider.
namespace UnityEngine
{
	public class Collider : Component
	{
		private bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		public bool isTrigger;
		public PhysicMaterial material;

		// The Rigidbody on this GameObject or on the nearest ancestor, or null.
		public Rigidbody attachedRigidbody
		{
			get
			{
				var bodies = Engine.ActiveComponents<Rigidbody>();
				for (Transform t = transform; t != null; t = t.parent)
				{
					foreach (Rigidbody rb in bodies)
					{
						if (ReferenceEquals(rb.gameObject, t.gameObject))
						{
							return rb;
						}
					}
				}
				return null;
			}
		}

		// The world axis-aligned box around the rotated, scaled shape.
		public Bounds bounds
		{
			// Built from the shape even when the collider is disabled, unlike Unity, which gives
			// an empty box for a disabled collider or one on an inactive object.
			get
			{
				Vector3 center;
				Vector3 extents;
				GetLocalShape(out center, out extents);
				Transform t = transform;
				Quaternion rot = t.rotation;
				Vector3 c0 = rot * Vector3.right;
				Vector3 c1 = rot * Vector3.up;
				Vector3 c2 = rot * Vector3.forward;
				Vector3 e = new Vector3(
					Mathf.Abs(c0.x) * extents.x + Mathf.Abs(c1.x) * extents.y + Mathf.Abs(c2.x) * extents.z,
					Mathf.Abs(c0.y) * extents.x + Mathf.Abs(c1.y) * extents.y + Mathf.Abs(c2.y) * extents.z,
					Mathf.Abs(c0.z) * extents.x + Mathf.Abs(c1.z) * extents.y + Mathf.Abs(c2.z) * extents.z);
				return new Bounds(t.TransformPoint(center), e * 2f);
			}
		}

		// Local center (unscaled) and half sizes along the local axes, already scaled by lossyScale.
		internal virtual void GetLocalShape(out Vector3 center, out Vector3 extents)
		{
			center = Vector3.zero;
			extents = Vector3.zero;
		}

		internal static Vector3 AbsScale(Transform t)
		{
			Vector3 s = t.lossyScale;
			return new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override void GetLocalShape(out Vector3 c, out Vector3 extents)
		{
			c = center;
			extents = Vector3.Scale(size * 0.5f, AbsScale(transform));
			extents = new Vector3(Mathf.Abs(extents.x), Mathf.Abs(extents.y), Mathf.Abs(extents.z));
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		internal override void GetLocalShape(out Vector3 c, out Vector3 extents)
		{
			Vector3 s = AbsScale(transform);
			float r = Mathf.Abs(radius) * Mathf.Max(s.x, Mathf.Max(s.y, s.z));
			c = center;
			extents = new Vector3(r, r, r);
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public float height = 2f;
		// 0 = X, 1 = Y, 2 = Z.
		public int direction = 1;

		internal override void GetLocalShape(out Vector3 c, out Vector3 extents)
		{
			Vector3 s = AbsScale(transform);
			int axis = direction < 0 || direction > 2 ? 1 : direction;
			float along = axis == 0 ? s.x : (axis == 1 ? s.y : s.z);
			float across = axis == 0 ? Mathf.Max(s.y, s.z) : (axis == 1 ? Mathf.Max(s.x, s.z) : Mathf.Max(s.x, s.y));
			float r = Mathf.Abs(radius) * across;
			float half = Mathf.Max(Mathf.Abs(height) * 0.5f * along, r);
			c = center;
			extents = new Vector3(axis == 0 ? half : r, axis == 1 ? half : r, axis == 2 ? half : r);
		}
	}
}
