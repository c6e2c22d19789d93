using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Everything the game can hold: places (with their quests), items, monster types, bundles.
/// </summary>
public class GameLibrary : MonoBehaviour
{
	public static GameLibrary Instance;

	public List<Place> places = new List<Place>();
	public List<Item> items = new List<Item>();
	public List<MonsterCharacter> monstersTypes = new List<MonsterCharacter>();
	public List<PlayerClass> playersClass = new List<PlayerClass>();
	public List<ItemBundle> StarterBundles = new List<ItemBundle>();
	public List<IapRestoreConversion> oldIapConversion = new List<IapRestoreConversion>();

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// A new list of every place's quests, so callers may sort or filter it.
	/// </summary>
	public List<Quest> GetAllQuests()
	{
		List<Quest> all = new List<Quest>();
		foreach (Place place in places)
			all.AddRange(place.quests);
		return all;
	}

	public Quest GetQuest(string questName)
	{
		return GetAllQuests().Find(X => X.name == questName);
	}

	public MonsterCharacter GetMonster(string monsterName)
	{
		return monstersTypes.Find(X => X.name == monsterName);
	}
}
