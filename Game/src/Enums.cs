/*
 * Defines the shared enums and one delegate type that the rest of the game uses for items,
 * attributes, dungeon events, chat lines, music, places and UI panels. The enums have no logic of
 * their own. Their integer values come from declaration order unless a value is written out, so
 * reordering or inserting members changes every value after that point. Any value that is stored,
 * serialized or used as an array index then points at a different member.
 */
using UnityEngine;

/// <summary>
/// Bit flags that combine with | and are tested with &amp; or HasFlag. All = 15 is 1|2|4|8, the
/// union of the four single flags. Nothing = 0 means no flag is set. A new flag needs the next
/// power of two, 16, and All has to be raised to 31 to keep covering every flag.
/// </summary>
[System.Flags]
public enum DropType
{
	Nothing=0,
	Equipment =1,
	Trinket =2,
	Usable =4,
	Charm = 8,
	All=15

}
/// <summary>
/// Values are implicit, from Trinket = 0 up to Unknown = 9, so Unknown is both the last member and
/// the highest value.
/// </summary>
public enum ItemType 
{ 
    Trinket, 
    Usable, 
    Weapon, 
    Unused, 
    Shield, 
    Armor, 
    CraftScroll, 
    CraftGem, 
    Ingredient, Unknown 
}

/// <summary>
/// The order here (Body, Senses, Mind) differs from ItemAttributeType (Body = 24, Mind = 25, Senses
/// = 26). Casting a value from one enum to the other therefore picks the wrong attribute.
/// </summary>
public enum AttributeRollType
{ 
    none, 
    Body, 
    Senses, 
    Mind, 
    GenericOneDie 
}




//REMEMBER EFFECT.CS
public enum ItemAttributeType
{
    //ATTRIBUTE and TOOLTIP must have same index - DO NOT CHANGE ORDER (Just ADD)
    Heal = 0,
    /// <summary>
    /// Explicit numbering stops at Resurrect = 7, and every later member counts on implicitly:
    /// ExtraXpWhenUsed = 8, ExtraHP = 9, and so on.
    /// </summary>
    RecoverMana = 1,
    Threat = 2,
    Critical = 3,
    ExtraXP = 4,
    ExtraGold = 5,
    Damage = 6,
    Resurrect = 7,
    ExtraXpWhenUsed,
    ExtraHP,
    ExtraHpPercentage,
    ExtraMp,
    ExtraMpPercentage,
    MpSteal,
    HpSteal,
    ResistDamage,//percentage
    Initiative,
    ExtraSkillDuration,
    Lucky,
    IncreaseAllSkills,
    ExtraPotionEffect,
    LessBlacksmithCost,
    LessResurrectCost,
    IncreaseOneSkill,
    /// <summary>
    /// These three share one line but are still separate consecutive values, 24, 25 and 26.
    /// </summary>
    Body, Mind, Senses,
    ImmuneToBurn,
    ImmuneToConfusion,
    ImmuneToPoison,
    ImmuneToRage,
    ImmuneToStun,
    ImmuneToWeakness,
    ImmuneToWound,
    DamageRange,//percentage
    AlwaysFullDamage,
    MysteryItem,
    CauseCondition,
    ShopLevelBonus,
    BestiaryXpBonus,
    CanAttackBackRow,
    SpellDamageBonus,
    HealHpOnAttack,
    HealMpOnAttack,
    DoubleHp,
    DoubleMp,
    IncreasedSecretEncounterChance,
    HealHpAfterBattle,
    HealMpAfterBattle,
    /// <summary>
    /// Nothing sits mid-list and is not zero. default(ItemAttributeType), for example an unset
    /// field, is Heal = 0.
    /// </summary>
    Nothing,
    TravelCost,
    BonusToTravelRoll,
    BonusToRestRoll,
    BonusToInvestigateRoll,
    BonusToEscapeRoll,
    ExtraEnemyCount,
    BetterItemDropBonus,
    GroupGoldBonus,
    GroupXPBonus,
    DealDamage,
    Range,
    SpreadCondition,
    BonusToResistRoll,
    RecoverHpMpOnCover,
    SuddenDeathLessCondition,
    IncreaseSellingPrice,
    AdjancentEnemiesToAllEnemies,
    ReplenishConsumable,
    EnemyResistDamage,
    SuperEffectiveBonus,
    BattleGoldXpBonusOnFirstRound,
    HealHpOnCritical,
    AttackBonusToCondition,
    BonusToConditionResistRoll,
    RandomHealth,
    RandomMana,
    BonusToSkillCosts,
    ArmorPiercing,
    AttackBonusToDragon,
    StartOfBattleConfusionBoth,
    CharmsAsItemDrops,
    UseMpForBasicAttackDamage,
    HealHpMpAfterBattle,
    DoubleBestiaryBonusDamage,
    BonusToRacialAttribute,
    DamagePercentage, //INCREASES DAMAGE WITH PERCENTAGE INSTEAD OF FLATOUT DAMAGE NUMBERS
    DRPercentage,
    ImmuneToDelevel,
    ImmuneToFreeze,
    ImmuneToNerf,
    Nerf,
    Delevel,
    Freeze,
    ConditionSoak,
    DamageRedirect,
    DamageNullify,
    AlwaysRollMax,
    SuperVulnerability,
    LifeSaver,
    PreventEnvironmentEffects,
    DungeonCamping,
    FearAll,
    CriticalPercentage,
    InitiativePercentage,
    SpellDamageBonusPercentage,
    ThreatPercentage,
    Reroll,
    Mark,
    UseMpForBasicAttackDamagePercentage,
    EnemyRollPenalty // sense damage penalty per effect without being attached to actual effect.
}
/// <summary>
/// None = 0 is the default, so an unassigned target type reads as None.
/// </summary>
public enum ItemTargetType { None, TargetSelf, TargetParty, TargetEnemies }

public enum GenericIngType
{
	Equipment,
	Scroll,
	Charm,
	Result
}
public enum DungeonSubEventType
{
	Entrance, EndRoom, Chat, DungeonEvent, Battle, Trap, Treasure
}

public enum ButtonType
{
	Premium, Unlocks, Exhange, Items, Featured, Diamonds, Bundles, 
	Characters, UnlockItems, Adventures, Furniture, Gold, 
	Equipment, Trinkets, Consumables, 
	Invalid
}

public enum Penalty
{
	Nothing, Damage,DamageMP,LoseGold
}

public enum FriendColor
{
	blue, cyan, green, pink, red, violet, yellow, invalid
}

[System.Serializable]
public enum DungeonEventType
{
	Trap, Battle, Option, Roll, RandomRoll, Treasure, None, MultilineOption,ChangeFloor
}

public enum DungeonRewardType
{
	None, Gold, XP, Item, Heal, HealEnergy, Damage, DamageEnergy, ShowMap, Battle, Trap, RemoveTraps, ExitDungeon, diamond
}

public enum DRESource
{
    Generated, DEC, EndEvents, Quest
}

public enum PlatformHelper
{
	Steam,iOS,GooglePlay,Amazon
}

public enum PurchaseType
{
	Consumable,
	NonConsumable,
	Subscription
}


public enum AdditionalDialogueTrigger
{
	quest, secretencounter,item
}
/// <summary>
/// The class constraint limits T to reference types, so a callback can receive null as its data.
/// </summary>
public delegate void DelegateResult<T>(T data) where T: class;

public enum ChatCategory
{
	/// <summary>
	/// Values follow declaration order, so BattleIsHard = 0 is the default and None lies mid-list
	/// rather than at zero.
	/// </summary>
	BattleIsHard//These must match with enum ChatBoxBehaviour
	,BattleEnded
	,BattlePeaceOfCake
	,NewPlace
	,OldPlace
	,TooRested
	,TooTired
	,HPLow,
	LevelUp,
	Critical,
	DungeonTrap,
	DungeonTrapFire,
	DungeonTrapPoison,
	DungeonTrapDisarm,
	DungeonTreasure,
	DungeonMonster,
	DungeonMonsterElite,
	DungeonBoss,
	DungeonKey,
	DungeonVendor,
	DungeonHeal,
	DungeonSuccess,
	DungeonFailure,
	BuyGold,
	DeletePlayer,
	TableChangedPosition,
	TablePlayersModified,
	ExitEnchanterAfterBuying,
	Master_Cientist,
	Master_ComicsGuy,
	Master_Dungeon,
	Master_KarateRat,
	Master_Yoga,
	IncreaseMusic,
	DecreaseMusic,
	OffMusic,
	IncreaseAudio,
	DecreaseAudio,
	OffAudio,
	NotPlayingForLongTime,
	StartPlayingAgain,
	RunFromBattleSuccess,
	RunFromBattleFailure,
	MiningSuccess,
	MiningFailure,
	Player_Bookworm,
	Player_Cheerleader,
	Player_Exchangestudent,
	Player_Goth	,
	Player_Hipster	,
	Player_Jock	,
	Player_Labrat,
	Player_Richkid	,
	Player_Rocker	,
	Player_Surfer,
	Psion_RageInduction,
	Barbarian_FrenziedStrike,
	Taunt,
	AntiRageQuit,
	Thief_GrapplingHook,
	GameOver,
	PesteringJester,
	JakeGrim,
	FearOn,
	FearOff,
	None,
	DevTaldavik,
	DevSyleTec,
	DevVeldavio,
	DevRalravik,
	ImmortalOff
}

public enum BattleMusic
{
	Easy, Hard, Boss, Dragon
}
public enum PlaceMusic
{
	Forest,
	Plains,
	Village,
	Dungeon,
	Gloomy,
	BigTown,
	Desert,
	Credits,
	Tavern,
	Oriental
}

/// <summary>
/// main = 0, so an unset campaign reads as main.
/// </summary>
public enum CAMPAIGN
{
	main,expansion1,expansion2,expansion3
}

public enum QuestPlaces
{
	Place_ThroneRoom,
	Place_SpawnPointVillage,
	Place_Meadows,
	Place_Swamp,
	Place_Vault,
	Place_Sewer,
	Place_Cave,
	Place_Graveyard,
	Place_Bridge,
	Place_BigTown,
	Place_AirPirate,
	Place_Desert,
	Place_FlyingIsland,
	Place_Forest,
	Place_GnollCamp,
	Place_Highschool,
	Place_Laboratory,
	Place_LostIsland,
	Place_Mars,
	Place_SteamFlats,
	Place_StoneAge,
	Place_TheWall,
	Place_TowerOfBrass,
	Place_TOBLaboratory,
	Place_RedWastes,
	Place_BigTown_Tavern,
	Place_PaintartVillage,
	Place_PlainsOfNull,
	Place_TempleOfBrokenBalance,
	Place_MountainsOfAccent,
	Place_XPFarm,
	Place_EndScreen,
	Place_ThroneRoomDungeon,
	Place_AncientTomb,
	Place_AirDocks,
	Place_Farm,
	Place_BambooForest,
	Place_Monastery,
	Place_OrientingVillage,
	Place_SpiritFortress,
	Place_ExpandriaCastle,
	Place_TheGreatPayWall,
	Place_NaughtyMarsh,
	Place_CrystalCaverns,
	Place_UpperTunnels,
	Place_CentralTunnels,
	Place_LowerTunnels,
	Place_HighSchool
}

public enum PanelStates
{
	/// <summary>
	/// NullState = 0 is the default panel state. Values added after the hotkey and wide-screen
	/// groups continue the same numbering.
	/// </summary>
	NullState,
	Back,
	ExitApp,
	MainMenu,
	Settings,
	Shop,
	LoadGame,
	NewGame,
	Background,
	CreateCharacter,
	CharacterSheet,
	Inventory,
	Tavern,
	DungeonMasterMenu,
	QuestMenu,
	Map,
	TravelMode,
	Rest,
	Crafting,
	Enchanter,
	CreateBattleMenu,
	BattleMode,
	Victory,
	Defeat,
	GameOver,
	GetGold,
	Dungeon,
	RedeemCode,
	ResetPlayer,
	Search,
	SecretEncounter,
	Stash,
	Bestiary,
	Handbook,
	Popup,
	UseItem,
	Magazine,
	DailyChallenge,
	Credits,
	GoodieShop,
	CloudSave,

	//hotkey related
	HotkeySettings,
	ScreenSettings,
	Cheats,

	//wide screen
	PlayerSheetWide,
	CraftingWide,
	ShopWide,
	StashWide,
	HudSettings,
	FriendCodePanel,
	GachaChest,
	GachaChestItemDisplay,
	VIP,
	CloudSaveParadox,
	MallScreen
}
