/// <summary>
/// Holds a fixed set of string constants that other code can refer to by name instead of repeating
/// literal text. Because each member is const, its value is copied into every referencing assembly
/// at compile time, so changing a value means rebuilding any assembly that uses it. The values mix
/// readable labels containing spaces and slashes with short lowercase or alphanumeric tokens. No
/// two members share a value, so each name maps to a single string.
/// </summary>
public class InputEvents
{
    public const string Close = "Cancel / Close";
    public const string Confirm = "Accept / Confirm";
    public const string MoveUp = "Up";
    public const string MoveDown = "Down";
    public const string MoveLeft = "Left";
    public const string MoveRight = "Right";
    public const string TabLeft = "Previous";
    public const string TabRight = "Next";
    public const string ScrollUp = "Scroll Up";
    public const string ScrollDown = "Scroll Down";
    public const string ScrollLeft = "Scroll Left";
    public const string ScrollRight = "Scroll Right";
    public const string CharacterSheet = "Character Sheet";
    public const string PlayerSheet1Skill = "a1";
    public const string PlayerSheet2Skill = "a2";
    public const string PlayerSheet3Skill = "a3";
    public const string PlayerSheet4Skill = "a4";
    public const string PlayerSheet5Skill = "a5";
    public const string PlayerSheet6Skill = "a6";
    public const string BattleAttack = "Attack";
    public const string BattleSkill1 = "Skill #1";
    public const string BattleSkill2 = "Skill #2";
    public const string BattleSkill3 = "Skill #3";
    public const string BattleConsumables = "Consumables";
    public const string BattleShield = "Shield / Cover";
    public const string BattleChicken = "Chicken";
    public const string Menu = "Menu";
    public const string Setting = "Settings";
    public const string Action2 = "Action2";
    public const string Action3 = "Action3";
    public const string LeftStick = "leftstick";
	public const string RightStick = "rightstick";

}
