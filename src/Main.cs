/*
 * Sets up a level scene when it starts: it sets fog from the scene name or the current episode,
 * sets a custom gravity, and initialises the singleton managers in a fixed order. It then adds
 * Bomb components to objects tagged "BombTag" and merges objects tagged "StaticBatch" into one
 * static batch. Each frame it only advances the balls through BallManager. A static helper maps a
 * WEB value to a web address and opens it.
 */
using System;
using UnityEngine;
using Descent;


public class Main : MonoBehaviour
{
    /// <summary>
    /// Pages that GoToWeb can open; each value maps to one address in its switch.
    /// </summary>
    public enum WEB
    {
        CYTERA_GAMES = 0,
        CYTERA_TERMS,
        CYTERA_PRIVACY, 
        CYTERA_VISIT_US,
        CYTERA_CUSTOMER_SUPPORT,
    }

    private GUIStyle m_LabelStyle;
    private Texture2D m_CursorTexture;

    private Main()
    {
    }

    ~Main()
    {
    }

	// Use this for initialization
	void Start () 
    {
        // The level selection scene leaves fog's enabled state as it is and only sets a colour,
        // with zero alpha.
        if (Application.loadedLevelName == "LevelSelection" )
        {
            RenderSettings.fogColor = new Color( 0.235f, 0.156f, 0.235f, 0.0f ) ;
            TouchManager.GetInstance().SetEnvironment( TouchManager.Environment.LEVEL_SELECTION ) ;
        }
        else
        {
            // Fog is switched off here, but the colour below is still chosen from the episode.
            RenderSettings.fog = false ;

            switch (InfoManager.GetInstance().m_CurrentEpisode) // Fog color is based on current episode
            {
                case 0:
                    RenderSettings.fogColor = new Color(0.337f, 0.285f, 0.23f, 1.0f) ; 
                    break;
                case 1:
                    RenderSettings.fogColor = new Color(0.235f, 0.156f, 0.235f, 1.0f) ; 
                    break;
                case 2:
                    RenderSettings.fogColor = new Color(0.4296875f, 0.796875f, 0.47304687f, 1.0f) ; 
                    break;
                // Any episode other than 0, 1 or 2 gets the same colour as episode 1.
                default:
                    RenderSettings.fogColor = new Color(0.235f, 0.156f, 0.235f, 1.0f) ; 
                    break;
            }
            

        }

        m_LabelStyle = new GUIStyle();
        m_LabelStyle.fontSize = 120;
        m_LabelStyle.normal.textColor = Color.black;
        m_LabelStyle.fontStyle = FontStyle.Bold;


        Physics.gravity = new Vector3(0, -10.7954f, 0);
		
		TouchManager.GetInstance().Init( false ) ;
        TextManager.GetInstance().Init();
		
		BuzzManager.GetInstance().Init() ;
		
		BallManager.GetInstance().Init() ;

        InfoManager.GetInstance().SetVisibility( CameraManager.GetInstance().transform.Find( "gui_fadescreen_streaks" ), false ) ; 
		ActionGUIManager.GetInstance().Init() ;

        GUI_BallCounter.GetInstance().Init();

		SlingManager.GetInstance().Init() ;
		// This runs after SlingManager.Init, so the sling is set up before it takes its first
		// ball.
		SlingManager.GetInstance().ObtainBall() ;
		ScoreManager.GetInstance().Init() ;

        SfxManager.GetInstance(); // Force initial load
		BlockManager.GetInstance().Init() ;
		AlienManager.GetInstance().Init() ;

		// AlienManager.Init must have run first, because this reads the live alien count that
		// AlienManager holds.
		GUI_AlienManager.GetInstance().Init( AlienManager.GetInstance().m_SumOfLiveAliens ) ;

        GameObject[] bombs = GameObject.FindGameObjectsWithTag("BombTag");
        foreach (GameObject bomb in bombs)
        {
            bomb.AddComponent<Bomb>();
        }

        // Create static batch
        {
            // The tagged stubs are reparented under this new root, so that
            // StaticBatchingUtility.Combine, which works on the root's children, merges all of
            // them in one call.
            GameObject batch = new GameObject( );
            batch.name = "_StaticBatch";
            UndeadObjects.GetInstance().Init();
            GameObject[] stubs = GameObject.FindGameObjectsWithTag("StaticBatch");
            foreach ( GameObject stub in stubs )
            {
                stub.transform.parent = batch.transform ;
            }
            StaticBatchingUtility.Combine( batch ) ;
        }

     }

	
	// Update is called once per frame
	void Update () 
    {
        BallManager.GetInstance().UpdateBalls();

		
	}


    void onDetachedFromWindow () 
    {
        Debug.Log( "Quitting ... " ) ;
        Application.Quit() ;
    }


    /// WEBPAGE ////////////////////////////////////////////////////////////////

    public static bool GoToWeb( WEB _page )
    {
        string url = null ;
        // A WEB value with no case, such as an integer cast outside the enum, leaves url null.
        switch (_page)
        {
            case WEB.CYTERA_GAMES:              url = "http://publisher.example/games.html?platform=Android"; break ; 
            case WEB.CYTERA_PRIVACY:            url = "http://publisher.example/privacy.html";   break ;
            case WEB.CYTERA_TERMS:              url = "http://publisher.example/terms/" ;  break ;
            case WEB.CYTERA_VISIT_US:           url = "http://publisher.example/index" ;  break ;
            case WEB.CYTERA_CUSTOMER_SUPPORT:   url = "http://support.publisher.example" ;  break ;
        }

        // Returns false and opens nothing when no address matched; returns true once
        // Application.OpenURL has been asked to open the page.
        if ( url != null )
        {
            Debug.Log( " app go to url<" + url + "> at:" + Time.time );
            Application.OpenURL(url);
            return true ;
        }
        return false ;
    }
}
