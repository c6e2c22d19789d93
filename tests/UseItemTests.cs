/*
 * Drives item use from the character sheet and from the battle screen. Outside battle, a yes/no
 * question guards each use and the result is saved to the campaign file. In battle, a target
 * chooser follows, driven by keys and the horizontal axis; cancelling it brings the item list back
 * after a short delay. Rows re-reads the list each time, because the screen rebuilds its rows when
 * reopened.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class UseItemTests
{
	/// <summary>
	/// Set by Open and read by Rows; xUnit runs the tests of one class one after another, so no
	/// other test replaces it mid-test.
	/// </summary>
	static PlayerUseItemScreen screen;

	// The seated Mage hurt to 10 of 40 hp, two tonics and a feather, then the shown player's
	// use-item button on the sheet, or in battle on the battle screen, is clicked.
	static List<UseItemListPrefab> Open(bool inBattle, int seat = 0)
	{
		TestScene.NewDataFolder();
		TestScene.Start();
		GameManager.Instance.players[1].SetHealth(10);
		var library = GameLibrary.Instance.items;
		GameManager.Instance.AddItemToInventory(library.Find(X => X.itemId == "Tonic"), 2);
		GameManager.Instance.AddItemToInventory(library.Find(X => X.itemId == "Feather"), 1);
		screen = ScreenHelper.Instance.GetScreen<PlayerUseItemScreen>("Panel-PlayerUseItem");
		var sheet = ScreenHelper.Instance.GetScreen<PlayerSheet>("Panel-PlayerSheet");
		// The sheet's playerIndex picks which seated player the use-item button acts for.
		sheet.playerIndex = seat;
		MasterManager.Instance.IsInBattleMode = inBattle;
		ScreenHelper.Instance.Trigger(inBattle ? PanelStates.BattleMode : PanelStates.CharacterSheet);
		Click(inBattle ? ScreenHelper.Instance.GetScreen<PlayerBattleScreen>("Panel-PlayerBattle").useItemsButton.gameObject : sheet.useItemButton);
		return Rows();
	}

	static List<UseItemListPrefab> Rows()
	{
		return new List<UseItemListPrefab>(screen.GetComponentsInChildren<UseItemListPrefab>());
	}

	static void Click(GameObject go)
	{
		UICamera.Notify(go, "OnClick", null);
		// Three steps give the screens and popups a click opens time to appear before the caller
		// checks them.
		Engine.Step(3);
	}

	[Fact]
	public void OutsideBattleTheQuestionConfirmsAndTheItemHealsTheUser()
	{
		var rows = Open(false, 1);
		Assert.Equal("Tonic x2", rows[0].label.text);
		// The Feather row is greyed and has no click listener, so it cannot be chosen.
		Assert.Equal(Color.gray, rows[1].icon.color);
		Assert.Null(rows[1].GetComponent<UIEventListener>());

		Click(rows[0].gameObject);
		var question = ScreenHelper.Instance.GetScreen<PopupQuestion>("Panel-Question(Clone)");
		Assert.Equal("Use Tonic?", question._textLabel.text);
		Click(question._okButton.gameObject);

		var mage = (PlayerCharacter)GameManager.Instance.players[1];
		// The Tonic raised the Mage from 10 to the full 40, while seat 0 stays at 40.
		Assert.Equal(40, mage.hpTarget);
		Assert.Equal(40, GameManager.Instance.players[0].hpTarget);
		Assert.True(mage.usedItem);
		Assert.Equal(1, GameManager.Instance.itemInventory[rows[0].item]);
		Assert.Equal("40/40", ScreenHelper.Instance.GetScreen<PlayerSheet>("Panel-PlayerSheet").hpLabel.text);
		Assert.False(screen.gameObject.activeSelf);
		// The campaign file is read back to show that both the heal and the spent tonic were
		// saved.
		var saved = FileFunctions.ReadFromFile<SaveData.Campaign>(SaveManager.Instance.CampaignSave.fileName);
		Assert.Equal(40, saved.TableCharacters.Find(X => X.Name == "Mage").HP);
		Assert.Equal(1, saved.Inventory.Find(X => X.itemId == "Tonic").Amount);

		// A second question waits for its own answer: No spends nothing.
		mage.StartUseItem();
		Click(Rows()[0].gameObject);
		Click(ScreenHelper.Instance.GetScreen<PopupQuestion>("Panel-Question(Clone)")._cancelButton.gameObject);
		Assert.Equal(1, GameManager.Instance.itemInventory[rows[0].item]);
	}

	[Fact]
	public void InBattleTheTargetIsChosenByKeysAndACancelReopensItemUse()
	{
		var rows = Open(true);
		Assert.Equal(Color.gray, rows[1].icon.color);
		var chooser = ScreenHelper.Instance.GetScreen("Panel-PlayerChooseTarget");

		Click(rows[0].gameObject);
		Assert.True(chooser.activeSelf);
		// Escape closes both the chooser and the item screen; 0.2 seconds later the item screen
		// reopens.
		Input.Press(KeyCode.Escape);
		Engine.Step(2);
		Assert.False(chooser.activeSelf);
		Assert.False(screen.gameObject.activeSelf);
		Engine.Advance(0.2f);
		Assert.True(screen.gameObject.activeSelf);

		// The consumables key closes the screen and its target choice.
		Click(Rows()[0].gameObject);
		screen.OnKeyPress("Consumables", true);
		Assert.False(chooser.activeSelf);
		Assert.True(MasterManager.Instance.showPlayerSheet);

		Click(ScreenHelper.Instance.GetScreen<PlayerBattleScreen>("Panel-PlayerBattle").useItemsButton.gameObject);
		Click(Rows()[0].gameObject);
		// One step of right input moves the target from seat 0 to the Mage. The axis is zeroed
		// before Return confirms, so the choice moves only once.
		Input.SetAxis("Horizontal", 1f);
		Engine.Step();
		Input.SetAxis("Horizontal", 0f);
		Input.Press(KeyCode.Return);
		Engine.Step(2);
		Assert.Equal(40, GameManager.Instance.players[1].hpTarget);
		Assert.Equal(40, GameManager.Instance.players[0].hpTarget);
		// Seat 0 is marked as the user although the Mage was healed, and the battle screen is
		// shown again.
		Assert.True(((PlayerCharacter)GameManager.Instance.players[0]).usedItem);
		Assert.False(screen.gameObject.activeSelf);
		Assert.True(ScreenHelper.Instance.GetScreen("Panel-PlayerBattle").activeSelf);
	}
}
