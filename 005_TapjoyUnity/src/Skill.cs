using System;
using UnityEngine;

public class Skill : MonoBehaviour
{
	public int level;
	public bool isSpell;
	public bool PermanentEffect;
	public float CallbackDamageDelay;
	public GameObject permanentVisualEffect;

	/// <summary>
	/// Raised by the battle each time the skill deals a strike.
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
}
