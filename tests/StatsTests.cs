/*
 * Checks that StatsCenter passes gameplay moments to its static events and to the analytics
 * tracker. It covers gold gained and spent, notification clicks mapped from ids to names, funnel
 * stages along with the stage before them, and level milestones. Each test starts from a fresh
 * data folder and scene. Each test also removes its own listeners at the end, because the events
 * are static and would otherwise fire into later tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.adjust.sdk;
using UnityEngine;
using Xunit;

public class StatsTests
{
	[Fact]
	public void AThrowingListenerDoesNotStopTheNextAndSpendingIsNegative()
	{
		TestScene.NewDataFolder();
		TestScene.Start();
		var amounts = new List<int>();
		// This listener throws and is added first, so the test shows that the listener after it
		// still runs.
		Action<GoldEventData> thrower = data => throw new InvalidOperationException();
		Action<GoldEventData> listener = data => amounts.Add(data.goldAmount);
		StatsCenter.GoldGainedEvent += thrower;
		StatsCenter.GoldGainedEvent += listener;
		StatsCenter.PartyGainedGold(new GoldEventData(30, "loot", null, null, null));
		StatsCenter.PartyUsedGold(new GoldEventData(50, "shop", null, null, null));
		StatsCenter.GoldGainedEvent -= thrower;
		StatsCenter.GoldGainedEvent -= listener;
		// Spending 50 arrives as -50 on the same GoldGainedEvent that reports gains.
		Assert.Equal(new[] { 30, -50 }, amounts);
	}

	[Fact]
	public void NotificationClicksAreReportedByName()
	{
		TestScene.NewDataFolder();
		TestScene.Start();
		var names = new List<string>();
		Action<string> listener = names.Add;
		StatsCenter.NotificationClickEvent += listener;
		StatsCenter.NotificationClicked("2");
		StatsCenter.NotificationClicked("4");
		StatsCenter.NotificationClicked("9");
		StatsCenter.NotificationClickEvent -= listener;
		// An id with no known name, such as "9", comes back as "unknown".
		Assert.Equal(new[] { "comeback_short_notification", "gachachest_notification", "unknown" }, names);
	}

	[Fact]
	public void StartProcessPassesThePreviousStageAndStoresTheNew()
	{
		TestScene.NewDataFolder();
		TestScene.Start();
		var stages = new List<string>();
		Action<string, string> listener = (stage, previous) => stages.Add(previous + ">" + stage);
		StatsCenter.StartProcessEvent += listener;
		StatsCenter.StartProcess("intro");
		StatsCenter.StartProcess("first_battle");
		StatsCenter.StartProcessEvent -= listener;
		// The first stage has an empty previous stage, which gives ">intro".
		Assert.Equal(new[] { ">intro", "intro>first_battle" }, stages);
		Assert.Equal("first_battle", SaveManager.Instance.CampaignSave.LastFunnelStage);
	}

	[Fact]
	public void ALevel30CharacterSendsEachMilestoneOnceOverTwoLevelUps()
	{
		TestScene.NewDataFolder();
		TestScene.Start();
		// The tracked list is cleared so only this test's events count; a second level-up at 30
		// must add nothing, so each milestone token appears once.
		Adjust.trackedEvents.Clear();
		var hero = new GameObject("Hero").AddComponent<PlayerCharacter>();
		hero.Level = 30;
		StatsCenter.CharacterLeveled(hero);
		StatsCenter.CharacterLeveled(hero);
		Assert.Equal(new[] { "5f6son", "eehfdf", "du34gp", "n59w5u", "vu4v6b" }, Adjust.trackedEvents.Select(e => e.eventToken));
	}
}
