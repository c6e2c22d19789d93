// Stand-in for Steamworks.NET's handle, id and result types.
namespace Steamworks
{
	public struct AppId_t
	{
		public uint m_AppId;
		public static explicit operator AppId_t(uint value) { return new AppId_t { m_AppId = value }; }
	}

	public struct CSteamID
	{
		public ulong m_SteamID;
		public override string ToString() { return m_SteamID.ToString(); }
	}

	public struct SteamAPICall_t
	{
		public ulong m_SteamAPICall;
	}

	public struct SteamLeaderboard_t
	{
		public ulong m_SteamLeaderboard;
	}

	public struct LeaderboardFindResult_t
	{
		public SteamLeaderboard_t m_hSteamLeaderboard;
		public byte m_bLeaderboardFound;
	}

	public enum ELeaderboardUploadScoreMethod
	{
		/// <summary>
		/// Only KeepBest is defined here, while Steamworks.NET also defines None (0) and
		/// ForceUpdate (2).
		/// </summary>
		k_ELeaderboardUploadScoreMethodKeepBest = 1,
	}
}
