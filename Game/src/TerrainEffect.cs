using UnityEngine;

public class TerrainEffect : MonoBehaviour
{
    public float change;
    public Effect effect;
    public Effect effect2;
    public string audioEffect;
    public Condition condition;
    public int conditionLevel;
    public Buff enemiesBuff;
    public string buffEffectNameEnemies;
    public Buff playersBuff;
    public string buffEffectNamePlayers;
    public Character summon;
    public bool resurrectDeadEnemy;
    public bool activateOnCritical;
    public int damageAll;
    public bool transformCondition;
    public bool disableResurrection;
    public AttributeRollType rollType;
    public int bonusToRoll;
    public bool inflictRandomCondition;
    public bool limitAttackRange;
    public bool disableThreat;
    public bool everyRound;
    public bool DoNotAffectEnemies;
    public bool DoNotAffectCharacters;

    public string EffectName
    {
        get
        {
            // Keys are built from the GameObject name with "(Clone)" removed, so a spawned copy
            // looks up the same "Places" entry as its prefab. The name must match the localization
            // key suffix.
            return Language.Get("TerrainEffect_Name_" + gameObject.name.Replace("(Clone)", string.Empty), "Places");
        }
    }
    public string EffectDescription
    {
        get
        {
            return Language.Get("TerrainEffect_Description_" + gameObject.name.Replace("(Clone)", string.Empty), "Places");
        }
    }
    /// <summary>
    /// Icon name also drops spaces and lowercases, e.g. "Sand Storm" gives
    /// "battle_terrain_sandstorm".
    /// </summary>
    public string IconName
    {
        get
        {
            return "battle_terrain_" + gameObject.name.Replace("(Clone)", string.Empty).Replace(" ", string.Empty).ToLower();
        }
    }

}
