using UnityEngine;

/// <summary>
/// The stash screen; it keeps the inventory slot the pointer is over.
/// </summary>
public class PlayerStash : MonoBehaviour
{
	public enum SlotType { Inventory, Stash }

	public SlotType highlightedType;
	public int highlightedIndex = -1;

	public void HighlighMouseOver(SlotType type, int index)
	{
		highlightedType = type;
		highlightedIndex = index;
	}

	public void RemoveHighlight()
	{
		highlightedIndex = -1;
	}
}
