using UnityEngine;

/// <summary>
/// The stash screen: the party's inventory grid, filled when shown; it keeps the inventory slot the
/// pointer is over.
/// </summary>
public class PlayerStash : MonoBehaviour
{
	public enum SlotType { Inventory, Stash }

	public PartyInventory inventory;
	public int highlightedIndex = -1;

	void Awake()
	{
		inventory.Init(null, null, "HighlightItem", "RemoveHighlight", inventory, null);
	}

	void OnEnable()
	{
		inventory.UpdateInventory();
	}

	public void HighlightMouseOver(SlotType type, int index)
	{
		highlightedIndex = index;
	}

	public void RemoveHighlight()
	{
		highlightedIndex = -1;
	}
}
