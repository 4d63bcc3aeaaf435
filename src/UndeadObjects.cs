/*
 * Keeps one holder object, created on the first GetInstance call, that carries an instantiated
 * room prefab across scene loads and only switches it on and off. Init replaces any scene object
 * named AndysRoom with the prefab, keeping its rotation, then resets its scale, activates it and
 * places its floor under BuzzManager's position. ReloadLightmaps calls Init, then sets lightmaps,
 * ambient light, materials and textures from InfoManager's current episode. SetAndysScale and
 * SetFloorMaterial use m_AndysRoom without a null check, so Init must have run before they are
 * called.
 */
using UnityEngine;

/// <summary>
/// This class is to manage the undead objects in the scene
/// Undead objects is a type of object that will never be destroyed from game scene, due to some delicate purpose
/// But we can active/inactive them for display.
/// </summary>
public class UndeadObjects : MonoBehaviour {
	
	//////////////////////////////////////////////////////////////////////////Constants & Runtime Constants
	public enum expendables { ANDYS_ROOM };

	//////////////////////////////////////////////////////////////////////////Cached Components
	//////////////////////////////////////////////////////////////////////////Other References
	private GameObject m_AndysRoom;
	//////////////////////////////////////////////////////////////////////////Runtime Data
	private float m_DefaultAndysBrightness;
	//////////////////////////////////////////////////////////////////////////Properties
	//////////////////////////////////////////////////////////////////////////Singleton.
	private static UndeadObjects m_Singleton = null;
	private static GameObject m_GameObject = null;
	//////////////////////////////////////////////////////////////////////////
	
	public static UndeadObjects GetInstance()
	{
		// Builds the holder named #UndeadObjects on first use. m_Singleton is assigned only here,
		// so a component attached any other way is never returned.
		if(m_Singleton == null)
		{
			m_GameObject = new GameObject("#UndeadObjects");
			m_Singleton	= m_GameObject.AddComponent<UndeadObjects>();
		}
		return m_Singleton;
	}
	
	
	private void Start()
	{
	}
	
	void Update()
	{
		// EPISODE6
		if (InfoManager.GetInstance().m_CurrentEpisode==(int)EL.EPISODES.E6_OmniWorld && m_AndysRoom!=null)
		{
			// Adds a random 0 to 0.05 to the base brightness each frame to make it flicker. That
			// base is set only in ReloadLightmaps' branch for episode value 5, and it is 0 until
			// then.
			m_AndysRoom.transform.Find("AR_CylinderNew").renderer.material.SetFloat("_Brightness", Random.value*.05f+m_DefaultAndysBrightness);
		}
	}
	
	public void SetAndysScale(Vector3 scale)
	{
		m_AndysRoom.transform.localScale = scale;
	}
	
	public void SetFloorMaterial(bool reward)
	{
		// Without a reward the floor goes back to opaque white. With a reward, each listed episode
		// gets its own tint and any other episode keeps the current colour.
		if (reward==false)
			m_AndysRoom.transform.Find("AR_FloorNew").renderer.material.color = new Color(1,1,1,1);
		else
		{
			switch (InfoManager.GetInstance().m_CurrentEpisode)
			{
				case (int)EL.EPISODES.E1_StayInToy:
					m_AndysRoom.transform.Find("AR_FloorNew").renderer.material.color = new Color(.37109375f,.47265625f,1,.734375f);
					break;
					
				case (int)EL.EPISODES.E2_StayClean:
					m_AndysRoom.transform.Find("AR_FloorNew").renderer.material.color = new Color(.98828125f,.78515625f,.6953125f,.5625f);
					break;
					
				case (int)EL.EPISODES.E3_MajorKnowledge:
					m_AndysRoom.transform.Find("AR_FloorNew").renderer.material.color = new Color(.52734375f,.78125f,.96484375f,.79296875f);
					break;
					
				case (int)EL.EPISODES.E4_PlayAsAllGoes:
					m_AndysRoom.transform.Find("AR_FloorNew").renderer.material.color = new Color(.37890625f,.625f,.13671875f,.76171875f);
					break;
					
				case (int)EL.EPISODES.E5_OverItAll:
					m_AndysRoom.transform.Find("AR_FloorNew").renderer.material.color = new Color(0,0,0,0);
					break;
			}
		}
	}
	
	private void SetFloorPosition(Vector3 position)
	{
		// Only x and z follow the given position; y is forced to 0 so the floor stays on the
		// ground plane.
		position.y = 0;
		Transform floor = 	m_AndysRoom.transform.Find("AR_FloorNew");
		floor.transform.position = position;
	}
	
	//////////////////////////////////////////////////////////////////////////Public & Protected(virtual)
	/// <summary>
	/// Inits the undead objects.
	/// </summary>
	public void Init()
	{
		GameObject cleanAndysRoom = GameObject.Find("AndysRoom");
		Vector3 scale = Vector3.one*1.5f;
		Quaternion rotation = Quaternion.identity;
		
		//if there is an andyroom already loaded
		if (cleanAndysRoom!=null)
		{
			//retrieve its rotation for future use
			rotation = cleanAndysRoom.transform.rotation;
			Destroy(cleanAndysRoom);
		}
		
		//Andy's room
		if (m_AndysRoom==null)
		{
			// The prefab is instantiated only once; later calls reuse it and only reset its scale,
			// rotation and activation.
			m_AndysRoom = (GameObject)Instantiate((GameObject)Resources.Load("Prefabs/Environment/uoAndysRoomCylinder",typeof(GameObject)));	
			m_AndysRoom.name = "#AndysRoom";
			m_AndysRoom.transform.parent = transform;
			// Making the holder persistent also keeps the room across scene changes, because the
			// room is parented to it.
			DontDestroyOnLoad(gameObject);
		}
		m_AndysRoom.transform.localScale = scale;
		m_AndysRoom.transform.rotation = rotation;
		Active(m_AndysRoom, true);
		// The floor is moved only when BuzzManager reports an instance; otherwise it stays where
		// it was.
		if(BuzzManager.HasInstance())
			GetInstance().SetFloorPosition(BuzzManager.GetInstance().m_ActualPosition);
		
		if (m_Initialized) return;

		m_Initialized = true;
	}
	
	
	private bool m_Initialized = false;
	
	public void ReloadLightmaps()
	{
		// Init runs first so that m_AndysRoom exists before its children are looked up below.
		Init();
		//Reload lightmap
		LightmapData[] lightmaps = LightmapSettings.lightmaps;
		LightmapData li = new LightmapData();
		LightmapData li1 = new LightmapData();
		li.lightmapFar = (Texture2D)Resources.Load("Scenes/Levels/EP1/uoAndysRoomLightmap/LightmapFar-0",typeof(Texture2D));
		// Overwrites the first two slots of the current lightmap array, which must have at least
		// two entries. The array is then assigned back, and that assignment is what applies it.
		lightmaps[0] = li;
		li1.lightmapFar = (Texture2D)Resources.Load("Scenes/Levels/EP1/uoAndysRoomLightmap/LightmapFar-1",typeof(Texture2D));
		lightmaps[1] = li1;
		LightmapSettings.lightmaps = lightmaps;
		
		Texture2D t=null;
		
		// For episode value 5, ambient light and the cylinder material are set in the last branch
		// instead. Every other value gets the fixed ambient colour and a new cylinder material,
		// which the next switch tints.
		switch (InfoManager.GetInstance().m_CurrentEpisode)
		{
			case 5:
				break;
				
			default:
				//We have to keep ambient light color BECAUSE it's Andy's room
				RenderSettings.ambientLight = new Color(.32941177f, .21176471f, .1254902f,1.0f);
				m_AndysRoom.transform.Find("AR_CylinderNew").renderer.material = (Material)Resources.Load("Prefabs/Dynamic_Assets/Materials/andysroomcylinder_cl",typeof(Material));
				break;
		}

		switch (InfoManager.GetInstance().m_CurrentEpisode)
		{
		case (int)EL.EPISODES.E1_StayInToy:
			t = (Texture2D)Resources.Load("Prefabs/Environment/andysroomcylinder",typeof(Texture2D));
			m_AndysRoom.transform.Find("AR_CylinderNew").renderer.material.SetColor("_TintColor",new Color(97f/255f, 126f/255, 200f/255, 1));
			break;
					
		case (int)EL.EPISODES.E2_StayClean:
			t = (Texture2D)Resources.Load("Prefabs/Environment/andysroomcylinder_sunset",typeof(Texture2D));
			m_AndysRoom.transform.Find("AR_CylinderNew").renderer.material.SetColor("_TintColor",new Color(1, 1, 1, 1));
			break;
					
		case (int)EL.EPISODES.E3_MajorKnowledge:
			t = (Texture2D)Resources.Load("Prefabs/Environment/andysroomcylinder",typeof(Texture2D));
			m_AndysRoom.transform.Find("AR_CylinderNew").renderer.material.SetColor("_TintColor",new Color(1, 1, 1, 1));
			break;
					
		case (int)EL.EPISODES.E4_PlayAsAllGoes:
			t = (Texture2D)Resources.Load("Prefabs/Environment/andysroomcylinder_green",typeof(Texture2D));
			m_AndysRoom.transform.Find("AR_CylinderNew").renderer.material.SetColor("_TintColor", new Color(1, 1, 1, 1));
			
			break;
					
		case (int)EL.EPISODES.E5_OverItAll:
			t = (Texture2D)Resources.Load("Prefabs/Environment/andysroomcylinder_sunset",typeof(Texture2D));
			m_AndysRoom.transform.Find("AR_CylinderNew").renderer.material.SetColor("_TintColor",new Color(28f/255f, 93f/255, 186f/255, 1));
			break;
					
		//EPISODE6			
		case (int)EL.EPISODES.E6_OmniWorld: 
			t = (Texture2D)Resources.Load("Prefabs/Environment/andysroomcylinder_green",typeof(Texture2D));
			RenderSettings.ambientLight = new Color(.32156864f, .32156864f, .32156864f, 1.0f);
			break;
		default:
			t = (Texture2D)Resources.Load("Prefabs/Environment/andysroomcylinder",typeof(Texture2D));
			break;
		}
			
		//EPISODE6
		if (InfoManager.GetInstance().m_CurrentEpisode == 5) 
		{
			m_AndysRoom.transform.Find("AR_FloorNew").renderer.material = (Material)Resources.Load("Prefabs/Environment/andysroomflooralphaGreyscale",typeof(Material));
			m_AndysRoom.transform.Find("AR_CylinderNew").renderer.material = (Material)Resources.Load("Prefabs/Dynamic_Assets/Materials/andysroomcylinder",typeof(Material));
			m_AndysRoom.transform.Find("AR_CylinderNew").renderer.material.SetColor("_Hue", new Color(.6784314f, .65882355f, .57254905f, 1.0f));
			m_DefaultAndysBrightness = m_AndysRoom.transform.Find("AR_CylinderNew").renderer.material.GetFloat("_Brightness");
		}
		else 
		{
			m_AndysRoom.transform.Find("AR_FloorNew").renderer.material = (Material)Resources.Load("Prefabs/Environment/andysroomflooralpha",typeof(Material));
			m_AndysRoom.transform.Find("AR_CylinderNew").renderer.material.mainTexture = t;
		}
	}
	
	//////////////////////////////////////////////////////////////////////////private
	
	public void Active(expendables who, bool show)
	{
		// ANDYS_ROOM is the enum's only entry, so this always works on m_AndysRoom.
		switch (who)
		{
		case expendables.ANDYS_ROOM:
			Active(m_AndysRoom, show);
			break;
		}
	}
	
	
	/// <summary>
	/// Actives or deactives game object.
	/// </summary>
	/// <param name='obj'>
	/// Game object to be processed.
	/// </param>
	/// <param name='show'>
	/// Active or deactive.
	/// </param>
	private void Active(GameObject obj, bool show)
	{
		// A null object is ignored. Otherwise the flag is set on the object and then on each
		// child, depth-first, so the whole hierarchy ends up with the same state.
		if (obj!=null)
		{
			obj.active = show;
			for (int i=0; i<obj.transform.GetChildCount(); i++)
				Active(obj.transform.GetChild(i).gameObject, show);
		}
	}

}
