using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A crafting recipe of the library; its id is its name.
/// </summary>
public class CraftRecipe : MonoBehaviour, ICraftRecipe
{
	public Item resultingItem;
	public List<Item> ingredients = new List<Item>();
	public bool startUnlocked;
	public int level;
	public bool multiResult;

	public string Id { get { return name; } }
	public Item ResultingItem { get { return resultingItem; } }
	public List<Item> Ingredients { get { return ingredients; } }
	public bool StartUnlocked { get { return startUnlocked; } }
	public int Level { get { return level; } }
	public bool MultiResult { get { return multiResult; } }
}
