// Stand-in for Steamworks.NET's friends API: the overlay is logged, the persona is the local account's name.
using System;
using UnityEngine;

namespace Steamworks
{
	public static class SteamFriends
	{
		public static void ActivateGameOverlay(string pchDialog)
		{
			Debug.Log("Steam overlay: " + pchDialog);
		}

		public static string GetPersonaName()
		{
			return Environment.UserName;
		}
	}
}
