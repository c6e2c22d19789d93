using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class InventoryTests
{
	// The party holds these library items, then the stash screen is shown with its grid.
	static PartyInventory Grid(params (string id, int count)[] items)
	{
		TestScene.NewDataFolder();
		TestScene.Start();
		foreach (var (id, count) in items)
			GameManager.Instance.AddItemToInventory(GameLibrary.Instance.items.Find(X => X.itemId == id), count);
		ScreenHelper.Instance.Trigger(PanelStates.Stash);
		return ScreenHelper.Instance.GetScreen<PlayerStash>("Panel-PlayerStash").inventory;
	}

	static List<Item> Items()
	{
		return new List<Item>(GameManager.Instance.itemInventory.Keys);
	}

	[Fact]
	public void FillingSkipsExcludedUnitsAndBlanksTheRest()
	{
		var grid = Grid(("sword", 3), ("potion", 1), ("Tonic", 2));
		Assert.Equal(new[] { "icon_sword", "icon_potion", "Tonic", Helper.EmptySprite }, grid.inventorySlots.GetRange(0, 4).ConvertAll(s => s.foreground.spriteName));
		var items = Items();
		var exclude = new List<Item> { items[0], items[1], items[0] };

		grid.UpdateInventory(exclude);

		Assert.Empty(exclude);
		Assert.Equal(2, grid.ItemCount);
		Assert.Equal(new[] { "icon_sword", "Tonic", Helper.EmptySprite }, grid.inventorySlots.GetRange(0, 3).ConvertAll(s => s.foreground.spriteName));
		Assert.Equal(new[] { "", "x2", "" }, grid.inventorySlots.GetRange(0, 3).ConvertAll(s => s.label.text));
		Assert.False(grid.inventorySlots[2].unique.gameObject.activeSelf);
		Assert.Equal(new Vector3(40, -40, 0), grid.inventorySlots[7].transform.localPosition);
	}

	[Fact]
	public void SelectionHighlightFollowsTheRarityPrecedenceAndBlinks()
	{
		var grid = Grid(("sword", 1), ("potion", 1));
		var items = Items();
		items[0].IsUnique = items[0].IsRare = true;
		var colors = ColorStorage.Instance;
		grid.UpdateInventory();
		Assert.Equal(colors.Item_Unique_Background, grid.inventorySlots[0].unique.color);

		grid.SelectedItem = items[0];
		var slot = grid.inventorySlots[0];
		Assert.Equal("shop_slot_background", slot.background.spriteName);
		Assert.Equal(colors.Item_Unique_Background_Highlight, slot.background.color);
		Assert.Same(slot.foreground.gameObject, UICamera.selectedObject);
		Assert.Equal(colors.Item_Unique_Highlight, grid.itemHighlight.color);
		Engine.Advance(0.5f);
		Assert.Equal(colors.Item_Unique_Highlight_2.b, grid.itemHighlight.color.b, 1);

		grid.SelectedIndex = 1;
		Assert.Equal(Helper.EmptySprite, slot.background.spriteName);
		Assert.Equal("inventory_active", grid.inventorySlots[1].background.spriteName);
		Assert.Same(items[1], grid.SelectedItem);
	}

	[Fact]
	public void HoverGoesToTheFirstOpenScreen()
	{
		var grid = Grid(("sword", 1), ("potion", 1));
		var sheet = ScreenHelper.Instance.GetScreen<PlayerSheetWide>("Panel-PlayerSheetWide");
		var stash = ScreenHelper.Instance.GetScreen<PlayerStash>("Panel-PlayerStash");
		var button = grid.inventorySlots[1].foreground.gameObject;

		UICamera.Notify(button, "OnHover", true);
		Assert.Same(Items()[1], grid.HighlightedItem);
		Assert.Equal(1, stash.highlightedIndex);
		UICamera.Notify(button, "OnHover", false);
		Assert.Null(grid.HighlightedItem);
		Assert.Equal(-1, stash.highlightedIndex);

		sheet.gameObject.SetActive(true);
		UICamera.Notify(button, "OnHover", true);
		Assert.Equal(1, sheet.highlightedIndex);
		Assert.Equal(-1, stash.highlightedIndex);
	}
}
