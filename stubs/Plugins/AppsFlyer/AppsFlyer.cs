// Stand-in for the AppsFlyer attribution SDK: records what the game tells it. When the game registers
// its callback object, the install's conversion data and deep link are sent to that object's methods
// on a later frame, read from the JSON file the setting GAME_ATTRIBUTION names
// ({"conversion_data": {...}, "deep_link": {...}}); an organic install when unset.
using System;
using System.Collections;
using System.IO;
using System.Text.Json;
using UnityEngine;

public static class AppsFlyer
{
	// Runs the SDK's callbacks on later frames.
	class Host : MonoBehaviour
	{
	}

	public static string devKey, appId, customerUserId, callbackObject;
	public static int launches;

	public static void setAppsFlyerKey(string key) { devKey = key; }
	public static void setAppID(string id) { appId = id; }
	public static void init(string key) { devKey = key; }
	public static void trackAppLaunch() { launches++; }
	public static void setCustomerUserID(string id) { customerUserId = id; }

	public static void loadConversionData(string callbackObjectName)
	{
		callbackObject = callbackObjectName;
		string path = Environment.GetEnvironmentVariable("GAME_ATTRIBUTION");
		string conversionData = "{\"af_status\":\"Organic\"}", deepLink = null;
		if (!string.IsNullOrEmpty(path))
		{
			JsonElement install = JsonDocument.Parse(File.ReadAllText(path)).RootElement, link;
			conversionData = install.GetProperty("conversion_data").GetRawText();
			if (install.TryGetProperty("deep_link", out link))
				deepLink = link.GetRawText();
		}
		new GameObject("AppsFlyer").AddComponent<Host>().StartCoroutine(Deliver(conversionData, deepLink));
	}

	static IEnumerator Deliver(string conversionData, string deepLink)
	{
		yield return null;
		GameObject receiver = GameObject.Find(callbackObject);
		receiver.SendMessage("didReceiveConversionData", conversionData);
		if (deepLink != null)
			receiver.SendMessage("onAppOpenAttribution", deepLink);
	}

	// The install's id, made once and kept in PlayerPrefs.
	public static string getAppsFlyerId()
	{
		if (!PlayerPrefs.HasKey("AppsFlyerId"))
			PlayerPrefs.SetString("AppsFlyerId", Guid.NewGuid().ToString("N"));
		return PlayerPrefs.GetString("AppsFlyerId");
	}
}
