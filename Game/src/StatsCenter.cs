/*
 * Gathers gameplay, store, social and tutorial happenings into static events that analytics
 * listeners subscribe to. Each public method is the entry point for its event and hands its
 * arguments to the RaiseEvent overload with the same number of parameters. RaiseEvent calls each
 * subscriber separately inside its own try block, so a listener that throws is skipped without
 * stopping the other listeners or the game code that made the report. Some entry points shape the
 * data first: null search results become empty, spent gold and diamonds become negative,
 * notification ids are mapped to names, and crafting splits into success or failure. Level
 * milestones are also sent to Adjust, once per shared save.
 */
using System;
using UnityEngine;
using com.adjust.sdk;
using GameSparks.Api.Responses;

public static class StatsCenter
{
	// Use Skill
	public static event Action<Skill> UsedSkillEvent = delegate { };

	public static void UsedSkill(Skill skill)
	{
		RaiseEvent(UsedSkillEvent, skill);
	}


	// Sold Item
	public static event Action<Item> SoldItemEvent = delegate { };

	public static void SoldItem(Item item)
	{
		RaiseEvent(SoldItemEvent, item);
	}


	// Used Consumable
	public static event Action<Item> UsedConsumableEvent = delegate { };

	public static void UsedConsumable(Item item)
	{
		RaiseEvent(UsedConsumableEvent, item);
	}


	/// <summary>
	/// Raised directly through Item, and also once per unit by PartyGainedItem with lost set to
	/// false; the reason string is passed on as given.
	/// </summary>
	public static event Action<Item, string, bool> ItemEvent = delegate { };

	public static void Item(Item item, string reason, bool lost)
	{
		RaiseEvent(ItemEvent, item, reason, lost);
	}



	// Killed Monster
	public static event Action<MonsterCharacter> KilledMonsterEvent = delegate { };

	public static void KilledMonster(MonsterCharacter monster)
	{
		RaiseEvent(KilledMonsterEvent, monster);
	}



	// Travelled Route
	public static event Action TravelledRouteEvent = delegate { };

	public static void TravelledRoute()
	{
		RaiseEvent(TravelledRouteEvent);
	}



	// Created an Item at the Workbench
	public static event Action<Item, bool, int> CraftItemAttemptedEvent = delegate { };
	public static event Action<Item, bool, int> CraftItemSucceededEvent = delegate { };
	public static event Action<bool, int> CraftItemFailedEvent = delegate { };

	/// <summary>
	/// Every call raises CraftItemAttemptedEvent first and then exactly one outcome. A null item
	/// counts as a failed craft and drops the item argument; any other item raises
	/// CraftItemSucceededEvent. For example, a null item with cost 40 gives Attempted(null, known,
	/// 40) and then Failed(known, 40).
	/// </summary>
	public static void CraftedItem(Item item, bool knownRecipe, int cost)
	{
		RaiseEvent(CraftItemAttemptedEvent, item, knownRecipe, cost);
		if (item == null)
		{
			RaiseEvent(CraftItemFailedEvent, knownRecipe, cost);
		}
		else
		{
			RaiseEvent(CraftItemSucceededEvent, item, knownRecipe, cost);
		}
	}


	// Enter Unknown Dungeon Room
	public static event Action ExploredDungeonRoomEvent = delegate { };

	public static void ExploredDungeonRoom()
	{
		RaiseEvent(ExploredDungeonRoomEvent);
	}

	// Character Level Up
	public static event Action<PlayerCharacter> CharacterLeveledEvent = delegate { };

	public static void CharacterLeveled(PlayerCharacter character)
	{
		// Milestone events need the shared save, which holds the sent-once marks. Without it no
		// milestone is sent, but CharacterLeveledEvent below is still raised.
		if (SaveManager.Instance.SharedSave != null)
		{
			// The checks are not exclusive: a character at level 22 passes the 5, 10 and 20 tests.
			// SendLimitedAdjustEvent drops keys that were already sent, so a jump from level 4 to
			// 22 sends all three, while a later level 23 sends nothing new.
			if (character.Level >= 5)
			{
				SendLimitedAdjustEvent("5f6son");
			}
			if (character.Level >= 10)
			{
				SendLimitedAdjustEvent("eehfdf");
			}
			if (character.Level >= 20)
			{
				SendLimitedAdjustEvent("du34gp");
			}
			if (character.Level >= 25)
			{
				SendLimitedAdjustEvent("n59w5u");
			}
			if (character.Level >= 30)
			{
				SendLimitedAdjustEvent("vu4v6b");
			}
		}
		RaiseEvent(CharacterLeveledEvent, character);
	}

	/// <summary>
	/// Sends the event only when the shared save holds no limit named "AdjustEvent_" plus the key,
	/// and records that limit when it sends, so each key goes out once.
	/// </summary>
	public static void SendLimitedAdjustEvent(string eventKey)
	{
		if (SaveManager.Instance.SharedSave != null && !SaveManager.Instance.SharedSave.Limits.Contains("AdjustEvent_" + eventKey))
		{
			AdjustEvent evt = new AdjustEvent(eventKey);
			Adjust.trackEvent(evt);
			// The mark is added only after trackEvent returns. If tracking throws, the key stays
			// unmarked and a later call tries again; the exception is not caught here and reaches
			// the caller.
			SaveManager.Instance.SharedSave.Limits.Add("AdjustEvent_" + eventKey);
		}
	}

	// Completes and Starts Quest
	public static event Action<Quest> StartedQuestEvent = delegate { };
	public static event Action<Quest, string> EndedQuestEvent = delegate { };

	public static void StartedQuest(Quest quest)
	{
		RaiseEvent(StartedQuestEvent, quest);
	}

	public static void EndedQuest(Quest quest, string completed)
	{
		RaiseEvent(EndedQuestEvent, quest, completed);
	}


	// Opened the player's handbook
	public static event Action OpenedPlayersHandbookEvent = delegate { };

	public static void OpenedPlayersHandbook()
	{
		RaiseEvent(OpenedPlayersHandbookEvent);
	}


	// Sharing video result
	public static event Action VideoShareEvent = delegate { };

	public static void VideoShare()
	{
		RaiseEvent(VideoShareEvent);
	}


	public static event Action<string> TwitterLinkOpenedEvent = delegate { };

	public static void TwitterLinkOpened(string link)
	{
		RaiseEvent(TwitterLinkOpenedEvent, link);
	}



	// Opened the Magazine screen
	public static event Action MagazineAccessedEvent = delegate { };

	public static void MagazineAccessed()
	{
		RaiseEvent(MagazineAccessedEvent);
	}


	// Opened the unlockable screen
	public static event Action BestiaryAccessedEvent = delegate { };

	public static void BestiaryAccessed()
	{
		RaiseEvent(BestiaryAccessedEvent);
	}


	// Used a skillpoint
	public static event Action<Skill, PlayerCharacter> SkillUpgradedEvent = delegate { };

	public static void SkillUpgraded(Skill skill, PlayerCharacter character)
	{
		RaiseEvent(SkillUpgradedEvent, skill, character);
	}


	// Battle start
	public static event Action CreatedBattleEvent = delegate { };

	public static void CreatedBattle()
	{
		RaiseEvent(CreatedBattleEvent);
	}


	// Battle End
	public static event Action BattleOverEvent = delegate { };

	public static void BattleOver()
	{
		RaiseEvent(BattleOverEvent);
	}

	// Dungeon start
	public static event Action StartedDungeonEvent = delegate { };

	public static void StartedDungeon()
	{
		RaiseEvent(StartedDungeonEvent);
	}

	// Dungeon End
	public static event Action DungeonCompletedEvent = delegate { };

	public static void DungeonCompleted()
	{
		RaiseEvent(DungeonCompletedEvent);
	}

	// Dungeon End
	public static event Action<bool> EndedDungeonEvent = delegate { };

	public static void EndedDungeon(bool succeeded)
	{
		RaiseEvent(EndedDungeonEvent,succeeded);
	}


	// Bought store item
	public static event Action<Item> BoughtItemEvent = delegate { };
	public static event Action<PurchasableItem, float> BoughtConsumableIAPEvent = delegate { };

	public static void BoughtItem(Item item)
	{
		RaiseEvent(BoughtItemEvent, item);
	}

	public static void BoughtConsumableIAP(PurchasableItem item, float dollarAmount)
	{
		RaiseEvent(BoughtConsumableIAPEvent, item, dollarAmount);
	}


	public static event Action<string> SearchedEvent = delegate { };

	public static void Searched(string treasure)
	{
		// Listeners always receive a non-null string, because null is replaced by an empty one.
		if (treasure == null)
			treasure = string.Empty;

		RaiseEvent(SearchedEvent, treasure);
	}


	// Sudden death
	public static event Action<Character> SuddenDeathEvent = delegate { };

	public static void SuddenDeath(Character dyingChar)
	{
		RaiseEvent(SuddenDeathEvent, dyingChar);
	}


	// All the searched details are found
	public static event Action AllSearchCluesFoundEvent = delegate { };

	public static void AllSearchCluesFound()
	{
		RaiseEvent(AllSearchCluesFoundEvent);
	}

	public static event Action<Item> PartyGainedNewItemEvent = delegate { };

	public static event Action<Item, string, int> ItemGainedEvent = delegate { };

	/// <summary>
	/// Each unit is relayed to ItemEvent before the single summary event: a count of 3 raises
	/// ItemEvent three times with lost false, then ItemGainedEvent once with 3. A count of zero or
	/// below skips the loop, but ItemGainedEvent still fires with that count.
	/// </summary>
	public static void PartyGainedItem(Item item, string source, int count)
	{
		for (int i = 0; i < count; ++i)
		{
			Item(item, source, false); // Relay this (legacy analytics)
		}
		RaiseEvent(ItemGainedEvent, item, source, count);
	}



	public static event Action<string, string, bool, string> FriendCodeRedeemed = delegate { };

	public static void FriendCode(string code, string friendId, bool sent, string source)
	{
		RaiseEvent(FriendCodeRedeemed, code, friendId, sent, source);
	}



	/// <summary>
	/// Carries both gains and spends of gold. PartyGainedGold passes the amount as given, while
	/// PartyUsedGold makes it negative first.
	/// </summary>
	public static event Action<GoldEventData> GoldGainedEvent = delegate { };

	public static void PartyGainedGold(GoldEventData data)
	{
		RaiseEvent(GoldGainedEvent, data);
	}

	public static void PartyUsedGold(GoldEventData data)
	{
		// A positive spend is flipped, so 50 becomes -50. Zero or an amount that is already
		// negative passes unchanged, so callers may give the spend with either sign.
		if (data.goldAmount > 0)
			data.goldAmount *= -1;

		RaiseEvent(GoldGainedEvent, data);
	}

	/// <summary>
	/// Diamonds reuse GoldEventData and the same sign rule: PartyUsedDiamonds turns a positive
	/// amount negative, and PartyGainedDiamonds passes it as given.
	/// </summary>
	public static event Action<GoldEventData> DiamondGainedEvent = delegate { };
	public static event Action<bool> UAEvent = delegate { };


	public static void PartyGainedDiamonds(GoldEventData data)
	{
		RaiseEvent(DiamondGainedEvent, data);
	}


	public static void UAEventSent(bool newAccount)
	{

		RaiseEvent(UAEvent, newAccount);
	}

	public static void PartyUsedDiamonds(GoldEventData data)
	{
		if (data.goldAmount > 0)
			data.goldAmount *= -1;

		RaiseEvent(DiamondGainedEvent, data);
	}


	// Added a new char to party
	public static event Action<PlayerCharacter> AddedNewCharacterEvent = delegate { };

	public static void PartyGainedNewItem(Item item, int count = 1)
	{
		RaiseEvent(PartyGainedNewItemEvent, item);
	}


	public static void AddedNewCharacter(PlayerCharacter character)
	{
		RaiseEvent(AddedNewCharacterEvent, character);
	}


	// Modified player character
	public static event Action<PlayerCharacter> ModifiedCharacterEvent = delegate { };

	public static void ModifiedCharacter(PlayerCharacter character)
	{
		RaiseEvent(ModifiedCharacterEvent, character);
	}

	public static event Action<Goodie> UnlockedGoodieEvent = delegate { };

	public static void UnlockedGoodie(Goodie goodie)
	{
		RaiseEvent(UnlockedGoodieEvent, goodie);
	}

	public static event Action<Item, Character> EquippedItemEvent = delegate { };

	public static void EquippedItem(Item item, Character _owner)
	{
		RaiseEvent(EquippedItemEvent, item, _owner);
	}



	public static event Action GameCompletedEvent = delegate { };

	public static void GameCompleted()
	{
		RaiseEvent(GameCompletedEvent);
	}


	public static event Action WonBossFightEvent = delegate { };

	public static void WonBossFight()
	{
		RaiseEvent(WonBossFightEvent);
	}

	// Visited a town for the first time
	public static event Action<int> FirstVisitToPlaceEvent = delegate { };

	public static void FirstVisitToPlace(int visitedCount)
	{
		RaiseEvent(FirstVisitToPlaceEvent, visitedCount);
	}

	// Spent Gold in town
	public static event Action<int> SpentGoldEvent = delegate { };

	public static void SpentGold(int amount)
	{
		RaiseEvent(SpentGoldEvent, amount);
	}

	// Rolled Dice
	public static event Action<int> RolledDiceEvent = delegate { };

	public static void RolledDice(int result)
	{
		RaiseEvent(RolledDiceEvent, result);
	}

	public static event Action<MagazineInfo.Article> BoughtMagArticleEvent = delegate { };

	public static void BoughtMagArticle(MagazineInfo.Article article)
	{
		RaiseEvent(BoughtMagArticleEvent, article);
	}


	public static event Action<string> RegisteredForParadoxAccountEvent = delegate { };
	public static event Action LoggedInToParadoxAccountEvent = delegate { };

	public static event Action FirstGameStartEvent = delegate { };

	public static void FirstGameStart()
	{
		RaiseEvent(FirstGameStartEvent);
	}
    
    public static event Action<string> GameLanguageEvent = delegate { };

    public static void LanguageSet(string language)
    {
        RaiseEvent(GameLanguageEvent, language);
    }

	// Character Learned Skill
	public static event Action<PlayerCharacter, Skill> CharacterSkillLeveledEvent = delegate { };

	public static void CharacterSkillLeveled(PlayerCharacter character, Skill skill)
	{
		RaiseEvent(CharacterSkillLeveledEvent, character, skill);
	}

    // Startrespektive slutstage av tutorial funnel
    public static event Action<string, string> StartProcessEvent = delegate { };

	/// <summary>
	/// Does anything only while both saves are loaded and the shared save has not marked the
	/// tutorial funnel finished.
	/// </summary>
	public static void StartProcess(string stage)
	{
        // Behöver SaveManager.SharedSave inläst innan början på första mini event
        if (SaveManager.Instance.SharedSave != null && SaveManager.Instance.CampaignSave != null)
        {
            // Post start/end event in 
            if (!SaveManager.Instance.SharedSave.FTUEFunnelCompleted)
            {
                // Listeners get the new stage and the previous one from the campaign save. The new
                // stage is then stored, so reporting stages "a" and then "b" raises ("a", earlier
                // stage) and then ("b", "a").
                RaiseEvent(StartProcessEvent, stage, SaveManager.Instance.CampaignSave.LastFunnelStage);
                SaveManager.Instance.CampaignSave.LastFunnelStage = stage;
                Debug.Log(stage);
            }
        }
        else
        {
            // Nothing is raised and LastFunnelStage stays unchanged, so a stage reported before
            // the saves load is lost, not queued.
            Debug.Log("Save not initialized");
        }

    }

    // Notification clicked
    public static event Action<string> NotificationClickEvent = delegate { };

    public static void NotificationClicked(string id)
    {
        // Only the strings "1" to "4" map to known names. Any other id, null included, is reported
        // as "unknown", so listeners always receive one of five fixed names.
        switch (id)
        {
            case "1":
                id = "dungeon_notification";
                break;
            case "2":
                id = "comeback_short_notification";
                break;
            case "3":
                id = "comeback_long_notification";
                break;
            case "4":
                id = "gachachest_notification";
                break;
            default:
                id = "unknown";
                break;
        }

        RaiseEvent(NotificationClickEvent, id);
    }

    public static event Action ClickedFriendOnMapEvent = delegate { };

    public static void ClickedFriendLocationOnMap()
    {
        RaiseEvent(ClickedFriendOnMapEvent);
    }

    public static event Action BuffYourFriendPressedEvent = delegate { };

    public static void BuffYourFriendPressed()
    {
        RaiseEvent(BuffYourFriendPressedEvent);
    }

    public static event Action<string, string> ConfirmChoiceOfFriendEvent = delegate { };

    public static void ConfirmChoiceOfFriend(string friendId, string friendName)
    {
        RaiseEvent(ConfirmChoiceOfFriendEvent, friendId, friendName);
    }

    public static event Action<int, int, string, string> VipTokensChangedEvent = delegate { };

    public static void VipTokensChanged(int change, int total, string reason, string reason2)
    {
        RaiseEvent(VipTokensChangedEvent, change, total, reason, reason2);
    }

    public static event Action<string, string, string, string> MallStoreTrackingEvent = delegate { };

    public static void MallStoreEvent(string action, string product, string currency, string currencyAmount)
    {
        RaiseEvent(MallStoreTrackingEvent, action, product, currency, currencyAmount);
    }

    public static event Action<int, string> RateWindowEvent = delegate { };

    public static void RateWindow(int button, string stars)
    {
        RaiseEvent(RateWindowEvent, button, stars);
    }

    public static event Action<int> ShareWindowEvent = delegate { };

    public static void ShareWindow(int button)
    {
        RaiseEvent(ShareWindowEvent, button);
    }

    // Login greeting screen
    public static event Action<string, string> LoginGreetingEvent = delegate { };

    public static void LoginGreeting(string screen, string action)
    {
        RaiseEvent(LoginGreetingEvent, screen, action);
    }

    // Ad actions
    public static event Action<string, string, string> AdActionEvent = delegate { };

    public static void AdAction(string action, string id, string length)
    {
        RaiseEvent(AdActionEvent, action, id, length);
    }


    // Helper for calling events
    static void RaiseEvent<T1, T2, T3, T4>(Action<T1, T2, T3, T4> evt, T1 param1, T2 param2, T3 param3, T4 param4)
	{
		// Each subscriber is called on its own so that one that throws cannot stop the rest, as a
		// direct call of the multicast delegate would. The exception is swallowed, and the caller
		// never sees it. GetInvocationList returns a snapshot, so subscribers added or removed
		// during the pass take effect on the next raise.
		foreach (var act in evt.GetInvocationList())
		{
			try
			{
				// The cast holds because every entry in the list comes from a delegate of this
				// same Action type.
				var action = (Action<T1, T2, T3, T4>)act;
				action(param1, param2, param3, param4);
			}
			catch (System.Exception) // prevent failing analytics to disturb game
			{
			}
		}
	}

	// Helper for calling events
	static void RaiseEvent<T1, T2, T3>(Action<T1, T2, T3> evt, T1 param1, T2 param2, T3 param3)
	{
		// Same per-subscriber isolation as the four-argument overload.
		foreach (var act in evt.GetInvocationList())
		{
			try
			{
				var action = (Action<T1, T2, T3>)act;
				action(param1, param2, param3);
			}
			catch (System.Exception) // prevent failing analytics to disturb game
			{
			}
		}
	}

	// Helper for calling events
	static void RaiseEvent<T1, T2>(Action<T1, T2> evt, T1 param1, T2 param2)
	{
		// Same per-subscriber isolation as the four-argument overload.
		foreach (var act in evt.GetInvocationList())
		{
			try
			{
				var action = (Action<T1, T2>)act;
				action(param1, param2);
			}
			catch (System.Exception) // prevent failing analytics to disturb game
			{
			}
		}
	}

	// Helper for calling events
	static void RaiseEvent<T1>(Action<T1> evt, T1 param1)
	{
		// Same per-subscriber isolation as the four-argument overload.
		foreach (var act in evt.GetInvocationList())
		{
			try
			{
				var action = (Action<T1>)act;
				action(param1);
			}
			catch (System.Exception) // prevent failing analytics to disturb game
			{
			}
		}
	}

	/// <summary>
	/// Overload for events without arguments. Like the others, it runs subscribers in subscription
	/// order and ignores their failures.
	/// </summary>
	static void RaiseEvent(Action evt)
	{
		foreach (var act in evt.GetInvocationList())
		{
			try
			{
				var action = (Action)act;
				action();
			}
			catch (System.Exception) // prevent failing analytics to disturb game
			{
			}
		}
	}
}
