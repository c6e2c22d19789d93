/// <summary>
/// Holds string identifiers for 33 achievements and one leaderboard, each stored as a public const
/// on a static class so that callers refer to them by name. Because they are const, the compiler
/// copies each value into every assembly that uses it. Changing a value only reaches that code once
/// it is rebuilt. The crafting entries run from 1 to 5 as separate constants, so code that builds a
/// name from a number must stay within that range. Nothing in the class checks the values, and any
/// value passed on is used exactly as written here. Adding an entry only needs one more constant,
/// since no list or lookup table enumerates them.
/// </summary>
public static class GPGSIds
{
    public const string achievement_many_talents = "<achievement_many_talents_id>";
    public const string achievement_mad_scientist = "<achievement_mad_scientist_id>";
    public const string achievement_knight = "<achievement_knight_id>";
    public const string achievement_class_ninja = "<achievement_class_ninja_id>";
    public const string achievement_cosplay_is_in_my_veins = "<achievement_cosplay_is_in_my_veins_id>";
    public const string achievement_king = "<achievement_king_id>";
    public const string achievement_class_knight = "<achievement_class_knight_id>";
    public const string achievement_im_just_looking = "<achievement_im_just_looking_id>";
    public const string achievement_class_monk = "<achievement_class_monk_id>";
    public const string achievement_class_psion = "<achievement_class_psion_id>";
    public const string achievement_dungeon_delver = "<achievement_dungeon_delver_id>";
    public const string leaderboard_monsters_killed = "<leaderboard_monsters_killed_id>";
    public const string achievement_class_barbarian = "<achievement_class_barbarian_id>";
    public const string achievement_bring_it_on = "<achievement_bring_it_on_id>";
    public const string achievement_feng_shui_master = "<achievement_feng_shui_master_id>";
    public const string achievement_lucky = "<achievement_lucky_id>";
    public const string achievement_champion = "<achievement_champion_id>";
    public const string achievement_specialist = "<achievement_specialist_id>";
    public const string achievement_dress_up = "<achievement_dress_up_id>";
    public const string achievement_heros_journey = "<achievement_heros_journey_id>";
    public const string achievement_the_big_spender = "<achievement_the_big_spender_id>";
    public const string achievement_class_warlock = "<achievement_class_warlock_id>";
    public const string achievement_collector = "<achievement_collector_id>";
    public const string achievement_unlucky = "<achievement_unlucky_id>";
    public const string achievement_the_explorer = "<achievement_the_explorer_id>";
    public const string achievement_class_druid = "<achievement_class_druid_id>";
    public const string achievement_sudden_death = "<achievement_sudden_death_id>";
    public const string achievement_squire = "<achievement_squire_id>";
    public const string achievement_crafting_1 = "<achievement_crafting_1_id>";
    public const string achievement_crafting_2 = "<achievement_crafting_2_id>";
    public const string achievement_crafting_3 = "<achievement_crafting_3_id>";
    public const string achievement_crafting_4 = "<achievement_crafting_4_id>";
    public const string achievement_crafting_5 = "<achievement_crafting_5_id>";
    public const string achievement_virtual_reality = "<achievement_virtual_reality_id>";
}
