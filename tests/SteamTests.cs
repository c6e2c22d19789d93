/*
 * Exercises the Steam-backed Social layer. An achievement is stored only at 100 percent progress.
 * A score report goes through a leaderboard lookup, and its callback fires only after engine
 * steps. If the board is not found, the callback reports false and an error is written to the
 * console error stream.
 */
using System.IO;
using Steamworks;
using UnityEngine;
using Xunit;

public class SteamTests
{
	[Fact]
	public void ReportProgressSetsTheAchievementOnlyWhenComplete()
	{
		TestScene.NewDataFolder();
		TestScene.Start();
		Assert.True(Social.localUser.authenticated);
		bool half = false, full = false;
		Social.ReportProgress("Squire", 50, ok => half = ok);
		Social.ReportProgress("Knight", 100, ok => full = ok);
		Assert.True(half && full);
		// The half-done report still calls back with true, but it sets no achievement.
		Assert.False(SteamUserStats.achievements.ContainsKey("Squire"));
		Assert.Contains("Knight", SteamUserStats.storedAchievements);
	}

	[Fact]
	public void ReportScoreUploadsKeepBestToAFoundBoard()
	{
		TestScene.NewDataFolder();
		TestScene.Start();
		bool? uploaded = null;
		Social.ReportScore(30, "Monsters Killed", ok => uploaded = ok);
		// Nothing is uploaded until the lookup completes two steps later.
		Assert.False(SteamUserStats.scores.ContainsKey("Monsters Killed"));
		Engine.Step(2);
		Assert.True(uploaded);
		Social.ReportScore(10, "Monsters Killed", null);
		Engine.Step(2);
		// The lower score of 10 leaves the best score of 30 in place.
		Assert.Equal(30, SteamUserStats.scores["Monsters Killed"]);
	}

	[Fact]
	public void AMissingBoardLogsAnError()
	{
		TestScene.NewDataFolder();
		TestScene.Start();
		var errors = new StringWriter();
		// Standard error is swapped for a StringWriter to capture the log, then put back before
		// the asserts run.
		var stderr = System.Console.Error;
		System.Console.SetError(errors);
		bool? uploaded = null;
		Social.ReportScore(5, "Fastest Run", ok => uploaded = ok);
		Engine.Step(2);
		System.Console.SetError(stderr);
		Assert.False(uploaded);
		Assert.Contains("OnLeaderboardFindResult failed", errors.ToString());
		Assert.Empty(SteamUserStats.scores);
	}
}
