using System;
using UnityEngine;

/// <summary>
/// A server lock that runs out after a number of seconds of the game's clock.
/// </summary>
public class GamesparksLockTimer
{
	readonly float end;

	public GamesparksLockTimer(float seconds)
	{
		end = Time.realtimeSinceStartup + seconds;
	}

	/// <summary>
	/// The time left as hours:mm:ss (the total hours), empty once it has run out.
	/// </summary>
	public string TimerString
	{
		get
		{
			float left = end - Time.realtimeSinceStartup;
			TimeSpan time = TimeSpan.FromSeconds(Mathf.Ceil(left));
			return left <= 0 ? string.Empty : string.Format("{0:00}:{1:mm\\:ss}", (int)time.TotalHours, time);
		}
	}
}
