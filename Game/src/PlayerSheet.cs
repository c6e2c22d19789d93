using UnityEngine;

/// <summary>
/// The character sheet of the player in its seat.
/// </summary>
public class PlayerSheet : MonoBehaviour
{
	public int playerIndex;
	public GameObject useItemButton;
	public UILabel hpLabel;

	public static void UpdateScreen()
	{
		PlayerSheet sheet = ScreenHelper.Instance.GetScreen<PlayerSheet>("Panel-PlayerSheet");
		Character player = GameManager.Instance.players[sheet.playerIndex];
		sheet.hpLabel.text = player.hpTarget + "/" + player.maxHP;
	}
}
