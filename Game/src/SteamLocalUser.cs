/*
 * Presents the signed-in Steam user to Unity's Social API. Authentication and friend loading are
 * passed to the platform object given at construction, and id and userName are read from
 * Steamworks on each access. The remaining profile fields hold fixed values.
 */
using UnityEngine;
using System;
using UnityEngine.SocialPlatforms;

public class SteamLocalUser : ILocalUser, IUserProfile
{
	private SteamSocialPlatform mPlatform;
	private Texture2D mImage;

	public SteamLocalUser(SteamSocialPlatform platform)
	{
		mPlatform = platform;
	}


    #region IUserProfile

	public void Authenticate (Action<bool> callback)
	{
		mPlatform.Authenticate(this, callback);
	}

	public void Authenticate (Action<bool, string> callback)
	{
		// The two-argument form is adapted to the platform's one-argument call, so its error
		// string is always null.
		mPlatform.Authenticate(this, (bool X) => { callback(X, null); });
	}

	public void LoadFriends (Action<bool> callback)
	{
		mPlatform.LoadFriends(this, callback);
	}

	public bool authenticated {
		get {
			return mPlatform.IsAuthenticated;
		}
	}

	public IUserProfile[] friends {
		get {
			// Always empty, and image is one blank 16x16 texture.
			return new IUserProfile[0];
		}
	}

	public bool underage {
		get {
			return false;
		}
	}

	public string id {
		get {
			return Steamworks.SteamUser.GetSteamID().ToString();
		}
	}

	public bool isFriend {
		get {
			return false;
		}
	}

	public Texture2D image {
		get {
			// Created on first read and cached for later reads.
			if (mImage == null)
				mImage = new UnityEngine.Texture2D(16, 16);
			return mImage;
		}
	}

	public UnityEngine.SocialPlatforms.UserState state {
		get {
			return UserState.Online;
		}
	}

	public string userName {
		get {
			return Steamworks.SteamFriends.GetPersonaName();
		}
	}
	#endregion
}
