/*
 * Charm item with an enchant attribute and a display prefix localized from the Items table.
 */
using UnityEngine;
using SaveData;

[AddComponentMenu("Mystery Gate/Item/New Charm")]
public class NewCharm : Item
{
	public ItemAttribute enchantAttribute;

	public string NameKey;

	public string Prefix
	{
		get
		{
			return Language.Get(NameKey, "Items");
		}
	}
}
