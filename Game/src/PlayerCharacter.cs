public class PlayerCharacter : Character
{
	public bool isFemaleCharacter;
	public CharacterRace characterRace;
	public bool usedItem;
	public int Exp;

	public int ExpToNextLevel
	{
		get { return Level * 100; }
	}

	/// <summary>
	/// Adds experience; each time it reaches the next level's need, the character levels up.
	/// </summary>
	public void GainExp(int amount)
	{
		Exp += amount;
		while (Exp >= ExpToNextLevel)
		{
			Exp -= ExpToNextLevel;
			Level++;
			StatsCenter.CharacterLeveled(this);
		}
	}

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
