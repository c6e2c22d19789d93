using UnityEngine;

/// <summary>
/// The player's VIP tokens as last read from the server, and the config's VIP settings.
/// </summary>
public static class VIPLocalCache
{
	const string CountKey = "VIPTokens";

	public static int Count
	{
		get { return PlayerPrefs.GetInt(CountKey, 0); }
		set { PlayerPrefs.SetInt(CountKey, value); }
	}

	public static int Required
	{
		get { int required; GameSparksManager.TryGetConfigValue("VIPTokensRequired", out required); return required; }
	}

	public static bool CanClaim
	{
		get { return Required > 0 && Count >= Required; }
	}

	public static bool ShouldShowVIP
	{
		get { bool show; GameSparksManager.TryGetConfigValue("ShowVIP", out show); return show; }
	}

	public static void RemoveItemsFromSave()
	{
		PlayerPrefs.DeleteKey(CountKey);
		PlayerPrefs.Save();
	}
}
