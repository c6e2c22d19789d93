/*
 * Tracks achievement progress and reports achievements to the active social platform. Init
 * subscribes static handlers to StatsCenter gameplay events and builds a table from each
 * AchievementID to its per-platform identifier. Each handler adds to a progress counter kept in
 * the shared save, and in the campaign save when one is loaded. It then asks Unity's Social API to
 * mark the achievement complete, or posts the monster-kill total as a score.
 * ConfirmAchievementsGranted re-checks every mapped achievement against saved progress and current
 * game state, so it needs Init to have filled the table first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public static class KoPP2Achievements
{
	public delegate void AchievementReported(AchievementID id);
    /// <summary>
    /// Starting with an empty delegate lets ReportAchievement's callback raise the event without
    /// checking for null.
    /// </summary>
    public static event AchievementReported AchievementReportedEvent = delegate
    {
    };

    /// <summary>
    /// Selects which save's Progress dictionary GetAchievementProgress reads: Global uses the
    /// shared save and Campaign uses the current campaign save.
    /// </summary>
    private enum ProgressType
    {
        Global,
        Campaign,
    }
    
    /// <summary>
    /// Filled only by AchievementIdMapping through AddIdMapping. Its keys are the set of
    /// achievements that ConfirmAchievementsGranted walks.
    /// </summary>
    static Dictionary<AchievementID, Dictionary<PlatformHelper, string>> achievementMap = new Dictionary<AchievementID, Dictionary<PlatformHelper, string>>();

    /// <summary>
    /// Resolved once in Init. Every lookup of a platform identifier uses it.
    /// </summary>
    static PlatformHelper currentPlatform;

    static bool inited = false;

    public static void Init()
    {
    	// Without this guard a second Init would subscribe every handler again, so each event
    	// would add progress twice.
    	if(inited) return;
        currentPlatform = Helper.GetPlatform();

        StatsCenter.KilledMonsterEvent += new Action<MonsterCharacter>(StatsCenter_KilledMonsterEvent);
        StatsCenter.CharacterLeveledEvent += new Action<PlayerCharacter>(StatsCenter_CharacterLeveledEvent);
        StatsCenter.SuddenDeathEvent += new Action<Character>(StatsCenter_SuddenDeathEvent);
        StatsCenter.CraftItemSucceededEvent += new Action<Item, bool, int>(StatsCenter_CraftItemSucceededEvent);
        StatsCenter.AllSearchCluesFoundEvent += new Action(StatsCenter_AllSearchCluesFoundEvent);
        StatsCenter.PartyGainedNewItemEvent += new Action<Item>(StatsCenter_PartyGainedNewItemEvent);
        StatsCenter.ModifiedCharacterEvent += new Action<PlayerCharacter>(StatsCenter_ModifiedCharacterEvent);
        StatsCenter.AddedNewCharacterEvent += new Action<PlayerCharacter>(StatsCenter_AddedNewCharacterEvent);
        StatsCenter.SkillUpgradedEvent += new Action<Skill, PlayerCharacter>(StatsCenter_SkillUpgradedEvent);
        StatsCenter.UnlockedGoodieEvent += new Action<Goodie>(StatsCenter_UnlockedGoodieEvent);
        StatsCenter.EquippedItemEvent += new Action<Item, Character>(StatsCenter_EquippedItemEvent);
        StatsCenter.GameCompletedEvent += new Action(StatsCenter_GameCompletedEvent);
        StatsCenter.WonBossFightEvent += new Action(StatsCenter_WonBossFightEvent);
        StatsCenter.FirstVisitToPlaceEvent += new Action<int>(StatsCenter_FirstVisitToPlaceEvent);
        StatsCenter.SpentGoldEvent += new Action<int>(StatsCenter_SpentGoldEvent);
        StatsCenter.RolledDiceEvent += new Action<int>(StatsCenter_RolledDiceEvent);
        StatsCenter.EndedQuestEvent += new Action<Quest, string>(StatsCenter_EndedQuestEvent);
        StatsCenter.BoughtMagArticleEvent += new Action<MagazineInfo.Article>(StatsCenter_BoughtMagArticleEvent);
        StatsCenter.DungeonCompletedEvent += new Action(StatsCenter_DungeonCompletedEvent);

        // fill helper for ids
        AchievementIdMapping();
        
        inited = true;
    }

	/// <summary>
	/// Gives the progress that ConfirmAchievementsGranted needs before it reports an id. Most
	/// achievements complete at 1. For example, a gold total of 9001 satisfies SPENDFINMNIE.
	/// </summary>
	static int GetRequiredProgress(AchievementID id)
	{
		switch(id)
		{
			case AchievementID.SPENDFINMNIE:
				return 9001;
			case AchievementID.FENG_SHUI_MASTER:
				return 5;
			case AchievementID.COLLECTOR:
				return 10;
			case AchievementID.IMJUSTLOOKING:
				return 5;
			default:
				return 1;
		}
	}

	/// <summary>
	/// COLLECTOR and IMJUSTLOOKING count per campaign. Every other id is read from the shared,
	/// game-wide counter.
	/// </summary>
	static ProgressType GetProgressType(AchievementID id)
	{
		switch(id)
		{
			case AchievementID.COLLECTOR:
			case AchievementID.IMJUSTLOOKING:
				return ProgressType.Campaign;
			default:
				return ProgressType.Global;
		}
	}

	/// <summary>
	/// Catches up on achievements earned while reporting was not possible. For each mapped id, it
	/// first lets CheckNewAchievements add progress from current state, then reports the id if its
	/// progress has reached GetRequiredProgress.
	/// </summary>
	public static void ConfirmAchievementsGranted()
	{
		foreach(AchievementID id in achievementMap.Keys)
		{
			// MONSTERS_KILLED has no completion threshold. It is posted as a score in
			// StatsCenter_KilledMonsterEvent instead.
			if(id == AchievementID.MONSTERS_KILLED)
				continue;

			CheckNewAchievements(id);
			
			if(GetAchievementProgress(id, GetProgressType(id)) >= GetRequiredProgress(id))
				ReportAchievement(id);
		}
	}

    /// <summary>
    /// Additional checks against appropriate stats for achievements
    /// </summary>
    /// <param name="achievement"></param>
    static void CheckNewAchievements(AchievementID achievement)
    {
    	// Only achievements with no recorded progress are derived from the game state, so repeated
    	// confirmations do not keep adding to a counter that is already set.
    	if(GetAchievementProgress(achievement, GetProgressType(achievement)) == 0)
    	{
			if(achievement ==  AchievementID.DRUID)
            {
                var druidClass = GameLibrary.Instance.playersClass.Find(x => x.className == "Druid");
                if (druidClass != null && druidClass.IsUnlocked)
                    IncrementAchievementProgress(AchievementID.DRUID, 1);
            }
            else if(achievement == AchievementID.PSION_UNLOCKED)
            {
                var psionClass = GameLibrary.Instance.playersClass.Find(x => x.className == "Psion");
                if (psionClass != null && psionClass.IsUnlocked)
                    IncrementAchievementProgress(AchievementID.PSION_UNLOCKED, 1);
            }
            if (achievement == AchievementID.KING)
            {
                // Any player at level 40 or higher counts, even one who reached it before the
                // level-up handler existed to see it.
                var king = GameManager.Instance.allPlayers.Find(x => x.Level >= 40);
                if (king != null)
                    IncrementAchievementProgress(AchievementID.KING, 1);
            }
    		else if(achievement == AchievementID.ENCHANTED_MAX)
    		{
    			// Items are gathered from both inventory and stash keys. A level-5 CraftScroll
    			// does not count toward ENCHANTED_MAX.
    			var list = new List<Item>();
    			list.AddRange(GameManager.Instance.itemInventory.Keys);
    			list.AddRange(GameManager.Instance.itemStash.Keys);
    			var maxEnchanted = list.Find(x => x.EnchantmentLevel == 5 && !(x.ItemType == ItemType.CraftScroll));
    			if(maxEnchanted != null)
    				IncrementAchievementProgress(AchievementID.ENCHANTED_MAX, 1);
            }
            else if (achievement == AchievementID.VR && GameManager.Instance.IsQuestCompleted("E3SQ04_Follow"))
                IncrementAchievementProgress(AchievementID.VR, 1);
        }
    }

    static void StatsCenter_BoughtMagArticleEvent(MagazineInfo.Article article)
    {
    	// Only character-class articles with at least one content entry are considered. The first
    	// entry names the class.
    	if(article.contentType == MagazineInfo.Article.ContentType.CharacterClass && article.content.Count > 0)
    	{
    		if(article.content[0] == "ClassWarlock")
    		{
    			IncrementAchievementProgress(AchievementID.CLASS_WARLOCK, 1);
    			ReportAchievement(AchievementID.CLASS_WARLOCK);
    		}
			else if(article.content[0] == "ClassDruid")
    		{
    			IncrementAchievementProgress(AchievementID.DRUID, 1);
    			ReportAchievement(AchievementID.DRUID);
    		}
			else if(article.content[0] == "ClassPsion")
    		{
    			IncrementAchievementProgress(AchievementID.PSION_UNLOCKED, 1);
    			ReportAchievement(AchievementID.PSION_UNLOCKED);
    		}
    	}
    }

    /// <summary>
    /// The quest itself does not decide the class achievements. On every ended quest, each unlocked
    /// class among Barbarian, Ninja, Monk and Knight, matched by its game object name, gets
    /// progress and a report. Its counter therefore grows with each quest ended.
    /// </summary>
    static void StatsCenter_EndedQuestEvent(Quest quest, string completed)
    {
    	foreach(var c in GameLibrary.Instance.playersClass)
    	{
    		if(c.gameObject.name == "ClassBarbarian" && c.IsUnlocked)
    		{
    			IncrementAchievementProgress(AchievementID.CLASS_BARBARIAN, 1);
    			ReportAchievement(AchievementID.CLASS_BARBARIAN);
    		}
    		else if(c.gameObject.name == "ClassNinja" && c.IsUnlocked)
    		{
    			IncrementAchievementProgress(AchievementID.CLASS_NINJA, 1);
    			ReportAchievement(AchievementID.CLASS_NINJA);
    		}
			else if(c.gameObject.name == "ClassMonk" && c.IsUnlocked)
    		{
    			IncrementAchievementProgress(AchievementID.CLASS_MONK, 1);
    			ReportAchievement(AchievementID.CLASS_MONK);
    		}
            else if (c.gameObject.name == "ClassKnight" && c.IsUnlocked)
            {
                IncrementAchievementProgress(AchievementID.CLASS_KNIGHT, 1);
                ReportAchievement(AchievementID.CLASS_KNIGHT);
            }
        }
        // VR is granted when the follow quest is already recorded as completed or when it is the
        // quest that just ended, whatever the completed argument says.
        if (GameManager.Instance.IsQuestCompleted("E3SQ04_Follow") || quest.name == "E3SQ04_Follow")
        {
            IncrementAchievementProgress(AchievementID.VR, 1);
            ReportAchievement(AchievementID.VR);
        }
    }

    static void StatsCenter_RolledDiceEvent(int number)
    {
    	// A roll of 20 or more counts as lucky. A roll below 2 counts as unlucky, and every value
    	// in between is ignored.
    	if(number >= 20)
    	{
    		IncrementAchievementProgress(AchievementID.LUCKY, 1);
    		ReportAchievement(AchievementID.LUCKY);
    	}
    	else if(number < 2)
    	{
    		IncrementAchievementProgress(AchievementID.UNLUCKY, 1);
    		ReportAchievement(AchievementID.UNLUCKY);
    	}
    }

    static void StatsCenter_SpentGoldEvent(int amount)
    {
    	// Progress accumulates the gold amounts. For example, spending 4000 and then 5001 gives a
    	// total of 9001, which passes the > 9000 test and matches GetRequiredProgress.
    	IncrementAchievementProgress(AchievementID.SPENDFINMNIE, amount);
    	if(GetAchievementProgress(AchievementID.SPENDFINMNIE, ProgressType.Global) > 9000)
    	{
    		ReportAchievement(AchievementID.SPENDFINMNIE);
    	}
    }

    static void StatsCenter_FirstVisitToPlaceEvent(int visitedCount)
    {
    	// Fires only when the number of visited places equals the place count of the current
    	// campaign.
    	if(visitedCount == GameManager.Instance.currentCampaign.places.Count)
    	{
    		IncrementAchievementProgress(AchievementID.THE_EXPLORER, 1);
    		ReportAchievement(AchievementID.THE_EXPLORER);
    	}
    }

    static void StatsCenter_WonBossFightEvent()
    {
    	IncrementAchievementProgress(AchievementID.BRING_IT_ONPLZ, 1);
    	ReportAchievement(AchievementID.BRING_IT_ONPLZ);
    }

    static void StatsCenter_GameCompletedEvent()
    {
    	IncrementAchievementProgress(AchievementID.HEROSJOURNEY, 1);
    	ReportAchievement(AchievementID.HEROSJOURNEY);
    }

    static void StatsCenter_EquippedItemEvent(Item item, Character character)
    {
    	// The achievement needs every equipment slot filled on the character that just equipped
    	// the item.
    	if(character.Equipment.EverySlotInUse())
    	{
    		IncrementAchievementProgress(AchievementID.DRESS_UP, 1);
    		ReportAchievement(AchievementID.DRESS_UP);
    	}
    }

    static void StatsCenter_UnlockedGoodieEvent(Goodie goodie)
    {
    	IncrementAchievementProgress(AchievementID.FENG_SHUI_MASTER, 1);
    	// Goodie unlocks are counted game-wide. The fifth unlock reports the achievement, and each
    	// later unlock reports it again.
    	if(GetAchievementProgress(AchievementID.FENG_SHUI_MASTER, ProgressType.Global) >= 5)
    		ReportAchievement(AchievementID.FENG_SHUI_MASTER);
    }

    static void StatsCenter_SkillUpgradedEvent(Skill skill, PlayerCharacter pChar)
    {
    	// Only an upgrade that lands exactly on level 15 counts.
    	if(skill.Level == 15)
    	{
    		IncrementAchievementProgress(AchievementID.SPECIALIST, 1);
    		ReportAchievement(AchievementID.SPECIALIST);
    	}

    	// The flag starts true only when the character has at least four skills, and every skill
    	// must also be at level 4 or above. For example, three skills at level 10 fail, and four
    	// skills at levels 4, 5, 9 and 4 pass.
    	bool allSkillsGreater = pChar.skills.Count >= 4;
    	foreach(var s in pChar.skills)
    		allSkillsGreater &= s.Level >= 4;

    	if(allSkillsGreater)
    	{
    		IncrementAchievementProgress(AchievementID.MANY_TALENTS, 1);
    		ReportAchievement(AchievementID.MANY_TALENTS);
    	}
    }
    
    static void StatsCenter_DungeonCompletedEvent()
    {
    	IncrementAchievementProgress(AchievementID.DUNGEON_DELVER, 1);
    	ReportAchievement(AchievementID.DUNGEON_DELVER);
    }

    /// <summary>
    /// Each call supplies one id's identifiers in this order: Steam, iOS, Google Play, then Amazon.
    /// </summary>
    static void AchievementIdMapping()
    {
        AddIdMapping(AchievementID.MONSTERS_KILLED, "Monsters Killed", "KoPP2_Leaderboard_Kills", "CgkIpojOrOEMEAIQAg", "leaderboard_MonsterKilled");

        AddIdMapping(AchievementID.SQUIRE, "Squire", "KoPP2_Achievement_lvl10", "CgkIpojOrOEMEAIQAQ", "achievementSquire");
        AddIdMapping(AchievementID.KNIGHT, "Knight", "KoPP2_Achievement_lvl20", "CgkIpojOrOEMEAIQAw", "achievementKnight");
        AddIdMapping(AchievementID.CHAMPION, "Champion", "KoPP2_Achievement_lvl30", "CgkIpojOrOEMEAIQBA", "achievementChampion");
        AddIdMapping(AchievementID.SUDDEN_DEATH, "Sudden Death", "KoPP2_Achievement_SD", "CgkIpojOrOEMEAIQBQ", "achievementSuddenDeath");
        AddIdMapping(AchievementID.CRAFTETING_NEW, "Mad Scientist", "KoPP2_Achievement_MS", "CgkIpojOrOEMEAIQBg", "achievementMadScientist");
        AddIdMapping(AchievementID.ENCHANTED_1, "Crafting_1", "KoPP2_Achievement_C1", "CgkIpojOrOEMEAIQBw", "achievementCrafting1");
        AddIdMapping(AchievementID.ENCHANTED_2, "Crafting_2", "KoPP2_Achievement_C2", "CgkIpojOrOEMEAIQCA", "achievementCrafting2");
        AddIdMapping(AchievementID.ENCHANTED_3, "Crafting_3", "KoPP2_Achievement_C3", "CgkIpojOrOEMEAIQCQ", "achievementCrafting3");
        AddIdMapping(AchievementID.DUNGEON_DELVER, "Dungeon Delver", "dungeon_delver", "CgkIpojOrOEMEAIQCg", "achievementDungeonDelver");
        AddIdMapping(AchievementID.IMJUSTLOOKING, "Just Looking", "KoPP2_Achievement_IJL", "CgkIpojOrOEMEAIQCw", "achievementImJustLooking");
        AddIdMapping(AchievementID.COLLECTOR, "Collector", "KoPP2_Achievement_CR", "CgkIpojOrOEMEAIQDA", "achievementCollector");
        AddIdMapping(AchievementID.COSPLAY, "Bearded Lady", "KoPP2_Achievement_DU", "CgkIpojOrOEMEAIQDQ", "achievementCosplayIsInMyVeins");
        AddIdMapping(AchievementID.SPECIALIST, "Specialist", "KoPP2_Achievement_s15", "CgkIpojOrOEMEAIQDg", "achievementSpecialist");
        AddIdMapping(AchievementID.MANY_TALENTS, "Many Talents", "KoPP2_Achievement_s4", "CgkIpojOrOEMEAIQDw", "achievementManyTalents");
        AddIdMapping(AchievementID.FENG_SHUI_MASTER, "Feng Shui Master", "KoPP2_Achievement_f5", "CgkIpojOrOEMEAIQEA", "achievementFengShuiMaster");
        AddIdMapping(AchievementID.DRESS_UP, "Dress Up", "dress_up", "CgkIpojOrOEMEAIQEQ", "achievementDressUp");
        AddIdMapping(AchievementID.HEROSJOURNEY, "Heros Journey", "KoPP2_Achievement_HJ", "CgkIpojOrOEMEAIQEg", "achievementHerosJourney");
        AddIdMapping(AchievementID.BRING_IT_ONPLZ, "Bring It On", "KoPP2_Achievement_BIO", "CgkIpojOrOEMEAIQEw", "achievementBringItOn");
        AddIdMapping(AchievementID.THE_EXPLORER, "The Explorer", "KoPP2_Achievement_TE", "CgkIpojOrOEMEAIQFA", "achievementTheExplorer");
        AddIdMapping(AchievementID.CLASS_BARBARIAN, "Class Barbarian", "KoPP2_Achievement_CB", "CgkIpojOrOEMEAIQFQ", "achievementClassBarbarian");
        AddIdMapping(AchievementID.CLASS_NINJA, "Class Ninja", "KoPP2_Achievement_CN", "CgkIpojOrOEMEAIQFg", "achievementClassNinja");
        AddIdMapping(AchievementID.CLASS_WARLOCK, "Class Warlock", "KoPP2_Achievement_CW", "CgkIpojOrOEMEAIQFw", "achievementClassWarlock");
        AddIdMapping(AchievementID.UNLUCKY, "Unlucky", "KoPP2_Achievement_UY", "CgkIpojOrOEMEAIQGA", "achievementUnlucky");
        AddIdMapping(AchievementID.LUCKY, "Lucky", "KoPP2_Achievement_LY", "CgkIpojOrOEMEAIQGQ", "achievementLucky");
        AddIdMapping(AchievementID.SPENDFINMNIE, "The Big Spender", "KoPP2_Achievement_TBS", "CgkIpojOrOEMEAIQGg", "achievementTheBigSpender");
        AddIdMapping(AchievementID.CLASS_MONK, "Class Monk", "KoPP2_Achievement_CM", "CgkIpojOrOEMEAIQGw", "achievementClassMonk");
        AddIdMapping(AchievementID.ENCHANTED_4, "Crafting_4", "KoPP2_Achievement_C4", "CgkIpojOrOEMEAIQHA", "achievementCrafting4");
        AddIdMapping(AchievementID.CLASS_KNIGHT, "Class Knight", "KoPP2_Achievement_CK", "CgkIpojOrOEMEAIQHQ", "achievementClassKnight");
        AddIdMapping(AchievementID.ENCHANTED_MAX, "Crafting_5", "KoPP2_Achievement_C5", "CgkIpojOrOEMEAIQHg", "achievementCrafting5");
        AddIdMapping(AchievementID.DRUID, "Class Druid", "KoPP2_Achievement_CD", "CgkIpojOrOEMEAIQHw", "achievementClassDruid");
        AddIdMapping(AchievementID.PSION_UNLOCKED, "Class Psion", "KoPP2_Achievement_CP", "CgkIpojOrOEMEAIQIA", "achievementClassPsion");
        AddIdMapping(AchievementID.VR, "Virtual Reality", "KoPP2_Achievement_VR", "CgkIpojOrOEMEAIQIQ", "achievementVirtualReality");
        AddIdMapping(AchievementID.KING, "King", "KoPP2_Achievement_lvl40", "CgkIpojOrOEMEAIQIg", "achievementKing");
    }

    /// <summary>
    /// Creates the inner dictionary for a new id. Mapping the same id twice makes Dictionary.Add
    /// throw on the duplicate platform key.
    /// </summary>
    static void AddIdMapping(AchievementID id, string steam, string ios, string gPlay, string amazon)
    {
        Dictionary<PlatformHelper, string> platformMap;
        if (!achievementMap.TryGetValue(id, out platformMap))
        {
            platformMap = new Dictionary<PlatformHelper, string>();
            achievementMap.Add(id, platformMap);
        }

        platformMap.Add(PlatformHelper.Steam, steam);
        platformMap.Add(PlatformHelper.iOS, ios);
        platformMap.Add(PlatformHelper.GooglePlay, gPlay);
        platformMap.Add(PlatformHelper.Amazon, amazon);
    }

    /// <summary>
    /// Returns null when the id or the current platform has no entry. ReportAchievement and
    /// ReportScore then skip the call.
    /// </summary>
    public static string GetAchievementID(AchievementID achievement)
    {
        Dictionary<PlatformHelper, string> platformMap;
        string platId;
        if(achievementMap.TryGetValue(achievement, out platformMap) && platformMap.TryGetValue(currentPlatform, out platId))
            return platId;
        return null;
    }

    /// <summary>
    /// Linear reverse lookup over all mappings. The indexer needs every mapped id to have an entry
    /// for currentPlatform, or it throws KeyNotFoundException.
    /// </summary>
    public static AchievementID? GetAchievementIDFromPlatId(string platId)
    {
        foreach (var kvp in achievementMap)
        {
            if (kvp.Value[currentPlatform].Equals(platId))
                return kvp.Key;
        }
        return null;
    }

    /// <summary>
    /// Both the new-character and modified-character events run the same check, so either creating
    /// or editing a character can grant COSPLAY.
    /// </summary>
    static void StatsCenter_AddedNewCharacterEvent(PlayerCharacter character)
    {
    	CheckForBeardedLady(character);
    }

    static void StatsCenter_ModifiedCharacterEvent(PlayerCharacter character)
    {
    	CheckForBeardedLady(character);
    }

    static void CheckForBeardedLady(PlayerCharacter character)
    {
    	if(character.isFemaleCharacter && character.characterRace.raceName == "Dwarf")
    	{
    		IncrementAchievementProgress(AchievementID.COSPLAY, 1);
    		ReportAchievement(AchievementID.COSPLAY);
    	}
    }

    static void StatsCenter_PartyGainedNewItemEvent(Item item)
    {
    	// Only unique items count. Progress is added to both saves, but the threshold of 10 is
    	// read from the campaign counter alone.
    	if(item.IsUnique)
    	{
    		IncrementAchievementProgress(AchievementID.COLLECTOR, 1);
    		if(GetAchievementProgress(AchievementID.COLLECTOR, ProgressType.Campaign) >= 10)
    			ReportAchievement(AchievementID.COLLECTOR);
    	}
    }

    static void StatsCenter_AllSearchCluesFoundEvent()
    {
        IncrementAchievementProgress(AchievementID.IMJUSTLOOKING, 1);
    	// The campaign counter is compared, so five completed clue searches within one campaign
    	// are needed.
    	if(GetAchievementProgress(AchievementID.IMJUSTLOOKING, ProgressType.Campaign) >= 5)
    		ReportAchievement(AchievementID.IMJUSTLOOKING);
    }

    static void StatsCenter_CraftItemSucceededEvent(Item item, bool knownRecipe, int cost)
    {
    	// An unknown recipe grants CRAFTETING_NEW. The result's enchantment level can additionally
    	// grant one of the ENCHANTED achievements.
    	if(!knownRecipe)
    	{
			IncrementAchievementProgress(AchievementID.CRAFTETING_NEW, 1);
    		ReportAchievement(AchievementID.CRAFTETING_NEW);
		}

    	// Levels 1 to 5 map to ENCHANTED_1 through ENCHANTED_MAX. Any other level, such as 0,
    	// grants nothing here.
    	switch(item.EnchantmentLevel)
    	{
    		case 1:
    			IncrementAchievementProgress(AchievementID.ENCHANTED_1, 1);
    			ReportAchievement(AchievementID.ENCHANTED_1);
    			break;
    		case 2:
    			IncrementAchievementProgress(AchievementID.ENCHANTED_2, 1);
    			ReportAchievement(AchievementID.ENCHANTED_2);
    			break;
    		case 3:
    			IncrementAchievementProgress(AchievementID.ENCHANTED_3, 1);
    			ReportAchievement(AchievementID.ENCHANTED_3);
    			break;
    		case 4:
                IncrementAchievementProgress(AchievementID.ENCHANTED_4, 1);
                ReportAchievement(AchievementID.ENCHANTED_4);
                break;
    		case 5:
    			IncrementAchievementProgress(AchievementID.ENCHANTED_MAX, 1);
    			ReportAchievement(AchievementID.ENCHANTED_MAX);
    			break;
    	}
    }

    static void StatsCenter_SuddenDeathEvent(Character character)
    {
    	// Only a monster dying this way counts. Player characters are ignored.
    	if(character is MonsterCharacter)
    	{
    		IncrementAchievementProgress(AchievementID.SUDDEN_DEATH, 1);
    		ReportAchievement(AchievementID.SUDDEN_DEATH);
    	}
    }

    static void StatsCenter_CharacterLeveledEvent(PlayerCharacter character)
    {
    	// Only a character whose level equals 10, 20, 30 or 40 at the time of the event matches a
    	// case.
    	switch(character.Level)
    	{
    		case 10:
    			IncrementAchievementProgress(AchievementID.SQUIRE, 1);
    			ReportAchievement(AchievementID.SQUIRE);
    			break;
    		case 20:
    			IncrementAchievementProgress(AchievementID.KNIGHT, 1);
    			ReportAchievement(AchievementID.KNIGHT);
    			break;
    		case 30:
    			IncrementAchievementProgress(AchievementID.CHAMPION, 1);
    			ReportAchievement(AchievementID.CHAMPION);
    			break;
            case 40:
                IncrementAchievementProgress(AchievementID.KING, 1);
                ReportAchievement(AchievementID.KING);
                break;
        }
    }

    static void StatsCenter_KilledMonsterEvent(MonsterCharacter monster)
    {
    	IncrementAchievementProgress(AchievementID.MONSTERS_KILLED, 1);
		// The score posted is the cumulative game-wide kill count, not the single kill.
		int progress = GetAchievementProgress(AchievementID.MONSTERS_KILLED, ProgressType.Global);

        ReportScore(AchievementID.MONSTERS_KILLED, progress);
    }

	static int GetAchievementProgress(AchievementID id, ProgressType pType)
	{
		// && binds tighter than ||, so each half tests the save that the chosen type reads. A
		// missing save, a null dictionary or an absent id all give 0.
		if(pType == ProgressType.Global && SaveManager.Instance.SharedSave == null ||
		   pType == ProgressType.Campaign && SaveManager.Instance.CampaignSave == null)
			return 0;

		var dict = (pType == ProgressType.Global ? SaveManager.Instance.SharedSave.Achievements.Progress  : SaveManager.Instance.CampaignSave.Achievements.Progress);
		if(dict == null)
			return 0;

		int progress;
		if(!dict.TryGetValue(id, out progress))
			progress = 0;

		return progress;
	}

    static void IncrementAchievementProgress(AchievementID id, int progress)
    {
    	// The shared save is used without a null check, so it must be loaded before any handler
    	// runs. The campaign counter is updated only while a campaign save exists.
    	var sharedDict = SaveManager.Instance.SharedSave.Achievements.Progress;
    	sharedDict.AddOrIncrement(id, progress);

    	if(SaveManager.Instance.CampaignSave != null)
    	{
    		var campaignDict = SaveManager.Instance.CampaignSave.Achievements.Progress;
    		campaignDict.AddOrIncrement(id, progress);
    	}
    }

    static void ReportAchievement(AchievementID id)
    {
    	var platId = GetAchievementID(id);
    	// Reporting happens only when a platform identifier exists, a social platform is active
    	// and the local user is authenticated. Otherwise the achievement stays in saved progress
    	// for a later ConfirmAchievementsGranted.
    	if(!string.IsNullOrEmpty(platId) && Social.Active != null && Social.localUser.authenticated)
    	    Social.Active.ReportProgress(platId, 100, result =>
        {
            if (result == true)
                AchievementReportedEvent(id);
        });
    }

    static void ReportScore(AchievementID id, long score)
    {
        var platId = GetAchievementID(id);
        // Uses the same guards as ReportAchievement. The result callback is null, so the outcome
        // is not observed.
        if (!string.IsNullOrEmpty(platId) && Social.Active != null && Social.localUser.authenticated)
            Social.Active.ReportScore(score, platId, null);
    }
}
