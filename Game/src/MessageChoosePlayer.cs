/// <summary>
/// The seat of the player chosen as target; below zero means none.
/// </summary>
public class MessageChoosePlayer
{
	public int index;
}
