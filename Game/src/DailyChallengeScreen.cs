using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using SaveData;
using UnityEngine;

using Random = UnityEngine.Random;

public class DailyChallengeScreen : MonoBehaviour
{
	// Prefab to instantiate for list of challenges
	public GameObject listBoxPrefab;
	public Vector3 listBoxPosition;

	// Prefab to instantiate for stats display
	public GameObject itemStatsDisplayPrefab;
	public Vector3 itemStatsDisplayPosition;

	public GameObject descriptionParent;
	public UILabel descriptionLine1;
	public UILabel descriptionLine2;

	public JalririaSimpleButton claimButton;
	public UILabel claimLabel;

	// Local variables
	ListBox listBox;
	ItemStatsDisplay itemStatsDisplay;
	const int MaxChallenges = 4;

	// Use this for initialization
	void Awake()
	{
		// Create the list box and the item stats display
		listBox = listBoxPrefab.Instantiate<ListBox>(transform, listBoxPosition);
		listBox.Initialize(Language.Get("DailyChallenge_ActiveChallenges"));
		listBox.ItemSelectionChangedEvent += UpdateSelectedIndex;
		listBox.ItemDoubleClickedEvent += ItemDoubleClick;

		itemStatsDisplay = itemStatsDisplayPrefab.Instantiate<ItemStatsDisplay>(transform, itemStatsDisplayPosition);

		// These are static events. Each handler counts progress into the shared save, whether or
		// not this screen is visible.
		StatsCenter.CraftItemSucceededEvent += CraftedItem;
		StatsCenter.ExploredDungeonRoomEvent += ExploredDungeonRoom;
		StatsCenter.KilledMonsterEvent += KilledMonster;
		StatsCenter.SoldItemEvent += SoldItem;
		StatsCenter.TravelledRouteEvent += TravelledRoute;
		StatsCenter.UsedConsumableEvent += UsedConsumable;
		StatsCenter.UsedSkillEvent += UsedSkill;
	}

	void OnDestroy()
	{
		StatsCenter.CraftItemSucceededEvent -= CraftedItem;
		StatsCenter.ExploredDungeonRoomEvent -= ExploredDungeonRoom;
		StatsCenter.KilledMonsterEvent -= KilledMonster;
		StatsCenter.SoldItemEvent -= SoldItem;
		StatsCenter.TravelledRouteEvent -= TravelledRoute;
		StatsCenter.UsedConsumableEvent -= UsedConsumable;
		StatsCenter.UsedSkillEvent -= UsedSkill;
	}

	void OnEnable()
	{
		UpdateChallenges();
	}

	void UpdateChallenges()
	{
		List<DailyChallenge> active = SaveManager.Instance.SharedSave.ActiveDailyChallenges;
		DateTime first = SaveManager.Instance.SharedSave.FirstDailyChallengeCheck;
		DateTime last = SaveManager.Instance.SharedSave.LastDailyChallengeCheck;
		int numChallengesToUpdate = 0;

		// Check if we need new challenges
		bool firstTime = first == DateTime.MinValue;
		// An unset save holds DateTime.MinValue, so this branch runs only once per shared save. It
		// starts the day count and fills all four slots.
		if (firstTime)
		{
			// Create all the challenges
			first = DateTime.UtcNow;
			SaveManager.Instance.SharedSave.FirstDailyChallengeCheck = first;
			numChallengesToUpdate = MaxChallenges;
			active.Clear();
		}
		else
		{
			// Check for number of days since the first/last check
			int timeSinceLast = (last - first).Days;
			int timeSinceFirst = (DateTime.UtcNow - first).Days;
			// Whole days are counted from the first check, not from midnight, so this is the
			// number of day boundaries crossed since the last check. For example, if the first
			// check was at day 0 10:00 and the last at day 2 09:00, that gap is 1 day; a check at
			// day 3 11:00 is 3 days from the first, so 2 challenges are added. The loop below also
			// stops once four are active.
			numChallengesToUpdate = Mathf.Min(timeSinceFirst - timeSinceLast, MaxChallenges);
		}

		// Get the highest existing challenge ID
		int highestId = 0;
		// Ids only grow, so new challenges always sort after older ones, and sorting by id keeps
		// them in creation order.
		active.ForEach(X => highestId = Mathf.Max(highestId, X.id));
		for (int i = 0; i < numChallengesToUpdate && active.Count < MaxChallenges; i++)
		{
			// Add a new challenge
			highestId++;
			// Passes the types already active to the generator.
			DailyChallenge newChallenge = DailyChallengeExt.CreateRandom(highestId, active.ConvertAll(X => X.type));
			active.Add(newChallenge);
		}

		SaveManager.Instance.SharedSave.LastDailyChallengeCheck = DateTime.UtcNow;
		// The check time is saved before the list is shown, so reopening the screen on the same
		// day adds nothing.
		SaveManager.Instance.SaveSharedToDisk(false);

		// Resort the list by ids
		active.Sort((X, Y) => X.id.CompareTo(Y.id));

		// Update the listbox
		listBox.SetItems(active.ConvertAll<ListBox.IListBoxItem>(DailyChallengeListItemAdapter.Converter));
		listBox.UpdateSelectedIndex(0);
	}

	void ItemDoubleClick(int index)
	{
		// Claim reward if we can
		Claim();
	}

	void UpdateSelectedIndex(int index)
	{
		// Grab the challenge we're currently showing info for
		List<DailyChallenge> active = SaveManager.Instance.SharedSave.ActiveDailyChallenges;
		DailyChallenge challenge = null;
		// An index past the end of the list shows the placeholder and keeps claiming disabled.
		if (active.Count > index)
		{
			challenge = active[index];
		}

		if (challenge != null)
		{
			challenge = active[index];
			Item rewardItem = challenge.RewardItem();
			if (rewardItem == null)
			{
				// This is a special item
				string spriteName = challenge.RewardSpriteName();
				string title = challenge.RewardTitle();
				string description = challenge.RewardText();
				itemStatsDisplay.ShowSpecialInfo(spriteName, title, description);
			}
			else
			{
				// This is a normal item: show it
				itemStatsDisplay.ShowItem(rewardItem);
			}

			// Determine whether the claim button should be enabled
			bool isInCampaign = GameManager.Instance.currentCampaign != null;
			// Claiming needs both a completed challenge and an active campaign.
			claimButton.IsEnabled = challenge.Completed() && isInCampaign;
		}
		else
		{
			itemStatsDisplay.ShowSpecialInfo("crafting_unknownresult", null, null);
			claimButton.IsEnabled = false;
		}

		// Always show the description
		descriptionParent.SetActive(true);
		SetDescription(challenge);
	}

	public void Claim()
	{
		// Give the reward if it's done
		List<DailyChallenge> active = SaveManager.Instance.SharedSave.ActiveDailyChallenges;
		// This relies on SelectedIndex pointing into the active list. A double click claims too, so
		// the campaign the claim button asks for is checked here as well.
		DailyChallenge challenge = active[listBox.SelectedIndex];
		if (challenge.Completed() && GameManager.Instance.currentCampaign != null)
		{
			// Give the reward
			StartCoroutine(GiveReward(challenge));

			// Remove the challenge
			active.RemoveAt(listBox.SelectedIndex);
			UpdateChallenges();
		}
	}

	IEnumerator GiveReward(DailyChallenge challenge)
	{
		// Three possible classes of rewards: gold, item and recipe
		switch (challenge.rewardType)
		{
			case DailyChallenge.RewardType.Gold:
				// Gold reward
				{
					PopupAlert popup = PopupAlert.Show(new Popup.AlertOptions().Title(Language.Get("GetGold_GoldReceived_Title")).Message(Language.GetWithParams("Victory_GoldForParty", challenge.RewardGold())));
					yield return StartCoroutine(popup.Result.Wait);
				}

				GameManager.Instance.GainGold(challenge.RewardGold());
				StatsCenter.PartyGainedGold(new GoldEventData(challenge.RewardGold(), "daily_challenge", "daily_challenge_" + challenge.id, string.Empty, string.Empty));
				break;

			case DailyChallenge.RewardType.Item:
				{
					// Item reward
					string title = Language.Get("TravelResult_FoundItem_DialogTitle");
					// The NGUI colour tag tints only the item name.
					string msg = Language.Get("TravelResult_FoundItem_DialogMsg") + "\n[22AA22]" + challenge.RewardItem().ItemName(1);

					PopupAlert popup = PopupAlert.Show(
						new Popup.AlertOptions().Title(title).Message(msg).ItemSpriteName(challenge.RewardItem().SpriteName));
					yield return StartCoroutine(popup.Result.Wait);

					Item item = challenge.RewardItem();
					GameManager.Instance.AddItemToInventory(item, 1, false);
					StatsCenter.PartyGainedNewItem(item, 1);
					StatsCenter.PartyGainedItem(item, "daily_challenge", 1);
				}
				break;

			case DailyChallenge.RewardType.Recipe:
				{
					// Give a recipe
					string recipe = challenge.RewardRecipe();
					if (recipe != null)
					{
						// Unlike gold and items, the recipe is unlocked before its popup is shown.
						GameManager.Instance.AddRecipeUnlocked(recipe);

						// Show it to the player
						ICraftRecipe foundRecipe = CraftRecipeStorage.Instance.GetRecipeWithId(recipe);

						PopupAlert popup = PopupAlert.Show(new Popup.AlertOptions().Title(Language.Get("Crafting_RecipeUnlocked_Title")).Message(Language.GetWithParams("Crafting_RecipeUnlocked", foundRecipe.ResultingItem.ItemName(1))).ItemSpriteName(foundRecipe.ResultingItem.SpriteName));
						yield return StartCoroutine(popup.Result.Wait);
					}
					else
					{
						// No recipes left: give gold instead
						challenge.rewardType = DailyChallenge.RewardType.Gold;
						yield return StartCoroutine(GiveReward(challenge));
					}
				}
				break;
		}
	}

	public void ShowRewardDescription()
	{
		descriptionParent.SetActive(false);
	}

	void SetDescription(DailyChallenge challenge)
	{
		if (challenge != null)
		{
			// The localization table needs a "DailyChallenge_<Type>" key and a "_Detailed" key
			// that takes the remaining count as a parameter.
			string line = "DailyChallenge_" + challenge.type;
			descriptionLine1.text = Language.Get(string.Format(line, string.Empty));
			descriptionLine2.text = Language.GetWithParams(string.Format(line + "_Detailed", new object[0]), challenge.StillRequired());
		}
		else
		{
			descriptionLine1.text = Language.Get("DailyChallenge_NoQuestsTitle");
			descriptionLine2.text = Language.Get("DailyChallenge_NoQuestsText");
		}
	}

	public void Close()
	{
		// Close this screen
		ScreenHelper.Instance.Trigger(PanelStates.Back);
	}

	// Here we track the various actions that we are interested in, to decide whether certain objectives have been completed
	void CraftedItem(Item item, bool knownRecipe, int cost)
	{
		// Successfully crafted an item
		IncrementProgressForType(DailyChallenge.ChallengeType.Craft);
	}

	void UsedSkill(Skill skill)
	{
		if (skill.isSpell)
		{
			// Used a spell
			IncrementProgressForType(DailyChallenge.ChallengeType.Spell);
		}
	}

	void UsedConsumable(Item item)
	{
		if (item.ItemType == ItemType.Usable)
		{
			// Used some type of object
			IncrementProgressForType(DailyChallenge.ChallengeType.Consume);
		}
	}

	void TravelledRoute()
	{
		// Travelled a different route
		IncrementProgressForType(DailyChallenge.ChallengeType.Travel);
	}

	void SoldItem(Item item)
	{
		// Sold an item
		IncrementProgressForType(DailyChallenge.ChallengeType.Sell);
	}

	void KilledMonster(MonsterCharacter monster)
	{
		// Killed a monster
		IncrementProgressForType(DailyChallenge.ChallengeType.Kill);
	}

	void ExploredDungeonRoom()
	{
		// Explored a room
		IncrementProgressForType(DailyChallenge.ChallengeType.ExploreRoom);
	}

	/// <summary>
	/// Every active challenge of the given type advances by one per event. Challenges that are
	/// already completed stop counting.
	/// </summary>
	void IncrementProgressForType(DailyChallenge.ChallengeType type)
	{
		// Go through all the current challenges
		List<DailyChallenge> active = SaveManager.Instance.SharedSave.ActiveDailyChallenges;
		foreach (DailyChallenge challenge in active)
		{
			// Check type and whether it's completed already
			if (challenge.type == type && !challenge.Completed())
			{
				challenge.completedSoFar++;
			}
		}
	}

	public class DailyChallengeListItemAdapter : ListBox.IListBoxItem
	{
		DailyChallenge challenge;

		public DailyChallengeListItemAdapter(DailyChallenge challenge)
		{
			this.challenge = challenge;
		}

		public static ListBox.IListBoxItem Converter(DailyChallenge challenge)
		{
			return new DailyChallengeListItemAdapter(challenge);
		}

		public string Text
		{
			get { return challenge.Description(); }
		}

		public string Progress
		{
			// Shown as, for example, "3/10".
			get { return challenge.completedSoFar + "/" + challenge.totalRequired; }
		}

		public string SpriteName
		{
			get
			{
				// A new ChallengeType needs its own case here, or it shows the empty sprite.
				switch (challenge.type)
				{
					case DailyChallenge.ChallengeType.Spell:
						return "daily_spell";
					case DailyChallenge.ChallengeType.Sell:
						return "daily_sell";
					case DailyChallenge.ChallengeType.Consume:
						return "daily_consumable";
					case DailyChallenge.ChallengeType.Kill:
						return "daily_kill";
					case DailyChallenge.ChallengeType.Travel:
						return "daily_travel";
					case DailyChallenge.ChallengeType.Craft:
						return "daily_craft";
					case DailyChallenge.ChallengeType.ExploreRoom:
						return "daily_dungeon";
					default:
						return Helper.EmptySprite;
				}
			}
		}

		public string SpriteAnimPrefix
		{
			get { return Helper.EmptySprite; }
		}
	}
}
