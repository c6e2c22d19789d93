using System.Collections.Generic;
using UnityEngine;

public class Character : MonoBehaviour
{
	public int Level;
	public int maxHP;
	public int maxMP;
	public int HP;
	public int MP;
	public int hpTarget;
	public bool isDead;
	public bool isFeared;
	public int Position;
	public string spriteName;
	public int skillPoints;
	public List<Skill> skills = new List<Skill>();
	public Skill SelectedSkill;
	public Equipment Equipment = new Equipment();

	public string CharacterName(int count = 1)
	{
		return Language.Get(name, "Characters");
	}

	/// <summary>
	/// Health within 0 and maxHP, or any value when ignoreLimits; the health bar's target follows.
	/// </summary>
	public void SetHealth(int hp, bool ignoreLimits = false)
	{
		HP = ignoreLimits ? hp : Mathf.Clamp(hp, 0, maxHP);
		hpTarget = HP;
	}

	public void SetMana(int mp, bool ignoreLimits = false)
	{
		MP = ignoreLimits ? mp : Mathf.Clamp(mp, 0, maxMP);
	}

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

	public void EnableSprites(bool enable)
	{
		foreach (UISprite sprite in GetComponentsInChildren<UISprite>(true))
			sprite.enabled = enable;
	}

	/// <summary>
	/// Back to life with that percent of its maximum HP, and shown again.
	/// </summary>
	public void Resurrect(float percent)
	{
		isDead = false;
		SetHealth(Mathf.RoundToInt(maxHP * percent / 100f));
		EnableSprites(true);
	}
}
