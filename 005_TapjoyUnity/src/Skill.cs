using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Skill : MonoBehaviour
{
	public int level;
	public bool isSpell;
	public bool PermanentEffect;
	public float CallbackDamageDelay;
	public List<ChildSkill> childskills = new List<ChildSkill>();

	/// <summary>
	/// Raised by the battle each time the skill deals a strike.
	/// </summary>
	public event Action DamageDealt = delegate { };

	public int Level
	{
		get { return level; }
	}

	/// <summary>
	/// A strike on the target: CallbackDamageDelay seconds later its damage lands and DamageDealt is raised.
	/// </summary>
	public IEnumerator Strike(Character target, int damage)
	{
		yield return new WaitForSeconds(CallbackDamageDelay);
		target.hpTarget -= damage;
		DamageDealt();
	}
}
