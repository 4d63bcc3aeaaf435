// Stand-in for the Unity engine: Renderer, MeshRenderer, ParticleRenderer and ParticleEmitter.
// Nothing is drawn: a renderer only keeps its values. Its materials are its own, as in Unity:
// reading `material` or `materials` gives this renderer's instance, never the one that it shares
// with a loaded asset or with the object it was cloned from (the first read copies it). A renderer
// whose materials were never set has two blank slots: the missing meshes it stands in for have
// more than one material (the loading screen's Buzz writes materials[0] and materials[1]).
namespace UnityEngine
{
	public class Renderer : Component
	{
		// How many blank slots a renderer has before anything sets its materials.
		private const int k_DefaultSlotCount = 2;

		private bool m_Enabled = true;

		private Material[] m_Materials;

		// The renderer that m_Materials belongs to. After a MemberwiseClone it still names the
		// original, so the clone knows to take its own array before changing it.
		private Renderer m_MaterialsOwner;

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		/// <summary>
		/// The renderer's own first material: created blank on the first read, copied on the first
		/// read after it was set from elsewhere (an asset, a clone's original).
		/// </summary>
		public Material material
		{
			get
			{
				Material[] slots = GetSlots();
				slots[0] = OwnedMaterial(slots[0]);
				return slots[0];
			}
			set
			{
				GetSlots()[0] = value;
			}
		}

		/// <summary>
		/// Every slot, each the renderer's own material. A new array: changing it changes nothing
		/// until it is assigned back.
		/// </summary>
		public Material[] materials
		{
			get
			{
				Material[] slots = GetSlots();
				for (int i = 0; i < slots.Length; i++)
				{
					slots[i] = OwnedMaterial(slots[i]);
				}
				return (Material[])slots.Clone();
			}
			set
			{
				if (value == null || value.Length == 0)
				{
					m_Materials = new Material[] { null };
				}
				else
				{
					m_Materials = (Material[])value.Clone();
				}
				m_MaterialsOwner = this;
			}
		}

		/// <summary>
		/// The world box of the unit cube that stands in for the missing mesh.
		/// </summary>
		public Bounds bounds
		{
			get { return new Bounds(transform.position, transform.lossyScale); }
		}

		private Material[] GetSlots()
		{
			if (m_Materials == null)
			{
				m_Materials = new Material[k_DefaultSlotCount];
				m_MaterialsOwner = this;
			}
			else if ((object)m_MaterialsOwner != (object)this)
			{
				m_Materials = (Material[])m_Materials.Clone();
				m_MaterialsOwner = this;
			}
			return m_Materials;
		}

		private Material OwnedMaterial(Material current)
		{
			if ((object)current == null)
			{
				return NewOwnedMaterial();
			}
			if ((object)current.m_Owner == (object)this)
			{
				return current;
			}
			Material copy = new Material(current);
			copy.name = current.name + " (Instance)";
			copy.m_Owner = this;
			return copy;
		}

		private Material NewOwnedMaterial()
		{
			Material blank = new Material();
			blank.m_Owner = this;
			return blank;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class ParticleRenderer : Renderer
	{
	}

	public class ParticleEmitter : Component
	{
		private float m_MinSize = 0.1f;
		private float m_MaxSize = 0.1f;

		public float minSize
		{
			get { return m_MinSize; }
			set { m_MinSize = value; }
		}

		public float maxSize
		{
			get { return m_MaxSize; }
			set { m_MaxSize = value; }
		}
	}
}
