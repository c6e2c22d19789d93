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
	public GameObject permanentVisualEffect;
	public List<ChildSkill> childskills = new List<ChildSkill>();

	/// <summary>
	/// Raised by Strike each time the skill deals a strike.
	/// </summary>
	public event Action DamageDealt = delegate { };

	public int Level
	{
		get { return level; }
	}

	/// <summary>
	/// The lasting visual of a permanent skill, shown under the skill's character.
	/// </summary>
	public void CreatePermanentVisualEffect()
	{
		if (permanentVisualEffect != null)
			return;
		permanentVisualEffect = new GameObject(name + "_PermanentEffect");
		permanentVisualEffect.transform.SetParent(transform);
	}

	public void RemovePermanentVisualEffect()
	{
		if (permanentVisualEffect != null)
			Destroy(permanentVisualEffect);
		permanentVisualEffect = null;
	}

	/// <summary>
	/// A strike on the target: CallbackDamageDelay seconds later its damage lands and DamageDealt is raised.
	/// </summary>
	public IEnumerator Strike(Character target, int damage)
	{
		yield return new WaitForSeconds(CallbackDamageDelay);
		target.SetHealth(target.hpTarget - damage);
		DamageDealt();
	}
}
