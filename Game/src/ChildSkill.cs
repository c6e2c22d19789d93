using System;
using System.Collections.Generic;

/// <summary>
/// A skill that comes with another, with its value at each level of the parent skill.
/// </summary>
[Serializable]
public class ChildSkill
{
	public SkillsEnum skill;
	public List<float> skillLevelValues = new List<float>();
}
