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
	/// The time left as hh:mm:ss, empty once it has run out.
	/// </summary>
	public string TimerString
	{
		get
		{
			float left = end - Time.realtimeSinceStartup;
			return left <= 0 ? string.Empty : TimeSpan.FromSeconds(Mathf.Ceil(left)).ToString(@"hh\:mm\:ss");
		}
	}
}
