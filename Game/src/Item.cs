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

	/// <summary>
	/// Brings the target back with the item's Resurrect percent of its health, heals it by its
	/// Heal, and takes one from the inventory when asked.
	/// </summary>
	public void UseItem(Character user, Character target, bool fromInventory)
	{
		if (GetIntAttribute(ItemAttributeType.Resurrect) > 0)
			target.Resurrect(GetIntAttribute(ItemAttributeType.Resurrect));
		target.SetHealth(target.hpTarget + GetIntAttribute(ItemAttributeType.Heal));
		if (fromInventory && --GameManager.Instance.itemInventory[this] <= 0)
			GameManager.Instance.itemInventory.Remove(this);
		StatsCenter.UsedConsumable(this);
	}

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
