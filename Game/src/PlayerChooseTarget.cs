using UnityEngine;

/// <summary>
/// Asks for the target of an item; the party and monster buttons send the choice to the listeners.
/// </summary>
public class PlayerChooseTarget : MonoBehaviour
{
	public UILabel label;

	public void SetupForItem(Item item)
	{
		label.text = Language.GetWithParams("ChooseTarget_Item", new object[] { item.ItemName() });
		gameObject.SetActive(true);
	}

	public void ChoosePlayer(int index)
	{
		Messenger.Send("choosePlayer", new MessageChoosePlayer { index = index });
	}

	public void ChooseMonster(int index)
	{
		Messenger.Send("chooseMonster", new MessageChooseMonster { index = index });
	}

	public void Cancel()
	{
		gameObject.SetActive(false);
	}
}
