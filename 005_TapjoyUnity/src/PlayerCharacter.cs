public class PlayerCharacter : Character
{
	public bool isFemaleCharacter;
	public bool usedItem;

	/// <summary>
	/// Opens the use-item screen for this player's seat.
	/// </summary>
	public void StartUseItem()
	{
		ScreenHelper.Instance.GetScreen<PlayerUseItemScreen>("Panel-PlayerUseItem").playerIndex = Position;
		ScreenHelper.Instance.Trigger(PanelStates.UseItem);
	}
}
