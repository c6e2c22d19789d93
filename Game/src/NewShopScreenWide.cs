using UnityEngine;

/// <summary>
/// The wide shop screen; it keeps the stash slot the pointer is over.
/// </summary>
public class NewShopScreenWide : MonoBehaviour
{
	public int highlightedIndex = -1;

	public void HighlightMouseOver(PlayerStash.SlotType type, int index)
	{
		highlightedIndex = index;
	}

	public void RemoveStashHighlight()
	{
		highlightedIndex = -1;
	}
}
