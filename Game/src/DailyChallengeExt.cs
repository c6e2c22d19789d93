using System.Collections.Generic;
using System.Linq;
using SaveData;

/// <summary>
/// What a saved daily challenge asks for and pays: its type sets how many actions it needs, its
/// reward is gold, an item of the library or the next locked recipe.
/// </summary>
public static class DailyChallengeExt
{
	// Actions needed, by ChallengeType: Spell, Craft, Consume, Travel, Sell, Kill, ExploreRoom.
	static readonly int[] Required = { 10, 3, 5, 3, 5, 20, 10 };
	const int GoldReward = 250;

	/// <summary>
	/// A challenge of a type not yet active, with a random reward.
	/// </summary>
	public static DailyChallenge CreateRandom(int id, List<DailyChallenge.ChallengeType> activeTypes)
	{
		var type = ((DailyChallenge.ChallengeType[])System.Enum.GetValues(typeof(DailyChallenge.ChallengeType))).Except(activeTypes).ToList().GetRandomItem();
		var challenge = new DailyChallenge { id = id, type = type, totalRequired = Required[(int)type], rewardType = (DailyChallenge.RewardType)UnityEngine.Random.Range(0, 3) };
		if (challenge.rewardType == DailyChallenge.RewardType.Item)
			challenge.rewardItemId = GameLibrary.Instance.items.FindAll(X => X.ItemType == ItemType.Usable).GetRandomItem().itemId;
		return challenge;
	}

	public static bool Completed(this DailyChallenge challenge)
	{
		return challenge.completedSoFar >= challenge.totalRequired;
	}

	public static int StillRequired(this DailyChallenge challenge)
	{
		return challenge.totalRequired - challenge.completedSoFar;
	}

	public static string Description(this DailyChallenge challenge)
	{
		return Language.Get("DailyChallenge_" + challenge.type);
	}

	public static int RewardGold(this DailyChallenge challenge)
	{
		return GoldReward;
	}

	public static Item RewardItem(this DailyChallenge challenge)
	{
		if (challenge.rewardType != DailyChallenge.RewardType.Item)
			return null;
		return GameLibrary.Instance.items.Find(X => X.itemId == challenge.rewardItemId);
	}

	/// <summary>
	/// The first recipe that neither starts unlocked nor is unlocked in the campaign, or null.
	/// </summary>
	public static string RewardRecipe(this DailyChallenge challenge)
	{
		CraftRecipe recipe = CraftRecipeStorage.Instance.recipes.Find(X => !X.StartUnlocked && !SaveManager.Instance.CampaignSave.UnlockedRecipes.Contains(X.Id));
		return recipe == null ? null : recipe.Id;
	}

	public static string RewardSpriteName(this DailyChallenge challenge)
	{
		return challenge.rewardType == DailyChallenge.RewardType.Gold ? "daily_reward_gold" : "daily_reward_recipe";
	}

	public static string RewardTitle(this DailyChallenge challenge)
	{
		return Language.GetWithParams("DailyChallenge_Reward" + challenge.rewardType, challenge.RewardGold());
	}

	public static string RewardText(this DailyChallenge challenge)
	{
		return Language.GetWithParams("DailyChallenge_Reward" + challenge.rewardType + "_Text", challenge.RewardGold());
	}
}
