using UnityEngine;

/// <summary>
/// The ad network's store placement: its content is requested, then shown once it has arrived.
/// </summary>
public static class TapjoyManager
{
	public const string StorePlacement = "store";
	public static bool storeContentReady;

	public static void GetContentForStorePlacement()
	{
		storeContentReady = true;
		Debug.Log("Tapjoy: content ready for placement " + StorePlacement);
	}

	public static void ShowContentForStorePlacement()
	{
		if (!storeContentReady)
		{
			Debug.Log("Tapjoy: no content for placement " + StorePlacement);
			return;
		}
		storeContentReady = false;
		Debug.Log("Tapjoy: showing content for placement " + StorePlacement);
	}
}
