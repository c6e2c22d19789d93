/*
 * Tests for stats and achievement reporting. They seed counters in the shared and campaign saves,
 * call StatsCenter, step the engine, and read the scores and storedAchievements that reached the
 * SteamUserStats class.
 */
using System.Collections.Generic;
using SaveData;
using Steamworks;
using UnityEngine;
using Xunit;

public class AchievementsTests
{
	[Fact]
	public void AKilledMonsterRaisesBothCountersAndReportsTheScore()
	{
		TestScene.NewDataFolder();
		TestScene.Start();
		// The shared counter starts at 4, so one kill gives 5. The campaign counter starts empty
		// and reaches 1, which shows the two saves count apart. The reported score equals the
		// shared total.
		SaveManager.Instance.SharedSave.Achievements.Progress[AchievementID.MONSTERS_KILLED] = 4;
		StatsCenter.KilledMonster(new GameObject("Rat").AddComponent<MonsterCharacter>());
		Engine.Step(2);
		Assert.Equal(5, SaveManager.Instance.SharedSave.Achievements.Progress[AchievementID.MONSTERS_KILLED]);
		Assert.Equal(1, SaveManager.Instance.CampaignSave.Achievements.Progress[AchievementID.MONSTERS_KILLED]);
		Assert.Equal(5, SteamUserStats.scores["Monsters Killed"]);
	}

	[Fact]
	public void SpendingPast9000GoldReportsTheBigSpender()
	{
		TestScene.NewDataFolder();
		TestScene.Start();
		// 8990 stays under the 9000 mark; the next 20 brings the total to 9010 and must report the
		// achievement.
		StatsCenter.SpentGold(8990);
		Assert.DoesNotContain("The Big Spender", SteamUserStats.storedAchievements);
		StatsCenter.SpentGold(20);
		Assert.Contains("The Big Spender", SteamUserStats.storedAchievements);
	}

	[Fact]
	public void TheStartReportsAgainWhatTheSavesEarned()
	{
		TestScene.NewDataFolder();
		TestScene.Start();
		var progress = SaveManager.Instance.SharedSave.Achievements.Progress;
		progress[AchievementID.LUCKY] = 1;
		progress[AchievementID.FENG_SHUI_MASTER] = 4;
		progress[AchievementID.MONSTERS_KILLED] = 3;
		SaveManager.Instance.CampaignSave.MagazineContentProvisioned.Add("ClassDruid");
		// Offline, a finished dungeon is only counted.
		Social.Active = null;
		StatsCenter.DungeonCompleted();
		// Both saves are written so the second start on the same folder reads this progress back.
		SaveManager.Instance.SaveSharedToDisk();
		SaveManager.Instance.SaveCampaignToDisk();

		TestScene.Start();
		// The set must match exactly, so the seeded forest and monster counters must not be
		// reported at these values. The provisioned class content also gives the druid counter 1.
		Assert.Equal(new HashSet<string> { "Lucky", "Class Druid", "Dungeon Delver" }, SteamUserStats.storedAchievements);
		Assert.Equal(1, SaveManager.Instance.SharedSave.Achievements.Progress[AchievementID.DRUID]);
	}

	[Fact]
	public void IdsAreLookedUpBothWays()
	{
		TestScene.NewDataFolder();
		TestScene.Start();
		Assert.Equal("Dress Up", KoPP2Achievements.GetAchievementID(AchievementID.DRESS_UP));
		Assert.Equal(AchievementID.KING, KoPP2Achievements.GetAchievementIDFromPlatId("King"));
		// A platform id that matches no achievement gives null rather than throwing.
		Assert.Null(KoPP2Achievements.GetAchievementIDFromPlatId("Nobody"));
	}
}
