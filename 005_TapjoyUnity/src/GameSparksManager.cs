using System;
using System.IO;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// The game's backend: diamonds, VIP rewards and the remote config. The remote config is the local
/// JSON file named by the setting GAME_REMOTE_CONFIG (none without it).
/// </summary>
public static class GameSparksManager
{
	public const string VIPRewardPrefix = "vip_reward_";

	public static bool TryGetConfigValue<T>(string key, out T value)
	{
		value = default(T);
		string path = Environment.GetEnvironmentVariable("GAME_REMOTE_CONFIG");
		if (string.IsNullOrEmpty(path) || !File.Exists(path))
			return false;
		using (JsonDocument config = JsonDocument.Parse(File.ReadAllText(path)))
		{
			JsonElement element;
			if (!config.RootElement.TryGetProperty(key, out element))
				return false;
			value = element.Deserialize<T>();
		}
		return true;
	}

	public static void GainDiamonds(int amount, string reason, bool showPopup, Action<bool> callback)
	{
		SaveManager.Instance.SharedSave.HardCurrency += amount;
		SaveManager.Instance.SaveSharedToDisk();
		Debug.Log("Diamonds +" + amount + " (" + reason + ")");
		if (callback != null)
			callback(true);
	}

	public static void UseDiamonds(int amount, string reason, Action<bool> callback)
	{
		bool enough = SaveManager.Instance.SharedSave.HardCurrency >= amount;
		if (enough)
		{
			SaveManager.Instance.SharedSave.HardCurrency -= amount;
			SaveManager.Instance.SaveSharedToDisk();
			Debug.Log("Diamonds -" + amount + " (" + reason + ")");
		}
		callback(enough);
	}

	/// <summary>
	/// Forgets the VIP rewards the player has claimed.
	/// </summary>
	public static void RemoveVIPRewards()
	{
		SaveManager.Instance.SharedSave.Limits.RemoveAll(X => X.StartsWith(VIPRewardPrefix));
	}
}
