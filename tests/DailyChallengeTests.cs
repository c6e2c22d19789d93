using System;
using System.Linq;
using SaveData;
using UnityEngine;
using Xunit;

public class DailyChallengeTests
{
	static DailyChallengeScreen Open()
	{
		ScreenHelper.Instance.Trigger(PanelStates.DailyChallenge);
		return ScreenHelper.Instance.GetScreen<DailyChallengeScreen>("Panel-DailyChallenge");
	}

	static ListBox Box(DailyChallengeScreen screen)
	{
		return screen.GetComponentInChildren<ListBox>();
	}

	[Fact]
	public void OpeningFillsFourChallengesAndEachDayAddsOneUpToFour()
	{
		TestScene.NewDataFolder();
		TestScene.Start();
		var save = SaveManager.Instance.SharedSave;
		var screen = Open();
		Assert.Equal(new[] { 1, 2, 3, 4 }, save.ActiveDailyChallenges.Select(X => X.id));
		Assert.Equal(4, save.ActiveDailyChallenges.Select(X => X.type).Distinct().Count());
		var first = save.ActiveDailyChallenges[0];
		Assert.Equal(Language.Get("DailyChallenge_" + first.type), Box(screen).buttons[0].label.text);
		Assert.Equal("0/" + first.totalRequired, Box(screen).buttons[0].progressLabel.text);

		save.ActiveDailyChallenges.RemoveRange(0, 3);
		ScreenHelper.Instance.Trigger(PanelStates.Back);
		Open();
		Assert.Single(save.ActiveDailyChallenges);

		save.FirstDailyChallengeCheck = save.LastDailyChallengeCheck = DateTime.UtcNow.AddDays(-2).AddMinutes(-1);
		ScreenHelper.Instance.Trigger(PanelStates.Back);
		Open();
		Assert.Equal(new[] { 4, 5, 6 }, save.ActiveDailyChallenges.Select(X => X.id));
		save.LastDailyChallengeCheck = save.FirstDailyChallengeCheck = DateTime.UtcNow.AddDays(-5);
		ScreenHelper.Instance.Trigger(PanelStates.Back);
		Open();
		Assert.Equal(new[] { 4, 5, 6, 7 }, save.ActiveDailyChallenges.Select(X => X.id));
	}

	[Fact]
	public void EventsCountBeforeTheScreenIsShownAndGoldIsPaidAfterThePopup()
	{
		TestScene.NewDataFolder();
		TestScene.Start();
		var save = SaveManager.Instance.SharedSave;
		var kill = save.ActiveDailyChallenges[0];
		kill.type = DailyChallenge.ChallengeType.Kill;
		kill.rewardType = DailyChallenge.RewardType.Gold;
		kill.completedSoFar = kill.totalRequired - 2;
		var others = save.ActiveDailyChallenges.Skip(1).ToList();

		StatsCenter.KilledMonster(new GameObject("Rat").AddComponent<MonsterCharacter>());
		Assert.Equal(kill.totalRequired - 1, kill.completedSoFar);
		var screen = Open();
		UICamera.Notify(screen.claimButton.gameObject, "OnClick", null);
		Assert.Equal(4, save.ActiveDailyChallenges.Count);
		StatsCenter.KilledMonster(new GameObject("Rat").AddComponent<MonsterCharacter>());
		UICamera.Notify(Box(screen).buttons[0].gameObject, "OnClick", null);
		Assert.True(screen.claimButton.IsEnabled);
		Assert.All(others, X => Assert.Equal(0, X.completedSoFar));

		// Without a campaign a double click claims nothing either.
		var campaign = GameManager.Instance.currentCampaign;
		GameManager.Instance.currentCampaign = null;
		UICamera.Notify(Box(screen).buttons[0].gameObject, "OnDoubleClick", null);
		Assert.Equal(4, save.ActiveDailyChallenges.Count);
		GameManager.Instance.currentCampaign = campaign;

		int gold = save.Gold;
		UICamera.Notify(screen.claimButton.gameObject, "OnClick", null);
		Assert.Equal(3, save.ActiveDailyChallenges.Count);
		Engine.Step(2);
		Assert.Equal(gold, save.Gold);
		var popup = ScreenHelper.Instance.GetScreen<PopupAlert>("Panel-Alert(Clone)");
		UICamera.Notify(popup._okButton.gameObject, "OnClick", null);
		Engine.Step(2);
		Assert.Equal(gold + 250, save.Gold);
		UICamera.Notify(screen.transform.Find("Close").gameObject, "OnClick", null);
		Assert.False(screen.gameObject.activeSelf);
	}
}
