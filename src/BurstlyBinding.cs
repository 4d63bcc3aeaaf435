/*
 * Keeps store item identifiers and their display prices in static arrays indexed by the Purchases
 * enum, and forwards purchase and ad requests to AnalyticsInterface's Android calls. InitPurchases
 * builds the arrays; GetPrice and GetPriceVal call it lazily, and the Set methods store prices
 * that arrive later as strings. Ad requests turn a LaunchScene into a zone string, pick a banner,
 * icon or interstitial call by scene, and tell InfoManager an ad is visible. A shared timestamp,
 * set by purchases and the bootup ad, limits getShowDMOBanner to one stamp per 60 seconds.
 */
using UnityEngine;

public class BurstlyBinding
{
    private bool m_currentlyShowingInterstitial;
    private static float m_LastDMOTimeStamp = -1;
    public static string[] m_Purchases; public static string[] m_Prices; public static string[] m_PricesNat; public static string[] m_Country;

	public enum Purchases
	{	
		UnlockEpisode02, UnlockEpisode03, UnlockEpisode04, UnlockEpisode05,
		UnlockEpisode06, UnlockAllEpisodes, Count
	}
	
	public enum LaunchScene
	{	
		BootUp = 0, PostGame, EpisodeFinished, IconBanner, MenuBanner, RewardBanner,
		Level01Finished, Level02Finished, Level03Finished, Level04Finished, Level05Finished, 
		Level06Finished, Level07Finished, Level08Finished, Level09Finished, Level10Finished, 
		Level11Finished, Level12Finished, Level13Finished, Level14Finished, Level15Finished,
	}

    public static void getInitBanner()
    {
    }

    /// <summary>
    /// Linear search returning the Purchases position of a store identifier, or -1 when none
    /// matches. m_Purchases must already be built by InitPurchases.
    /// </summary>
    public static int GetIndex(string data)
    {
        for (int jj = 0; jj < (int)Purchases.Count; jj++)
        {
            if (m_Purchases[jj].Equals(data))
            {
                return jj;
            }
        }
        return (-1);
    }
    /// <summary>
    /// Out-of-range indices are logged and ignored. Null or empty data leaves the old price, so an
    /// entry stays string.Empty until a real price arrives. The stored text goes through
    /// TextManager's currency replacement. The first log shows the first character's code, or -1
    /// for empty data.
    /// </summary>
    public static void SetPrice(Purchases index, string data)
    {
		Debug.Log("UNITY: setting price of " + index + " to " + data + " with integer part of first letter " + (string.IsNullOrEmpty(data) ? -1 : (int)data[0])); 
		if ((int)index >= (int)Purchases.Count || (int)index < 0)
		{
			Debug.Log("Purchases: problem with indexing " + index); return;
		}
        if (data == null || data == string.Empty) { return; }
        Debug.Log("price of " + m_Purchases[(int)index] + " is " + data);	
		
        m_Prices[(int)index] = TextManager.GetInstance().ReplaceCurrency(data);
    }
    /// <summary>
    /// Makes the same checks as SetPrice, but stores the text unconverted behind a minus sign, so
    /// "4.99" becomes "-4.99". GetPriceVal returns this value.
    /// </summary>
    public static void SetPriceNat(Purchases index, string data)
    {
        Debug.Log("UNITY: setting priceNat of " + index + " to " + data + " with integer part of first letter " + (string.IsNullOrEmpty(data) ? -1 : (int)data[0])); if ((int)index >= (int)Purchases.Count || (int)index < 0) { Debug.Log("Purchases: problem with indexing " + index); return; }
        if (data == null || data == string.Empty) { return; }
        Debug.Log("priceNat of " + m_Purchases[(int)index] + " is " + data);
        m_PricesNat[(int)index] = "-" + data;
    }
    public static void SetCountry(Purchases index, string data)
    {
		Debug.Log("UNITY: setting country of " + index + " to " + data + " with integer part of first letter " + (string.IsNullOrEmpty(data) ? -1 : (int)data[0])); 
		// Makes the same range and empty checks as SetPrice, then stores the value in m_Country as
		// given.
		if ((int)index >= (int)Purchases.Count || (int)index < 0) { Debug.Log("Purchases: problem with indexing " + index); return; }
		if (data == null || data == string.Empty) { return; }
		Debug.Log("priceNat of " + m_Purchases[(int)index] + " is " + data);
		m_Country[(int)index] = data;
    }
    /// <summary>
    /// The first call allocates the identifier and price arrays, sets every price to string.Empty
    /// and calls FillPricesData. Later calls build nothing. They call FillPricesData again only
    /// when newData is false and the first price is still empty.
    /// </summary>
    public static void InitPurchases(bool newData = false)
    {
        if (m_Purchases != null)
        {
            if (!newData && m_Prices[0] == string.Empty) { FillPricesData(); } return;
        }
        // Array sizes follow Purchases.Count, giving six slots filled in enum order.
        m_Purchases = new string[(int)Purchases.Count];
        m_Purchases[0] = "com.cytera.toystorysmashit.goo.2207490e2";
        m_Purchases[1] = "com.cytera.toystorysmashit.goo.2207643e3";
        m_Purchases[2] = "com.cytera.toystorysmashit.goo.2207644e4";
        m_Purchases[3] = "com.cytera.toystorysmashit.goo.2207645e5";
        m_Purchases[4] = "com.cytera.toystorysmashit.goo.2208196e6";
		m_Purchases[5] = "com.cytera.toystorysmashit.goo.2207646full";
        m_Prices = new string[(int)Purchases.Count];
        m_PricesNat = new string[(int)Purchases.Count];
        for (int jj = 0; jj < (int)Purchases.Count; jj++)
        {
            m_Prices[jj] = string.Empty;
            m_PricesNat[jj] = string.Empty;
        }
        FillPricesData();
    }

    private static void FillPricesData()
    {
        Debug.Log(">>> Get data for prices from server, at:" + Time.time);
    }

    public static string GetPrice(Purchases which)
    {
        if (m_Purchases == null) { InitPurchases(); } return m_Prices[(int)which];
    }
    public static string GetPriceVal(Purchases which)
    {
        if (m_Purchases == null) { InitPurchases(); } return m_PricesNat[(int)which];
    }
    /// <summary>
    /// InitPurchases(true) makes sure the arrays exist without asking for prices again. The stamp
    /// set here also holds off getShowDMOBanner for 60 seconds.
    /// </summary>
    public static void OneTimePurchase(Purchases which)
    {
        InitPurchases(true); m_LastDMOTimeStamp = Time.time;
        Debug.Log("One time purchase");
        AnalyticsInterface.AndroidOnetimePurchase(m_Purchases[(int)which]);
    }

    public static void SendAndroidPayload(string payload)
    {
        AnalyticsInterface.AndroidSendPayload(payload);
    }

    public static void RecoverPastTransactions(bool _log)
    {
        Debug.Log("TUI RecoverPastTransactions(" + _log + ") at:" + Time.time);
        if (_log) { AnalyticsInterface.AndroidRecoverPastTransactions(); }
    }

    public static void getShowDMOBanner()
    {
        // A stamp of -1 means never stamped. With a stamp at 100 s, a call at 130 s returns at
        // once, while a call at 161 s moves the stamp to 161.
        if (m_LastDMOTimeStamp != -1 && Time.time - m_LastDMOTimeStamp < 60.0f) { return; }
        m_LastDMOTimeStamp = Time.time;
    }

    /// <summary>
    /// Only four scenes map to a zone. Every other scene, including MenuBanner, RewardBanner and
    /// each level-finished scene, gets string.Empty, and getShowBanner then shows nothing.
    /// </summary>
    private static string getBannerZone(LaunchScene sScene)
    {
        switch (sScene)
        {
            case LaunchScene.BootUp: return "YOUR_BOOTUP_ZONE_ID"; 
            case LaunchScene.IconBanner: return "YOUR_ICON_ZONE_ID"; 
            case LaunchScene.EpisodeFinished: return "YOUR_INTERSTITIAL_ZONE_ID"; 
            case LaunchScene.PostGame: return "YOUR_INTERSTITIAL_ZONE_ID"; 
            default: return (string.Empty);
        }
    }

    public static void getShowBanner(LaunchScene sScene, bool prepareOnly = false)
    {
        string zone = getBannerZone(sScene);
        if (zone == string.Empty) { return; }
		float xpos = 3.0f;
        // The icon sits 3 units from the left and 3 below half the screen height, so y is 237 on a
        // 480-high screen.
        float ypos = (InfoManager.GetInstance().GetScreenHeight() * 0.5f) - 3f;
        // With the zones above, IconBanner reaches the icon call, and BootUp, PostGame and
        // EpisodeFinished reach the interstitial call.
        if (sScene == LaunchScene.MenuBanner || sScene == LaunchScene.RewardBanner)
        {
            AnalyticsInterface.AndroidShowBanner(zone, prepareOnly);
        }
        else if (sScene == LaunchScene.IconBanner)
        {
            AnalyticsInterface.AndroidShowIcon(zone, xpos, ypos, prepareOnly);
        }
        else
        {
            AnalyticsInterface.AndroidShowInterstitial(zone);
        }
        if(sScene == LaunchScene.BootUp) { getShowDMOBanner(); }
        InfoManager.GetInstance().SetAdVisible();
    }

    public static void getHideBanner(LaunchScene sScene)
    {
        AnalyticsInterface.AndroidHideBanner();
    }

    public static void ResumeBanner()
    {
        AnalyticsInterface.AndroidResumeBanner();
    }

    /// <summary>
    /// The present and dismiss callbacks keep m_currentlyShowingInterstitial in step with the
    /// full-screen ad. The other two only log.
    /// </summary>
    public void BurstlyPresentFullScreen() { Debug.Log("BURSTLY PRESENT INTERSTITIAL"); m_currentlyShowingInterstitial = true; }
    public void BurstlyDismissFullScreen() { Debug.Log("BURSTLY DISMISS INTERSTITIAL"); m_currentlyShowingInterstitial = false; }
    public void BurstlyFailToLoad() { Debug.Log("BURSTLY FAILED TO LOAD INTERSTITIAL"); }
    public void BurstlyDidLoad(string sIsInterstitial) { Debug.Log("BURSTLY LOADED"); }
}
