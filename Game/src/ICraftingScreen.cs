/*
 * Declares the contracts that the stash, shop and crafting screens implement, plus the recipe
 * contract. Slot-type and index pairs address items in the stash. The inventory property exposes
 * the party inventory each screen works on. A recipe supplies an id, its ingredients, a result and
 * unlock data.
 */
using UnityEngine;
using System.Collections.Generic;

public interface IStash
{
	Item GetItem(PlayerStash.SlotType slotType, int Index);

	PartyInventory inventory
	{
		get;
		set;
	}


	bool IsSelected(PlayerStash.SlotType type, int index);

	void ChooseItem(PlayerStash.SlotType type, int i);

	void ConsumeItem(Item item);

	void UpdateStash();
	void UpdatePlayer();
}

public interface IShopScreen
{
    void BuyButtonPressed();

    int ItemBelongsToTab(Item item);

    void SelectItem(Item item);

    void ShowStashInfo(int i);

    void ShowInfo(int index);

    bool ItemMatchesTab(Item item);

    void UpdateScreen();

	void ChangeTab(int index);

    bool somethingWasBought { get; set; }

    PartyInventory inventory { get; set; }

    ShopCustomization custom { get; set; }

    ShopItemDrag tempShopItemDrag { get; set; }
}
public interface ICraftingScreen
{
	/// <summary>
	/// Moves an inventory item into a numbered ingredient slot. ReturnToInventory is the inverse
	/// step for a given slot.
	/// </summary>
	void SetIngredientSlotItem(int inventoryIndex, int slotIndex);
	void ReturnToInventory(int slotIndex);

}
public interface ICraftRecipe
{
	string Id { get; }
	Item ResultingItem { get; }
	List<Item> Ingredients { get; }
	bool StartUnlocked { get; }
	int Level { get; }
	bool MultiResult { get; }
}
