/*
 * Implements Unity's IAchievement for the objects returned by
 * SteamSocialPlatform.CreateAchievement. ReportProgress and every property accessor throw
 * NotImplementedException when used.
 */
using UnityEngine;
using System;
using UnityEngine.SocialPlatforms;

public class SteamAchievement : IAchievement {

    #region IAchievement

	public void ReportProgress (Action<bool> callback)
	{
		throw new NotImplementedException();
	}

	public bool completed
	{
		get
		{
			throw new NotImplementedException();
		}
	}

	public bool hidden
	{
		get
		{
			throw new NotImplementedException();
		}
	}

	public string id
	{
		get
		{
			throw new NotImplementedException();
		}
		set
		{
			throw new NotImplementedException();
		}
	}

	public DateTime lastReportedDate
	{
		get
		{
			throw new NotImplementedException();
		}
	}

	public double percentCompleted
	{
		get
		{
			throw new NotImplementedException();
		}
		set
		{
			throw new NotImplementedException();
		}
	}
	#endregion
}
