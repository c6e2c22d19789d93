/// <summary>
/// The skills named in code; ExtraAttack is the only member.
/// </summary>
public enum SkillsEnum
{
	ExtraAttack
}
