// Stand-in for Steamworks.NET's user stats: the user's stats and achievements are kept in memory.
using System.Collections.Generic;

namespace Steamworks
{
	public static class SteamUserStats
	{
		public static readonly Dictionary<string, int> stats = new Dictionary<string, int>();
		public static readonly Dictionary<string, bool> achievements = new Dictionary<string, bool>();

		public static bool ResetAllStats(bool bAchievementsToo)
		{
			stats.Clear();
			if (bAchievementsToo)
				achievements.Clear();
			return true;
		}
	}
}
