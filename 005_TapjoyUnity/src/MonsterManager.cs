using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The monsters of the battle under way.
/// </summary>
public class MonsterManager : MonoBehaviour
{
	public List<MonsterCharacter> monsters = new List<MonsterCharacter>();

	public MonsterCharacter GetMonster(int index)
	{
		return monsters[index];
	}

	/// <summary>
	/// Greys the monsters' sprites while a target is chosen among them.
	/// </summary>
	public void SetMonsterGraphicsDarkening(bool darken)
	{
		foreach (MonsterCharacter monster in monsters)
			foreach (UISprite sprite in monster.GetComponentsInChildren<UISprite>())
				sprite.color = darken ? Color.gray : Color.white;
	}
}
