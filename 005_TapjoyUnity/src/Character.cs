using System.Collections.Generic;
using UnityEngine;

public class Character : MonoBehaviour
{
	public int Level;
	public int maxHP;
	public int maxMP;
	public int hpTarget;
	public bool isDead;
	public bool isFeared;
	public int Position;
	public string spriteName;
	public int skillPoints;
	public List<Skill> skills = new List<Skill>();
	public Skill SelectedSkill;
	public Equipment Equipment = new Equipment();

	public int UsedSkillPoints
	{
		get
		{
			int used = 0;
			foreach (Skill skill in skills)
				used += skill.level;
			return used;
		}
	}
}
