using UnityEngine;

public class AppsFlyerTrackerCallbacks : MonoBehaviour
{
    public static string appsflyerId = string.Empty;
    public static string conversionDataString = string.Empty;
    /// <summary>
    /// Stays null until an app-open link carries a redeem code.
    /// </summary>
    public static string friendCodeDeepLink;
    private static AppsFlyerTrackerCallbacks instance;

    // Mark AppsFlyerTrackerCallbacks as DontDestroyOnLoad so that object not get destroyed when Unity loads new Level
    private void Awake()
    {
        //Ensure that there's only one AppsFlyerTrackerCallbacks instance at all times
        if (instance == null || instance == this)
        {
            DontDestroyOnLoad(this);
            DontDestroyOnLoad(gameObject);
            instance = this;
        }
        else
        {
            // Keeps the first instance as the only receiver of the callbacks when a later scene
            // brings another copy.
            Destroy(gameObject);
        }
    }
    #region AppsFlyer Attribution Callback Methods, these methods must be named like that and must be in the game single time Instantiated object
    // Following methods are the callbacks invoked by AppsFlyer SDK (unique for game object and must be present in the first Scene on which game launches)

    private void Start()
    {
        AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");

        AppsFlyer.setAppID("YOUR_APP_ID");
        AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY");

        AppsFlyer.trackAppLaunch();
        
        appsflyerId = AppsFlyer.getAppsFlyerId();

        // The string names the GameObject that receives the conversion callbacks, so it has to
        // match this object's name.
        AppsFlyer.loadConversionData("AppsFlyerTrackerCallbacks");
    }

    private void ParseDeeplink(string deepLink)
    {
        var deepLinkDictionary = MiniJSON.Json.Deserialize(deepLink) as System.Collections.Generic.Dictionary<string, object>;

        if (deepLinkDictionary.ContainsKey("redeem_code"))
        {
            string redeemCode = (string)deepLinkDictionary["redeem_code"];
            // Set only on the app-open path. The install path below does not update it.
            friendCodeDeepLink = redeemCode;
            // Passes false here and true from the install path.
            StartCoroutine(GameSparksManager.SendDeepLinkRedeem(redeemCode, false));
        }
        else
        {
            Debug.LogError("No code");
        }
    }

    private void RedeemFriendCodeConversionData(string conversionData)
    {
        var conversionDataDictionary = MiniJSON.Json.Deserialize(conversionData) as System.Collections.Generic.Dictionary<string, object>;

        if (conversionDataDictionary.ContainsKey("af_dp"))
        {
            string deepLink = (string)conversionDataDictionary["af_dp"];

            if (deepLink.Contains("redeem_code"))
            {
               // Skips "redeem_code" plus one separator character and keeps everything up to the
               // end of the link. For example, "a?redeem_code=XY" (length 16, index 2) starts at
               // 2+11+1=14 with length 16-2-11-1=2, giving "XY". Any later parameters stay in the
               // code.
               deepLink = deepLink.Substring(deepLink.IndexOf("redeem_code") + "redeem_code".Length + 1, deepLink.Length - deepLink.IndexOf("redeem_code") - "redeem_code".Length - 1);

                // Empty when the separator is the last character of the link.
                if (!string.IsNullOrEmpty(deepLink))
                {
                    StartCoroutine(GameSparksManager.SendDeepLinkRedeem(deepLink, true));
                }
            }
        }
    }

    #region AppsFlyer customer user ID

    public static void AddUserId(string id) {
        AppsFlyer.setCustomerUserID(id);
    }
    #endregion

    // Unity calls it when click to install conversion data is received
    public void didReceiveConversionData(string conversionData) {
        print("AppsFlyerTrackerCallbacks:: got conversion data = " + conversionData);
        // Stored before redemption is attempted, so the raw data is kept whatever the parsing
        // finds.
        conversionDataString = conversionData;

        RedeemFriendCodeConversionData(conversionData);
    }

	// Unity calls it when application have any error with conversion data recived
    public void didReceiveConversionDataWithError(string error) {
        print("AppsFlyerTrackerCallbacks:: got conversion data error = " + error);
    }

    // Unity calls it when validate In-App receipt is finish
    public void didFinishValidateReceipt(string validateResult) {
        print("AppsFlyerTrackerCallbacks:: got didFinishValidateReceipt  = " + validateResult);
    }

	 // Unity calls it when validate In-App receipt is fail
    public void didFinishValidateReceiptWithError(string error) {
        print("AppsFlyerTrackerCallbacks:: got idFinishValidateReceiptWithError error = " + error);
    }
    
	// Unity calls it when app open with deep linking
    public void onAppOpenAttribution(string attributionData) {
        ParseDeeplink(attributionData);
        print("AppsFlyerTrackerCallbacks:: got onAppOpenAttribution  = " + attributionData);
    }

	// Unity calls it when app open with deep linking fail with any error
    public void onAppOpenAttributionFailure(string error) {
        print("AppsFlyerTrackerCallbacks:: got onAppOpenAttributionFailure error = " + error);
    }

	// Unity calls it when In-App succeed
    public void onInAppBillingSuccess() {
        print("AppsFlyerTrackerCallbacks:: got onInAppBillingSuccess succcess");
    }

	// Unity calls it when In-App fail with error
    public void onInAppBillingFailure(string error) {
        print("AppsFlyerTrackerCallbacks:: got onInAppBillingFailure error = " + error);
    }

    #endregion
}
