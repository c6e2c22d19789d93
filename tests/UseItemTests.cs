using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class UseItemTests
{
	static PlayerUseItemScreen screen;

	// Two seated players at 10 of 100 hp, two tonics and a feather, then player 0 opens item use.
	static List<UseItemListPrefab> Open(bool inBattle)
	{
		TestScene.NewDataFolder();
		TestScene.Start();
		MasterManager.Instance.IsInBattleMode = inBattle;
		for (int i = 0; i < 2; i++)
		{
			var player = new GameObject("Player" + i).AddComponent<PlayerCharacter>();
			player.Position = i;
			player.maxHP = 100;
			player.hpTarget = 10;
			GameManager.Instance.players[i] = player;
		}
		var library = GameLibrary.Instance.items;
		GameManager.Instance.AddItemToInventory(library.Find(X => X.itemId == "Tonic"), 2);
		GameManager.Instance.AddItemToInventory(library.Find(X => X.itemId == "Feather"), 1);
		screen = ScreenHelper.Instance.GetScreen<PlayerUseItemScreen>("Panel-PlayerUseItem");
		((PlayerCharacter)GameManager.Instance.players[0]).StartUseItem();
		return Rows();
	}

	static List<UseItemListPrefab> Rows()
	{
		return new List<UseItemListPrefab>(screen.GetComponentsInChildren<UseItemListPrefab>());
	}

	static void Click(GameObject go)
	{
		UICamera.Notify(go, "OnClick", null);
		Engine.Step(3);
	}

	[Fact]
	public void OutsideBattleTheQuestionConfirmsAndTheItemHealsTheUser()
	{
		var rows = Open(false);
		Assert.Equal("Tonic x2", rows[0].label.text);
		Assert.Equal(Color.gray, rows[1].icon.color);
		Assert.Null(rows[1].GetComponent<UIEventListener>());

		Click(rows[0].gameObject);
		var question = ScreenHelper.Instance.GetScreen<PopupQuestion>("Panel-Question(Clone)");
		Assert.Equal("Use Tonic?", question._textLabel.text);
		Click(question._okButton.gameObject);

		var player = (PlayerCharacter)GameManager.Instance.players[0];
		Assert.Equal(60, player.hpTarget);
		Assert.True(player.usedItem);
		Assert.Equal(1, GameManager.Instance.itemInventory[rows[0].item]);
		Assert.Equal("60/100", ScreenHelper.Instance.GetScreen<PlayerSheet>("Panel-PlayerSheet").hpLabel.text);
		Assert.False(screen.gameObject.activeSelf);
		var saved = FileFunctions.ReadFromFile<SaveData.Campaign>(SaveManager.Instance.CampaignSave.fileName);
		Assert.Equal(60, saved.TableCharacters[0].HP);
		Assert.Equal(1, saved.Inventory.Find(X => X.itemId == "Tonic").Amount);

		// A second question waits for its own answer: No spends nothing.
		player.StartUseItem();
		Click(Rows()[0].gameObject);
		Click(ScreenHelper.Instance.GetScreen<PopupQuestion>("Panel-Question(Clone)")._cancelButton.gameObject);
		Assert.Equal(1, GameManager.Instance.itemInventory[rows[0].item]);
		Assert.Equal(60, player.hpTarget);
	}

	[Fact]
	public void InBattleTheTargetIsChosenByKeysAndACancelReopensItemUse()
	{
		var rows = Open(true);
		Assert.Equal(Color.gray, rows[1].icon.color);
		var chooser = ScreenHelper.Instance.GetScreen("Panel-PlayerChooseTarget");

		Click(rows[0].gameObject);
		Assert.True(chooser.activeSelf);
		Input.Press(KeyCode.Escape);
		Engine.Step(2);
		Assert.False(chooser.activeSelf);
		Assert.False(screen.gameObject.activeSelf);
		Engine.Advance(0.2f);
		Assert.True(screen.gameObject.activeSelf);

		Click(Rows()[0].gameObject);
		Input.SetAxis("Horizontal", 1f);
		Engine.Step();
		Input.SetAxis("Horizontal", 0f);
		Input.Press(KeyCode.Return);
		Engine.Step(2);
		Assert.Equal(60, GameManager.Instance.players[1].hpTarget);
		Assert.Equal(10, GameManager.Instance.players[0].hpTarget);
		Assert.True(((PlayerCharacter)GameManager.Instance.players[0]).usedItem);
		Assert.False(screen.gameObject.activeSelf);
	}
}
