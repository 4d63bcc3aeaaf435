// Stand-in for the CrittercismAndroid crash-report plug-in: there is no crash service here; Init only logs.
using UnityEngine;

public static class CrittercismAndroid
{
	public static void Init()
	{
		Debug.Log("CrittercismAndroid.Init");
	}
}
