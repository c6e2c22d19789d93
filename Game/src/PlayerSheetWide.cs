using UnityEngine;

/// <summary>
/// The wide character sheet; it keeps the inventory slot the pointer is over.
/// </summary>
public class PlayerSheetWide : MonoBehaviour
{
	public int highlightedIndex = -1;

	public void HighlightMouseOver(PlayerStash.SlotType type, int index)
	{
		highlightedIndex = index;
	}

	public void RemoveHighlight()
	{
		highlightedIndex = -1;
	}
}
