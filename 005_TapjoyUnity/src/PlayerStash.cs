using UnityEngine;

/// <summary>
/// The stash screen; it keeps the inventory slot the pointer is over.
/// </summary>
public class PlayerStash : MonoBehaviour
{
	public enum SlotType { Inventory, Stash }

	public int highlightedIndex = -1;

	public void HighlighMouseOver(SlotType type, int index)
	{
		highlightedIndex = index;
	}

	public void RemoveHighlight()
	{
		highlightedIndex = -1;
	}
}
