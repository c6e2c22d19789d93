/*
 * Answers catalogue questions about in-app purchase ids for the shop: which category an id falls
 * in, how much gold or how many VIP tokens it grants, which sprites, sizes, sale percentages and
 * localisation keys go with it. Nearly every method is a static switch on the id string, so an id
 * missing from a switch falls to that method's default. Gold amounts, gold sprites and VIP tokens
 * can be changed at runtime through GameSparksManager config values. Gold amounts can also come
 * from GameLibrary's oldIapConversion list. The bundle ids repeat across many switches, so adding
 * or renaming a bundle means editing each method that should know it.
 */
using UnityEngine;
using Steamworks;

/// <summary>
/// Holds no instance state; every member is static, and the class shares only the read-only id
/// tables below.
/// </summary>
public class InAppDetails
{
    /// <summary>
    /// The six ids here are the same six that the fallback switch in HowMuchGoldFor prices.
    /// </summary>
    private static string[] goldPackIds = new string[] {"CurrencyPack001", "CurrencyPack002", "CurrencyPack003", "CurrencyPack004", "CurrencyPack005", "CurrencyPack006"};

    /// <summary>
    /// Steam app identifiers, built by casting plain integers to the Steamworks AppId_t type; they
    /// are public static fields, not constants, so any code can reassign them.
    /// </summary>
    public static AppId_t EpicMountId = (AppId_t)363702;
    public static AppId_t DDELocationId = (AppId_t)363703;
    public static AppId_t Expansion2Id = (AppId_t)420640;

    /// <summary>
    /// Works by exclusion: only the listed expansion and bundle ids return false, and every other
    /// string returns true, including unknown ids and the four new_currency_pack ids that
    /// IsDiamondPurchase accepts. A null id matches no case in a string switch, so it also reaches
    /// the final true without throwing.
    /// </summary>
    public static bool IsGoldPurchase(string unibill_id)
    {
        switch(unibill_id)
        {
            // The three expansion ids are excluded here but appear in none of the other bundle
            // switches, so IsItemBundle reports false for them.
            case "expansion001":
            case "expansion002":
            case "expansion003":
            case "starter_bundle_01":
            case "starter_bundle_02":
            case "starter_bundle_03":
            case "starter_bundle_04":
            case "advanced_bundle_01":
            case "advanced_bundle_02":
            case "advanced_bundle_03":
            case "advanced_bundle_04":
            case "multi_bundle_01_01":
            case "multi_bundle_01_02":
            case "multi_bundle_02_01":
            case "multi_bundle_02_02":
            case "advanced_kit":
            case "dps_set":
            case "enchanting_set":
            case "healing_set":
            case "knight_set":
            case "mage_set":
            case "mega_bundle":
            case "monk_set":
            case "snack_pack":
            case "spelling_set":
            case "starter_kit":
            case "tanking_set":
            case "thief_set":
            case "warlock_set":
                return false;
        }
        return true;
    }

    /// <summary>
    /// Only new_currency_pack_07 through new_currency_pack_10 return true; anything else, null
    /// included, returns false.
    /// </summary>
    public static bool IsDiamondPurchase(string unibill_id)
    {
        switch(unibill_id)
        {
            case "new_currency_pack_07":
            case "new_currency_pack_08":
            case "new_currency_pack_09":
            case "new_currency_pack_10":
                return true;
        }
        return false;
    }

    /// <summary>
    /// The id list is the same as the bundle part of IsGoldPurchase's exclusion list, so for any id
    /// this returns true, IsGoldPurchase returns false.
    /// </summary>
    public static bool IsItemBundle(string unibill_id)
    {
        switch(unibill_id)
        {
            case "starter_bundle_01":
            case "starter_bundle_02":
            case "starter_bundle_03":
            case "starter_bundle_04":
            case "advanced_bundle_01":
            case "advanced_bundle_02":
            case "advanced_bundle_03":
            case "advanced_bundle_04":
            case "multi_bundle_01_01":
            case "multi_bundle_01_02":
            case "multi_bundle_02_01":
            case "multi_bundle_02_02":
            case "advanced_kit":
            case "dps_set":
            case "enchanting_set":
            case "healing_set":
            case "knight_set":
            case "mage_set":
            case "mega_bundle":
            case "monk_set":
            case "snack_pack":
            case "spelling_set":
            case "starter_kit":
            case "tanking_set":
            case "thief_set":
            case "warlock_set":
                return true;
        }
        return false;
    }

    /// <summary>
    /// Takes IsItemBundle's list minus starter_bundle_01, starter_bundle_02, advanced_bundle_01 and
    /// advanced_bundle_02. Those four return false here, while the 03 and 04 versions return true.
    /// </summary>
    public static bool IsConsumableBundle(string unibill_id)
    {
        switch(unibill_id)
        {
            case "starter_bundle_03":
            case "starter_bundle_04":
            case "advanced_bundle_03":
            case "advanced_bundle_04":
            case "multi_bundle_01_01":
            case "multi_bundle_01_02":
            case "multi_bundle_02_01":
            case "multi_bundle_02_02":
            case "advanced_kit":
            case "dps_set":
            case "enchanting_set":
            case "healing_set":
            case "knight_set":
            case "mage_set":
            case "mega_bundle":
            case "monk_set":
            case "snack_pack":
            case "spelling_set":
            case "starter_kit":
            case "tanking_set":
            case "thief_set":
            case "warlock_set":
                return true;
        }
        return false;
    }

    /// <summary>
    /// Tries three sources in a fixed order and returns the first hit. The first source is an entry
    /// in GameLibrary.Instance.oldIapConversion whose id matches. The second is a GameSparksManager
    /// config value keyed by the id itself. The third is the hard-coded switch. Example:
    /// "CurrencyPack002" with no conversion entry and no config value returns 40000. An id none of
    /// the three knows returns 0.
    /// </summary>
    public static int HowMuchGoldFor(string unibill_id)
    {
        // List.Find returns null when no element matches, which the check below relies on;
        // GameLibrary.Instance must already exist when this runs.
        IapRestoreConversion iap = GameLibrary.Instance.oldIapConversion.Find(x => x.id == unibill_id);
        if(iap != null)
        {
            // A matching conversion entry wins even over a config value for the same id.
            int newValue = iap.currentAmount;
            return newValue;
        }

        {
            int newValue;
            if(GameSparksManager.TryGetConfigValue(unibill_id, out newValue))
            {
                return newValue;
            }
        }

        // Reached only when neither the conversion list nor the config supplies a value, so these
        // numbers are the offline defaults.
        switch(unibill_id)
        {
            // Pack 1: 15,000 gold
            case "CurrencyPack001":
                return 15000;
            // Pack 2: 40,000 gold
            case "CurrencyPack002":
                return 40000;
            case "CurrencyPack003":
                return 75000;
            case "CurrencyPack004":
                return 500000;
            case "CurrencyPack005":
                return 100000;
            case "CurrencyPack006":
                return 100000;
        }
        // Zero is the answer for every id outside the six CurrencyPack ids, including bundles and
        // diamond packs.
        return 0;
    }

    /// <summary>
    /// Looks up a config value whose key is the id plus "_sprite". For example, "CurrencyPack001"
    /// is looked up as "CurrencyPack001_sprite". There is no hard-coded fallback, so callers must
    /// handle a false result themselves, for instance by falling back to SpriteFor(int).
    /// </summary>
    public static bool TrySpriteForGold(string unibill_id, out string spriteName)
    {
        // An out parameter must be assigned before the method returns; this gives spriteName a
        // value before the config call.
        spriteName = string.Empty;

        {
            if(GameSparksManager.TryGetConfigValue(string.Format("{0}_sprite", unibill_id), out spriteName))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Maps a position 0 through 5 to a gold sprite name; that is six entries, matching the count
    /// of goldPackIds. Any other index, negative ones included, returns Helper.EmptySprite.
    /// </summary>
    public static string SpriteFor(int index) 
    {
        switch(index)
        {
        case 0 : return "buygold_lessthansomegold";
        case 1 : return "buygold_somegold";
        case 2 : return "buygold_moregold";
        case 3 : return "buygold_morethanmoregold";
        case 4 : return "buygold_muchgold";
        case 5 : return "buygold_morethanmostgold";
        }
        return Helper.EmptySprite;
    }

    /// <summary>
    /// Covers only the starter, advanced and multi bundles plus friend_code_bundle_01. The set and
    /// kit ids, and the diamond packs, all fall through to Helper.EmptySprite.
    /// </summary>
    public static string SpriteFor(string index) 
    {
        switch(index)
        {
        case "starter_bundle_01" : return "set_basic";
        case "starter_bundle_02" : return "set_basic";
        case "starter_bundle_03" : return "set_basic";
        case "starter_bundle_04" : return "set_basic";
        case "advanced_bundle_01" : return "set_advanced";
        case "advanced_bundle_02" : return "set_advanced";
        case "advanced_bundle_03" : return "set_advanced";
        case "advanced_bundle_04" : return "set_advanced";
        case "multi_bundle_01_01" : return "bundle_3pac";
        case "multi_bundle_01_02" : return "bundle_3pac";
        case "multi_bundle_02_01" : return "bundle_charming";
        case "multi_bundle_02_02" : return "bundle_charming";
        case "friend_code_bundle_01" : return "friend_pack";
        }
        return Helper.EmptySprite;
    }

    /// <summary>
    /// Each starter bundle shares one image and each advanced bundle shares another, so the ids
    /// within a family look the same in the shop list.
    /// </summary>
    public static string SmallSpriteFor(string index) 
    {
        switch(index)
        {
        case "starter_bundle_01" : return "shop_bundle01";
        case "starter_bundle_02" : return "shop_bundle01";
        case "starter_bundle_03" : return "shop_bundle01";
        case "starter_bundle_04" : return "shop_bundle01";
        case "advanced_bundle_01" : return "shop_bundle04";
        case "advanced_bundle_02" : return "shop_bundle04";
        case "advanced_bundle_03" : return "shop_bundle04";
        case "advanced_bundle_04" : return "shop_bundle04";
        case "multi_bundle_01_01" : return "shop_bundle02";
        case "multi_bundle_01_02" : return "shop_bundle02";
        case "multi_bundle_02_01" : return "shop_bundle03";
        case "multi_bundle_02_02" : return "shop_bundle03";
        case "friend_code_bundle_01" : return "friend_pack";

        case "new_currency_pack_07" : return "shop_diamonds01";
        case "new_currency_pack_08" : return "shop_diamonds02";
        case "new_currency_pack_09" : return "shop_diamonds03";
        case "new_currency_pack_10" : return "shop_diamonds04";

        case "advanced_kit" : return "shop_bundle_advancedkit";
        case "dps_set" : return "shop_bundle_dpsset";
        case "enchanting_set" : return "shop_bundle_enchantingset";
        case "healing_set" : return "shop_bundle_healingset";
        // knight_set, mage_set, monk_set, thief_set and warlock_set return string.Empty. An
        // unlisted id returns Helper.EmptySprite, so callers tell these two cases apart only
        // through whatever those values are.
        case "knight_set" : return string.Empty;
        case "mage_set" : return string.Empty;
        case "mega_bundle" : return "shop_bundle_megabundle";
        case "monk_set" : return string.Empty;
        case "snack_pack" : return "shop_bundle_snackpack";
        case "spelling_set" : return "shop_bundle_spellingset";
        case "starter_kit" : return "shop_bundle_starterkit";
        case "tanking_set" : return "shop_bundle_tankingset";
        case "thief_set" : return string.Empty;
        case "warlock_set" : return string.Empty;
        }
        return Helper.EmptySprite;
    }

    /// <summary>
    /// Returns an (x, y) size per bundle family; the two multi families share x = 100 but differ in
    /// y, 52 against 47. Every other id, sets and diamond packs included, gets the 122 by 38
    /// default.
    /// </summary>
    public static Vector2 BundleSpriteSize(string index) 
    {
        switch(index)
        {
        case "starter_bundle_01" : return new Vector2(72, 38);
        case "starter_bundle_02" : return new Vector2(72, 38);
        case "starter_bundle_03" : return new Vector2(72, 38);
        case "starter_bundle_04" : return new Vector2(72, 38);
        case "advanced_bundle_01" : return new Vector2(78, 36);
        case "advanced_bundle_02" : return new Vector2(78, 36);
        case "advanced_bundle_03" : return new Vector2(78, 36);
        case "advanced_bundle_04" : return new Vector2(78, 36);
        case "multi_bundle_01_01" : return new Vector2(100, 52);
        case "multi_bundle_01_02" : return new Vector2(100, 52);
        case "multi_bundle_02_01" : return new Vector2(100, 47);
        case "multi_bundle_02_02" : return new Vector2(100, 47);
        case "friend_code_bundle_01" : return new Vector2(196, 72);
        }
        return new Vector2(122, 38);
    }

    /// <summary>
    /// Returns a whole-number percentage, with 0 for any unlisted id. Ids in the same family can
    /// differ: advanced_bundle_01 gives 65 but advanced_bundle_02 gives 50, and multi_bundle_01_01
    /// gives 55 but multi_bundle_01_02 gives 25.
    /// </summary>
    public static int GetSalePrecent(string index)
    {
        switch(index)
        {
        case "starter_bundle_01" : return 50;
        case "starter_bundle_02" : return 50;
        case "starter_bundle_03" : return 50;
        case "starter_bundle_04" : return 50;
        case "advanced_bundle_01" : return 65;
        case "advanced_bundle_02" : return 50;
        case "advanced_bundle_03" : return 65;
        case "advanced_bundle_04" : return 50;
        case "multi_bundle_01_01" : return 55;
        case "multi_bundle_01_02" : return 25;
        case "multi_bundle_02_01" : return 60;
        case "multi_bundle_02_02" : return 40;
        }
        return 0;
    }

    /// <summary>
    /// True for all eight starter and advanced bundle ids and for starter_kit. Every other id,
    /// including the multi bundles and the other sets, returns false.
    /// </summary>
    public static bool BundleCanBeBoughtOncePerSave(string index)
    {
        switch(index)
        {
        case "starter_bundle_01" : return true;
        case "starter_bundle_02" : return true;
        case "starter_bundle_03" : return true;
        case "starter_bundle_04" : return true;
        case "advanced_bundle_01" : return true;
        case "advanced_bundle_02" : return true;
        case "advanced_bundle_03" : return true;
        case "advanced_bundle_04" : return true;
        case "starter_kit" : return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the raw localisation key rather than translated text; it must stay in step with
    /// GetItemBundleName, which passes keys to Language.Get. The two already differ for the diamond
    /// packs, noted below.
    /// </summary>
    public static string GetItemBundleNameKey(string index)
    {
        switch(index)
        {
        case "starter_bundle_01" : return "Starter_Bundle_Name";
        case "starter_bundle_02" : return "Starter_Bundle_Name";
        case "starter_bundle_03" : return "Starter_Bundle_Name";
        case "starter_bundle_04" : return "Starter_Bundle_Name";
        case "advanced_bundle_01" : return "Advanced_Bundle_Name";
        case "advanced_bundle_02" : return "Advanced_Bundle_Name";
        case "advanced_bundle_03" : return "Advanced_Bundle_Name";
        case "advanced_bundle_04" : return "Advanced_Bundle_Name";
        case "multi_bundle_01_01" : return "Basic_Bundle_Name";
        case "multi_bundle_01_02" : return "Basic_Bundle_Name";
        case "multi_bundle_02_01" : return "Charm_Bundle_Name";
        case "multi_bundle_02_02" : return "Charm_Bundle_Name";

        // All four diamond packs share one key here, whereas GetItemBundleName uses a separate
        // Diamond_0N_Name key for each pack.
        case "new_currency_pack_07" : return "Mall_Price_Diamonds_Text";
        case "new_currency_pack_08" : return "Mall_Price_Diamonds_Text";
        case "new_currency_pack_09" : return "Mall_Price_Diamonds_Text";
        case "new_currency_pack_10" : return "Mall_Price_Diamonds_Text";

        case "advanced_kit" : return "advanced_kit_name";
        case "dps_set" : return "dps_set_name";
        case "enchanting_set" : return "enchanting_set_name";
        case "healing_set" : return "healing_set_name";
        case "knight_set" : return "knight_set_name";
        case "mage_set" : return "mage_set_name";
        case "mega_bundle" : return "mega_bundle_name";
        case "monk_set" : return "monk_set_name";
        case "snack_pack" : return "snack_pack_name";
        case "spelling_set" : return "spelling_set_name";
        case "starter_kit" : return "starter_kit_name";
        case "tanking_set" : return "tanking_set_name";
        case "thief_set" : return "thief_set_name";
        case "warlock_set" : return "warlock_set_name";
        }
        // Unlisted ids, friend_code_bundle_01 among them, return an empty key rather than a
        // sprite-style placeholder.
        return string.Empty;
    }

    /// <summary>
    /// Pairs with GetItemBundleDescription but lists fewer ids. It has no diamond pack or
    /// friend_code_bundle_01 entries, so those ids return an empty key here even though
    /// GetItemBundleDescription translates text for them.
    /// </summary>
    public static string GetItemBundleDescriptionKey(string index)
    {
        switch(index)
        {
        case "starter_bundle_01" : return "Starter_Bundle_Description";
        case "starter_bundle_02" : return "Starter_Bundle_Description";
        case "starter_bundle_03" : return "Starter_Bundle_Description";
        case "starter_bundle_04" : return "Starter_Bundle_Description";
        case "advanced_bundle_01" : return "Advanced_Bundle_Description";
        case "advanced_bundle_02" : return "Advanced_Bundle_Description";
        case "advanced_bundle_03" : return "Advanced_Bundle_Description";
        case "advanced_bundle_04" : return "Advanced_Bundle_Description";
        case "multi_bundle_01_01" : return "Basic_Bundle_Description";
        case "multi_bundle_01_02" : return "Basic_Bundle_Description";
        case "multi_bundle_02_01" : return "Charm_Bundle_Description";
        case "multi_bundle_02_02" : return "Charm_Bundle_Description";

        case "advanced_kit" : return "advanced_kit_description";
        case "dps_set" : return "dps_set_description";
        case "enchanting_set" : return "enchanting_set_description";
        case "healing_set" : return "healing_set_description";
        case "knight_set" : return "knight_set_description";
        case "mage_set" : return "mage_set_description";
        case "mega_bundle" : return "mega_bundle_description";
        case "monk_set" : return "monk_set_description";
        case "snack_pack" : return "snack_pack_description";
        case "spelling_set" : return "spelling_set_description";
        case "starter_kit" : return "starter_kit_description";
        case "tanking_set" : return "tanking_set_description";
        case "thief_set" : return "thief_set_description";
        case "warlock_set" : return "warlock_set_description";
        }
        return string.Empty;
    }

    /// <summary>
    /// Translates the name through Language.Get; every call passes "Interface" as the second
    /// argument. Any id not listed, friend_code_bundle_01 included, returns an empty string without
    /// calling Language.Get.
    /// </summary>
    public static string GetItemBundleName(string index)
    {
        switch(index)
        {
        case "starter_bundle_01" : return Language.Get("Starter_Bundle_Name", "Interface");
        case "starter_bundle_02" : return Language.Get("Starter_Bundle_Name", "Interface");
        case "starter_bundle_03" : return Language.Get("Starter_Bundle_Name", "Interface");
        case "starter_bundle_04" : return Language.Get("Starter_Bundle_Name", "Interface");
        case "advanced_bundle_01" : return Language.Get("Advanced_Bundle_Name", "Interface");
        case "advanced_bundle_02" : return Language.Get("Advanced_Bundle_Name", "Interface");
        case "advanced_bundle_03" : return Language.Get("Advanced_Bundle_Name", "Interface");
        case "advanced_bundle_04" : return Language.Get("Advanced_Bundle_Name", "Interface");
        case "multi_bundle_01_01" : return Language.Get("Basic_Bundle_Name", "Interface");
        case "multi_bundle_01_02" : return Language.Get("Basic_Bundle_Name", "Interface");
        case "multi_bundle_02_01" : return Language.Get("Charm_Bundle_Name", "Interface");
        case "multi_bundle_02_02" : return Language.Get("Charm_Bundle_Name", "Interface");

        // Unlike GetItemBundleNameKey, each diamond pack has its own name key here.
        case "new_currency_pack_07" : return Language.Get("Diamond_01_Name", "Interface");
        case "new_currency_pack_08" : return Language.Get("Diamond_02_Name", "Interface");
        case "new_currency_pack_09" : return Language.Get("Diamond_03_Name", "Interface");
        case "new_currency_pack_10" : return Language.Get("Diamond_04_Name", "Interface");

        case "advanced_kit" : return Language.Get("advanced_kit_name", "Interface");
        case "dps_set" : return Language.Get("dps_set_name", "Interface");
        case "enchanting_set" : return Language.Get("enchanting_set_name", "Interface");
        case "healing_set" : return Language.Get("healing_set_name", "Interface");
        case "knight_set" : return Language.Get("knight_set_name", "Interface");
        case "mage_set" : return Language.Get("mage_set_name", "Interface");
        case "mega_bundle" : return Language.Get("mega_bundle_name", "Interface");
        case "monk_set" : return Language.Get("monk_set_name", "Interface");
        case "snack_pack" : return Language.Get("snack_pack_name", "Interface");
        case "spelling_set" : return Language.Get("spelling_set_name", "Interface");
        case "starter_kit" : return Language.Get("starter_kit_name", "Interface");
        case "tanking_set" : return Language.Get("tanking_set_name", "Interface");
        case "thief_set" : return Language.Get("thief_set_name", "Interface");
        case "warlock_set" : return Language.Get("warlock_set_name", "Interface");
        }
        return string.Empty;
    }

    /// <summary>
    /// Covers every id that GetItemBundleDescriptionKey covers. It also covers
    /// friend_code_bundle_01 and the four diamond packs, which use Mall_Diamond_pack_00N keys.
    /// </summary>
    public static string GetItemBundleDescription(string index)
    {
        switch(index)
        {
        case "starter_bundle_01" : return Language.Get("Starter_Bundle_Description", "Interface");
        case "starter_bundle_02" : return Language.Get("Starter_Bundle_Description", "Interface");
        case "starter_bundle_03" : return Language.Get("Starter_Bundle_Description", "Interface");
        case "starter_bundle_04" : return Language.Get("Starter_Bundle_Description", "Interface");
        case "advanced_bundle_01" : return Language.Get("Advanced_Bundle_Description", "Interface");
        case "advanced_bundle_02" : return Language.Get("Advanced_Bundle_Description", "Interface");
        case "advanced_bundle_03" : return Language.Get("Advanced_Bundle_Description", "Interface");
        case "advanced_bundle_04" : return Language.Get("Advanced_Bundle_Description", "Interface");
        case "multi_bundle_01_01" : return Language.Get("Basic_Bundle_Description", "Interface");
        case "multi_bundle_01_02" : return Language.Get("Basic_Bundle_Description", "Interface");
        case "multi_bundle_02_01" : return Language.Get("Charm_Bundle_Description", "Interface");
        case "multi_bundle_02_02" : return Language.Get("Charm_Bundle_Description", "Interface");

        // This is the only text method that knows friend_code_bundle_01; both name methods and
        // both key methods return an empty string for it.
        case "friend_code_bundle_01" : return Language.Get("Friend_Bundle_Description", "Interface");

        case "new_currency_pack_07" : return Language.Get("Mall_Diamond_pack_001", "Interface");
        case "new_currency_pack_08" : return Language.Get("Mall_Diamond_pack_002", "Interface");
        case "new_currency_pack_09" : return Language.Get("Mall_Diamond_pack_003", "Interface");
        case "new_currency_pack_10" : return Language.Get("Mall_Diamond_pack_004", "Interface");

        case "advanced_kit" : return Language.Get("advanced_kit_description", "Interface");
        case "dps_set" : return Language.Get("dps_set_description", "Interface");
        case "enchanting_set" : return Language.Get("enchanting_set_description", "Interface");
        case "healing_set" : return Language.Get("healing_set_description", "Interface");
        case "knight_set" : return Language.Get("knight_set_description", "Interface");
        case "mage_set" : return Language.Get("mage_set_description", "Interface");
        case "mega_bundle" : return Language.Get("mega_bundle_description", "Interface");
        case "monk_set" : return Language.Get("monk_set_description", "Interface");
        case "snack_pack" : return Language.Get("snack_pack_description", "Interface");
        case "spelling_set" : return Language.Get("spelling_set_description", "Interface");
        case "starter_kit" : return Language.Get("starter_kit_description", "Interface");
        case "tanking_set" : return Language.Get("tanking_set_description", "Interface");
        case "thief_set" : return Language.Get("thief_set_description", "Interface");
        case "warlock_set" : return Language.Get("warlock_set_description", "Interface");
        }
        return string.Empty;
    }

    /// <summary>
    /// Uses the same pattern as TrySpriteForGold with the key suffix "_viptokens". For example,
    /// "mega_bundle" is looked up as "mega_bundle_viptokens". When the config has no such value,
    /// the result is false and no hard-coded count exists to fall back on.
    /// </summary>
    public static bool TryVIPTokensForPurchase(string unibill_id, out int vipTokensCount)
    {
        // Assigns the out parameter first so the method satisfies C#'s definite-assignment rule
        // for out parameters on every path.
        vipTokensCount = 0;

        {
            if(GameSparksManager.TryGetConfigValue(string.Format("{0}_viptokens", unibill_id), out vipTokensCount))
            {
                return true;
            }
        }
        return false;
    }
}
