using UnityEngine;

/// <summary>
/// The parts of one item slot.
/// </summary>
public class SlotRefHelper : MonoBehaviour
{
	public UISprite background;
	public UISprite foreground;
	public UISprite unique;
	public UILabel label;
	public PlayerStash.SlotType StashSlotType;
}
