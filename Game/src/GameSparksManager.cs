using System;
using System.Collections;
using GameSparks.Core;
using UnityEngine;

/// <summary>
/// The game's backend: the remote config, the player's diamonds and VIP tokens on the server, and
/// friend code redemption.
/// </summary>
public class GameSparksManager : MonoBehaviour
{
	static GSData config;
	public static bool showTimer;

	void Awake()
	{
		config = GS.GetPropertySet();
		TryGetConfigValue("showTimer", out showTimer);
		VIPLocalCache.Count = (int)GS.GetPlayer().VIPTokens;
	}

	void Start()
	{
		// The starter bundle's offer runs for the seconds its "_lock" value gives.
		string bundle;
		int seconds;
		if (TryGetConfigValue("StarterBundleName", out bundle) && TryGetConfigValue(bundle + "_lock", out seconds))
		{
			UpdateTimer.SetTimer(new GamesparksLockTimer(seconds), bundle);
			UpdateTimer.SetActive(true);
		}
	}

	/// <summary>
	/// A config value as int, string or bool ("1" or "true" is true); false when the key is absent or
	/// not a number where one is asked.
	/// </summary>
	public static bool TryGetConfigValue<T>(string key, out T value)
	{
		value = default(T);
		string text = config.GetString(key);
		if (text == null)
			return false;
		object result = text;
		if (typeof(T) == typeof(bool))
			result = text == "1" || text.ToLowerInvariant() == "true";
		else if (typeof(T) == typeof(int))
		{
			int number;
			if (!int.TryParse(text, out number))
				return false;
			result = number;
		}
		value = (T)result;
		return true;
	}

	/// <summary>
	/// The bonus percent the config ("&lt;id&gt;_bonus") adds to a product, 0 for none.
	/// </summary>
	public static int IapBonus(string id)
	{
		int bonus;
		TryGetConfigValue(id + "_bonus", out bonus);
		return bonus;
	}

	public static int IapBonusValue(string id, int amount)
	{
		return amount * IapBonus(id) / 100;
	}

	/// <summary>
	/// The server answers on a later frame; a code counts once per player.
	/// </summary>
	public static IEnumerator SendDeepLinkRedeem(string code, bool install)
	{
		yield return null;
		GSPlayer player = GS.GetPlayer();
		bool redeemed = player.RedeemedCodes.Add(code);
		GS.SavePlayer(player);
		StatsCenter.FriendCode(code, null, redeemed, install ? "install" : "deeplink");
	}

	public static void GainDiamonds(int amount, string reason, bool fromPurchase, Action<bool> callback)
	{
		GSPlayer player = GS.GetPlayer();
		player.Diamonds += amount;
		SetDiamonds(player);
		StatsCenter.PartyGainedDiamonds(new GoldEventData(amount, reason, null, null, null));
		if (callback != null)
			callback(true);
	}

	/// <summary>
	/// Refused (callback false) when the server balance is short.
	/// </summary>
	public static void UseDiamonds(int amount, string reason, Action<bool> callback)
	{
		GSPlayer player = GS.GetPlayer();
		bool enough = player.Diamonds >= amount;
		if (enough)
		{
			player.Diamonds -= amount;
			SetDiamonds(player);
			StatsCenter.PartyUsedDiamonds(new GoldEventData(amount, reason, null, null, null));
		}
		callback(enough);
	}

	static void SetDiamonds(GSPlayer player)
	{
		GS.SavePlayer(player);
		SaveManager.Instance.SharedSave.HardCurrency = (int)player.Diamonds;
		SaveManager.Instance.SaveSharedToDisk();
	}

	public static void GainVIPTokens(int amount)
	{
		GSPlayer player = GS.GetPlayer();
		player.VIPTokens += amount;
		GS.SavePlayer(player);
		VIPLocalCache.Count = (int)player.VIPTokens;
	}

	public static void RemoveVIPRewards()
	{
		GSPlayer player = GS.GetPlayer();
		player.VIPTokens = 0;
		GS.SavePlayer(player);
	}
}
