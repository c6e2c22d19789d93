// Stand-in for the AppsFlyer attribution SDK: records what the game tells it. The SDK's callbacks
// (conversion data, app-open attribution) are the receiving object's public methods, called by the host or a test.
using System;
using UnityEngine;

public static class AppsFlyer
{
	public static string devKey, appId, customerUserId, callbackObject;
	public static int launches;

	public static void setAppsFlyerKey(string key) { devKey = key; }
	public static void setAppID(string id) { appId = id; }
	public static void init(string key) { devKey = key; }
	public static void trackAppLaunch() { launches++; }
	public static void loadConversionData(string callbackObjectName) { callbackObject = callbackObjectName; }
	public static void setCustomerUserID(string id) { customerUserId = id; }

	// The install's id, made once and kept in PlayerPrefs.
	public static string getAppsFlyerId()
	{
		if (!PlayerPrefs.HasKey("AppsFlyerId"))
			PlayerPrefs.SetString("AppsFlyerId", Guid.NewGuid().ToString("N"));
		return PlayerPrefs.GetString("AppsFlyerId");
	}
}
