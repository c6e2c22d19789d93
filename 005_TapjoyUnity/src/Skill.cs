using System;
using UnityEngine;

public class Skill : MonoBehaviour
{
	public int level;
	public bool isSpell;
	public bool PermanentEffect;
	public float CallbackDamageDelay;

	/// <summary>
	/// Raised by the battle each time the skill deals a strike.
	/// </summary>
	public event Action DamageDealt = delegate { };

	public int Level
	{
		get { return level; }
	}
}
