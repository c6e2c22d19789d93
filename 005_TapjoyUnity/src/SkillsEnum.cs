public enum SkillsEnum
{
	ExtraAttack
}
