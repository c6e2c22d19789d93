using System;

/// <summary>
/// What a character wears, one item per slot (null: empty).
/// </summary>
[Serializable]
public class Equipment
{
	public Item[] slots = new Item[5];

	public bool EverySlotInUse()
	{
		return Array.TrueForAll(slots, slot => slot != null);
	}
}
