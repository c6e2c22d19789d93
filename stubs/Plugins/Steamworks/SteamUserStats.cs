// Stand-in for Steamworks.NET's user stats: the user's stats, achievements and leaderboard scores are kept in memory.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
	public static class SteamUserStats
	{
		public static readonly Dictionary<string, bool> achievements = new Dictionary<string, bool>();
		// What StoreStats has sent on.
		public static readonly HashSet<string> storedAchievements = new HashSet<string>();
		// The app's boards by name (a board's handle is its index plus one) and the user's score on each.
		public static readonly List<string> leaderboards = new List<string>();
		public static readonly Dictionary<string, int> scores = new Dictionary<string, int>();

		public static bool SetAchievement(string pchName)
		{
			achievements[pchName] = true;
			return true;
		}

		public static bool StoreStats()
		{
			foreach (var a in achievements)
				if (a.Value)
					storedAchievements.Add(a.Key);
			Debug.Log("Steam stats stored: " + string.Join(", ", storedAchievements));
			return true;
		}

		public static bool ResetAllStats(bool bAchievementsToo)
		{
			if (bAchievementsToo)
			{
				achievements.Clear();
				storedAchievements.Clear();
			}
			return true;
		}

		public static SteamAPICall_t FindLeaderboard(string pchLeaderboardName)
		{
			int index = leaderboards.IndexOf(pchLeaderboardName);
			return SteamAPI.Queue(new LeaderboardFindResult_t { m_hSteamLeaderboard = new SteamLeaderboard_t { m_SteamLeaderboard = (ulong)(index + 1) }, m_bLeaderboardFound = (byte)(index >= 0 ? 1 : 0) });
		}

		public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount)
		{
			string board = leaderboards[(int)hSteamLeaderboard.m_SteamLeaderboard - 1];
			int best;
			scores[board] = scores.TryGetValue(board, out best) ? Math.Max(best, nScore) : nScore;
			Debug.Log("Steam leaderboard " + board + ": " + scores[board]);
			return default(SteamAPICall_t);
		}
	}
}
