/// <summary>
/// The index of the monster chosen as target; below zero means none.
/// </summary>
public class MessageChooseMonster
{
	public int index;
}
