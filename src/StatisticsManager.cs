using UnityEngine;

public class StatisticsManager : MonoBehaviour 
{
	private static	StatisticsManager	m_Singleton;
	private	bool	m_Initialized;

	/// <summary>
	/// Creates its own GameObject on first use. The lookup is lazy, and no scene object is needed.
	/// </summary>
	public	static	StatisticsManager	GetInstance()
	{
		if( m_Singleton == null ) {
			GameObject obj = new GameObject("#StatisticsManager");
			m_Singleton = obj.AddComponent<StatisticsManager>();
		}		
		return m_Singleton;
	}
	// Initialization
	public void Init()
	{
		// The analytics service must start only once, even if Init is called from several scenes.
		if( m_Initialized == true ) return;							// soha ne legyen meghivva tobbszor
		m_Initialized = true;

		AnalyticsInterface.InitWithAppKey();
		
		// The manager is kept across scene loads, so the one-time guard stays in effect.
		DontDestroyOnLoad(gameObject);
	}
	
	// Use this for initialization
	void Start() 
	{
		
	}
	
	// Update is called once per frame
	void Update() 
	{
		
	}
}
