using System.Collections.Generic;
using UnityEngine;

public class Item : MonoBehaviour
{
	public string itemId;
	public string sparks_itemId;
	public string SpriteName;
	public ItemType ItemType;
	public ItemTargetType TargetType;
	public int EnchantmentLevel;
	public bool UsableInsideBattle;
	public bool UsableOutsideBattle;
	public bool IsUnique;
	public bool IsInstrument;
	public bool IsRare;
	public bool IsLegendary;
	public bool IsGreen;
	public bool IsCrafted;
	public List<ItemAttribute> Attributes = new List<ItemAttribute>();

	public string ItemName(int count = 1)
	{
		return Language.Get(name, "Items");
	}

	/// <summary>
	/// The sum of this item's attributes of the type, whole numbers only.
	/// </summary>
	public int GetIntAttribute(ItemAttributeType type)
	{
		int total = 0;
		foreach (ItemAttribute attribute in Attributes)
			if (attribute.type == type)
				total += (int)attribute.value;
		return total;
	}
}
