// Stand-in for Steamworks.NET's user API: the signed-in user.
namespace Steamworks
{
	public static class SteamUser
	{
		// The first individual account of the public universe.
		public static CSteamID GetSteamID()
		{
			return new CSteamID { m_SteamID = 76561197960265729UL };
		}
	}
}
