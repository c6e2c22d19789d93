using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The monsters of the battle, each standing at the slot of its Position.
/// </summary>
public class MonsterManager : MonoBehaviour
{
	public List<MonsterCharacter> monsters = new List<MonsterCharacter>();
	public List<Transform> monsterSlots = new List<Transform>();

	public MonsterCharacter GetMonster(int index)
	{
		return monsters[index];
	}

	public Vector3 GetMonsterPos(int position, bool big, bool flying)
	{
		return monsterSlots[position].position;
	}

	/// <summary>
	/// A living monster can be clicked over its sprite; a dead one not at all.
	/// </summary>
	public void ResizeColliders()
	{
		foreach (MonsterCharacter monster in monsters)
		{
			UISprite sprite = monster.GetComponentInChildren<UISprite>(true);
			monster.GetComponent<BoxCollider>().size = monster.isDead ? Vector3.zero : new Vector3(sprite.width, sprite.height);
		}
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
