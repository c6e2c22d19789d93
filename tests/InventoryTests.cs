using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class InventoryTests
{
	static T Child<T>(GameObject parent, string name) where T : Component
	{
		return GameResources.Child<T>(parent, name);
	}

	// A grid of 6 slots a line, hover forwarded by the slots' buttons, over the inventory's items.
	static PartyInventory Grid(params (string id, int count)[] items)
	{
		TestScene.NewDataFolder();
		TestScene.Start();
		var slot = Child<SlotRefHelper>(new GameObject("Prefabs"), "Slot");
		slot.background = Child<UISprite>(slot.gameObject, "Bg");
		slot.foreground = Child<UISprite>(slot.gameObject, "Icon");
		slot.foreground.gameObject.AddComponent<Collider>();
		slot.foreground.gameObject.AddComponent<JalririaSimpleButton>();
		slot.unique = Child<UISprite>(slot.gameObject, "Unique");
		slot.label = Child<UILabel>(slot.gameObject, "Count");
		var grid = Child<PartyInventory>(ScreenHelper.Instance.gameObject, "Inventory");
		grid.stashSlotPrefab = slot.gameObject;
		grid.stashSlotsPerLine = 6;
		grid.stashSlotOffset = new Vector3(40, -40, 0);
		grid.itemHighlight = Child<UISprite>(grid.gameObject, "Highlight");
		grid.itemHighlight.gameObject.AddComponent<UISpriteAnimation>();
		grid.Init(null, null, "HighlightItem", "RemoveHighlight", grid, null);
		foreach (var (id, count) in items)
		{
			var item = Child<Item>(grid.gameObject, id);
			item.SpriteName = "icon_" + id;
			GameManager.Instance.itemInventory[item] = count;
		}
		return grid;
	}

	static List<Item> Items()
	{
		return new List<Item>(GameManager.Instance.itemInventory.Keys);
	}

	[Fact]
	public void FillingSkipsExcludedUnitsAndBlanksTheRest()
	{
		var grid = Grid(("a", 3), ("b", 1), ("c", 2));
		var items = Items();
		var exclude = new List<Item> { items[0], items[1], items[0] };

		grid.UpdateInventory(exclude);

		Assert.Empty(exclude);
		Assert.Equal(2, grid.ItemCount);
		Assert.Equal(new[] { "icon_a", "icon_c", Helper.EmptySprite }, grid.inventorySlots.GetRange(0, 3).ConvertAll(s => s.foreground.spriteName));
		Assert.Equal(new[] { "", "x2", "" }, grid.inventorySlots.GetRange(0, 3).ConvertAll(s => s.label.text));
		Assert.False(grid.inventorySlots[2].unique.gameObject.activeSelf);
		Assert.Equal(new Vector3(40, -40, 0), grid.inventorySlots[7].transform.localPosition);
	}

	[Fact]
	public void SelectionHighlightFollowsTheRarityPrecedenceAndBlinks()
	{
		var grid = Grid(("uniqueRare", 1), ("common", 1));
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
		var grid = Grid(("a", 1), ("b", 1));
		grid.UpdateInventory();
		var sheet = Child<PlayerSheetWide>(ScreenHelper.Instance.gameObject, "Panel-PlayerSheetWide");
		var stash = Child<PlayerStash>(ScreenHelper.Instance.gameObject, "Panel-PlayerStash");
		sheet.gameObject.SetActive(false);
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
