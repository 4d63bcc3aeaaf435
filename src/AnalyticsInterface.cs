/*
 * Bridges Unity C# code to a Java activity class on Android through Unity's JNI wrappers.
 * InitWithAppKey reads the current Unity activity, resolves the Java class and stores the
 * singleton from its static getInstance in static fields. Every other method forwards to one named
 * Java method with its arguments: analytics events, in-app purchase requests, ad banners,
 * interstitials and icons, and a referral store. Most methods test the instance for null and do
 * nothing if it is unset. The banner, icon and resume methods call it directly, so InitWithAppKey
 * must run before them.
 */
using UnityEngine;

public static class AnalyticsInterface
{
	public enum SystemEvent
	{
		APP_BACKGROUND,
		APP_FOREGROUND,
		APP_QUIT
	}

	/// <summary>
	/// Set only after every lookup below has finished, so a second InitWithAppKey returns at once;
	/// nothing here clears it.
	/// </summary>
	private static bool m_Initalized = false;

	/// <summary>
	/// Java class handle, used for static calls: getInstance and referralStore.
	/// </summary>
	private static AndroidJavaClass m_ELVOFENAnalyticsAndroid = null;

	/// <summary>
	/// Target of every instance Call; most methods use a null value here as their "not initialized"
	/// test.
	/// </summary>
	private static AndroidJavaObject m_ELVOFENAnalyticsAndroidInstance = null;

	/// <summary>
	/// Unity's current Android activity; referralStore is the only call that receives it.
	/// </summary>
	private static AndroidJavaObject m_UnityActivity = null;

	static AnalyticsInterface()
	{
	}

	public static void MoreGamesButtonPressed()
	{
		Debug.Log("REFERALSTORE Calling referral store from c#");
		// Tests the class handle rather than the instance, so this works once the class is
		// resolved even if getInstance returned null.
		if (AnalyticsInterface.m_ELVOFENAnalyticsAndroid != null)
		{
			AnalyticsInterface.m_ELVOFENAnalyticsAndroid.CallStatic("referralStore", new object[]
			{
				AnalyticsInterface.m_UnityActivity
			});
		}
	}

	public static void InitWithAppKey()
	{
		if (AnalyticsInterface.m_Initalized)
		{
			return;
		}
		// If any lookup here throws, the flag stays false and a later call tries all the lookups
		// again.
		AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AnalyticsInterface.m_ELVOFENAnalyticsAndroid = new AndroidJavaClass("com.cytera.ToyStorySmashIt.ApplicationActivity");
		AnalyticsInterface.m_UnityActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
		AnalyticsInterface.m_ELVOFENAnalyticsAndroidInstance = AnalyticsInterface.m_ELVOFENAnalyticsAndroid.CallStatic<AndroidJavaObject>("getInstance", new object[0]);
		Debug.Log(string.Concat(new object[]
		{
			"We've got activity ",
			AnalyticsInterface.m_ELVOFENAnalyticsAndroid,
			" with instance ",
			AnalyticsInterface.m_ELVOFENAnalyticsAndroidInstance
		}));
		AnalyticsInterface.m_Initalized = true;
	}

	/// <summary>
	/// Each of the three enum values selects its own no-argument Java method; a value outside them
	/// falls through every branch and calls nothing.
	/// </summary>
	public static void LogSystemEvent(AnalyticsInterface.SystemEvent type)
	{
		if (AnalyticsInterface.m_ELVOFENAnalyticsAndroidInstance == null)
		{
			Debug.Log("ELVOFENAnalytics: logging nothing");
			return;
		}
		AnalyticsInterface.SystemEvent systemEvent = type;
		if (systemEvent != AnalyticsInterface.SystemEvent.APP_FOREGROUND)
		{
			if (systemEvent != AnalyticsInterface.SystemEvent.APP_BACKGROUND)
			{
				if (systemEvent == AnalyticsInterface.SystemEvent.APP_QUIT)
				{
					Debug.Log("ELVOFENAnalytics: logging app quit");
					AnalyticsInterface.m_ELVOFENAnalyticsAndroidInstance.Call("logAnalyticsEventAppQuit", new object[0]);
				}
			}
			else
			{
				Debug.Log("ELVOFENAnalytics: logging app background");
				AnalyticsInterface.m_ELVOFENAnalyticsAndroidInstance.Call("logAnalyticsEventAppBackground", new object[0]);
			}
		}
		else
		{
			Debug.Log("ELVOFENAnalytics: logging app foreground");
			AnalyticsInterface.m_ELVOFENAnalyticsAndroidInstance.Call("logAnalyticsEventAppForeground", new object[0]);
		}
	}

	/// <summary>
	/// The string is handed to the Java method unchanged; a null instance makes this a silent
	/// no-op.
	/// </summary>
	public static void ConsumePurchases(string data)
	{
		if (AnalyticsInterface.m_ELVOFENAnalyticsAndroidInstance != null)
		{
			AnalyticsInterface.m_ELVOFENAnalyticsAndroidInstance.Call("consumePurchase", new object[]
			{
				data
			});
		}
	}

	public static void AndroidOnetimePurchase(string data)
	{
		if (AnalyticsInterface.m_ELVOFENAnalyticsAndroidInstance != null)
		{
			Debug.Log("InApp Calling one time purchase with data " + data);
			AnalyticsInterface.m_ELVOFENAnalyticsAndroidInstance.Call("oneTimePurchase", new object[]
			{
				data
			});
		}
	}

	/// <summary>
	/// Stores a payload on the Java side; it has no return value, so nothing here confirms the
	/// call.
	/// </summary>
	public static void AndroidSendPayload(string payload)
	{
		if (AnalyticsInterface.m_ELVOFENAnalyticsAndroidInstance != null)
		{
			AnalyticsInterface.m_ELVOFENAnalyticsAndroidInstance.Call("setPayload", new object[]
			{
				payload
			});
		}
	}

	public static void AndroidRecoverPastTransactions()
	{
		if (AnalyticsInterface.m_ELVOFENAnalyticsAndroidInstance != null)
		{
			Debug.Log("InApp AndroidRecoverPastTransactions: Restoring transactions B");
			AnalyticsInterface.m_ELVOFENAnalyticsAndroidInstance.Call("restoreTransactions", new object[0]);
		}
	}

	public static void AndroidResumeBanner()
	{
		Debug.Log("Burstly_  AnaliticsInterface.AndroidResumeBanner(); inside");
		// Expects InitWithAppKey to have set the instance first.
		AnalyticsInterface.m_ELVOFENAnalyticsAndroidInstance.Call("ResumeBanner", new object[0]);
	}

	public static void LogAnalyticsEvent(string eventType)
	{
		if (AnalyticsInterface.m_ELVOFENAnalyticsAndroidInstance != null)
		{
			AnalyticsInterface.m_ELVOFENAnalyticsAndroidInstance.Call("logAnalyticsEvent", new object[]
			{
				eventType
			});
		}
	}

	public static void AndroidShowInterstitial(string id)
	{
		if (AnalyticsInterface.m_ELVOFENAnalyticsAndroidInstance != null)
		{
			Debug.Log("Burstly_ AnaliticsInterface.AndroidShowInterstitial(); inside");
			// The second argument is the index that InfoManager gives for the currently loaded
			// scene's name, so the Java side receives a string and a number.
			AnalyticsInterface.m_ELVOFENAnalyticsAndroidInstance.Call("ShowInterstitial", new object[]
			{
				id,
				InfoManager.GetInstance().GetLevelIndex(Application.loadedLevelName)
			});
		}
	}

	public static void AndroidShowIcon(string id, float x, float y, bool prepareOnly)
	{
		Debug.Log("Burstly_ AnaliticsInterface.AndroidShowIcon(); inside");
		// The Java method is found by its name and the runtime types of these four arguments: a
		// string, two floats and a bool.
		AnalyticsInterface.m_ELVOFENAnalyticsAndroidInstance.Call("ShowIcon", new object[]
		{
			id,
			x,
			y,
			prepareOnly
		});
	}

	public static void AndroidShowBanner(string id, bool prepareOnly)
	{
		Debug.Log("Burstly_ AnaliticsInterface.AndroidShowBanner(); inside");
		AnalyticsInterface.m_ELVOFENAnalyticsAndroidInstance.Call("ShowBanner", new object[]
		{
			id,
			prepareOnly
		});
	}

	public static void AndroidHideBanner()
	{
		Debug.Log("Burstly_ AnaliticsInterface.AndroidHideBanner(); inside");
		AnalyticsInterface.m_ELVOFENAnalyticsAndroidInstance.Call("HideBanner", new object[0]);
	}

	public static void LogAnalyticsEventWithContext(string eventType, string parameters)
	{
		if (AnalyticsInterface.m_ELVOFENAnalyticsAndroidInstance != null)
		{
			AnalyticsInterface.m_ELVOFENAnalyticsAndroidInstance.Call("logAnalyticsEventWithContext", new object[]
			{
				eventType,
				parameters
			});
		}
	}

	/// <summary>
	/// The four strings are passed in this exact order as positional Java arguments.
	/// </summary>
	public static void LogAnalyticsEventWithContext2(string _event, string _details1, string _item, string _details2)
	{
		if (AnalyticsInterface.m_ELVOFENAnalyticsAndroidInstance != null)
		{
			AnalyticsInterface.m_ELVOFENAnalyticsAndroidInstance.Call("logAnalyticsEventWithContext2", new object[]
			{
				_event,
				_details1,
				_item,
				_details2
			});
		}
	}
}
