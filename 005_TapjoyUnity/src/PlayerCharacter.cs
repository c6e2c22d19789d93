public class PlayerCharacter : Character
{
	public bool isFemaleCharacter;
	public bool usedItem;

	/// <summary>
	/// Opens the use-item screen for this player's seat and waits there for the item's use.
	/// </summary>
	public void StartUseItem()
	{
		PlayerUseItemScreen screen = ScreenHelper.Instance.GetScreen<PlayerUseItemScreen>("Panel-PlayerUseItem");
		screen.playerIndex = Position;
		ScreenHelper.Instance.Trigger(PanelStates.UseItem);
		screen.StartCoroutine(screen.UseItem());
	}
}
