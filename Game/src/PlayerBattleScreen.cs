using UnityEngine;

/// <summary>
/// The acting player's battle controls: the action buttons (named after their keys), the party and
/// enemy target buttons the controller steps through.
/// </summary>
public class PlayerBattleScreen : MonoBehaviour
{
	public enum SelectorMode { Party, Enemies }

	public JalririaSimpleButton useItemsButton;
	public GameObject bar;
	public JalririaSimpleButton[] partyButtons;
	public JalririaSimpleButton[] enemyButtons;

	public void ChangeControllerSelectorPosition(SelectorMode mode)
	{
		ControllerSelector.Instance.Init(true, false, 0, mode == SelectorMode.Party ? partyButtons : enemyButtons);
	}

	public void OnKeyPress(string evt, bool isPressed)
	{
		Transform button = bar.transform.Find(evt);
		if (button != null)
			UICamera.Notify(button.gameObject, "OnClick", null);
	}

	public void OnAxisMovement(string evt, Vector2 movement)
	{
		ControllerSelector.Instance.Move(movement);
	}
}
