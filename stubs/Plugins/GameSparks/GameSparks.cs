// Stand-in for the GameSparks backend SDK, with no network: the game's property set (remote config) is
// the JSON file named by the setting GAME_REMOTE_CONFIG (else none), and the player's record on the
// server is kept in gamesparks_player.json in the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace GameSparks.Api.Responses
{
}

namespace GameSparks.Core
{
	public class GSData
	{
		readonly Dictionary<string, JsonElement> values;

		public GSData(Dictionary<string, JsonElement> values)
		{
			this.values = values;
		}

		// A string value as it is, a number or true/false as written; null when the key is absent.
		public string GetString(string key)
		{
			JsonElement v;
			if (!values.TryGetValue(key, out v)) return null;
			return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
		}
	}

	public class GSPlayer
	{
		public long Diamonds { get; set; }
		public long VIPTokens { get; set; }
		public HashSet<string> RedeemedCodes { get; set; } = new HashSet<string>();
	}

	public static class GS
	{
		static string PlayerFile => Path.Combine(Application.persistentDataPath, "gamesparks_player.json");

		public static GSData GetPropertySet()
		{
			string path = Environment.GetEnvironmentVariable("GAME_REMOTE_CONFIG");
			return new GSData(string.IsNullOrEmpty(path) ? new Dictionary<string, JsonElement>()
				: JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path)));
		}

		public static GSPlayer GetPlayer()
		{
			return File.Exists(PlayerFile) ? JsonSerializer.Deserialize<GSPlayer>(File.ReadAllText(PlayerFile)) : new GSPlayer();
		}

		public static void SavePlayer(GSPlayer player)
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(PlayerFile, JsonSerializer.Serialize(player));
		}
	}
}
