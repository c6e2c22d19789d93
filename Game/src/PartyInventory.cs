/*
 * Builds a fixed grid of 18 inventory slots from a prefab, fills them with the party's items, and
 * tracks which slot is selected and which item is under the mouse. Init must run first, because it
 * creates the slots and wires each slot's button callbacks with that slot's index. UpdateInventory
 * must run before any selection or lookup member, since those read the item list it builds. The
 * selection setter then places a highlight whose colours depend on the item's category. Hover
 * changes are passed on to whichever of three screens is active.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PartyInventory : MonoBehaviour
{
    /// <summary>
    /// Filled only by CreateInventorySlots. A slot's position in this list is the index handed to
    /// its callbacks and used by SelectedIndex.
    /// </summary>
    public System.Collections.Generic.List<SlotRefHelper> inventorySlots = new System.Collections.Generic.List<SlotRefHelper>(numSlots);
    public GameObject stashSlotPrefab;
    public Vector3 stashSlotStartingOffset;
    public Vector3 stashSlotOffset;
    /// <summary>
    /// Number of columns in the grid. Each new slot advances one column, and the grid wraps to the
    /// next row once this many columns are filled.
    /// </summary>
    public int stashSlotsPerLine;
    public UISprite itemHighlight;
    public const int numSlots = 18;

    /// <summary>
    /// -1 means no slot is selected. A value from the item count up to 17 selects an empty slot.
    /// </summary>
    private int selectedIndex = -1;
    private const string highlightSpriteName = "inventory_active";

    /// <summary>
    /// Holds one item per occupied slot, in slot order. It stays null until UpdateInventory runs.
    /// </summary>
    private List<Item> currentInventory;

    /// <summary>
    /// Set by HighlightItem to the item under the mouse, and cleared by RemoveHighlight or by
    /// hovering an empty slot.
    /// </summary>
    public Item HighlightedItem;

    public void Init(string callback, string doubleClickCallback, string onMouseOverEnterCallback, string onMouseOverLeftCallback, MonoBehaviour target, Action<SlotRefHelper, int> slotCustomization)
    {
        CreateInventorySlots(callback, doubleClickCallback, onMouseOverEnterCallback, onMouseOverLeftCallback, target, slotCustomization);
    }

    void CreateInventorySlots(string singleClickCallback, string doubleClickCallback, string onMouseOverEnterCallback, string onMouseOverLeftCallback, MonoBehaviour callbackTarget, Action<SlotRefHelper, int> slotCustomization)
    {
        int curX = 0;
        int curY = 0;

        for (int i = 0; i < numSlots; i++)
        {
            GameObject newObj = NGUITools.AddChild(gameObject, stashSlotPrefab);
            // For example, with 6 slots per line, i = 7 lands at curX 1, curY 1, which is the
            // starting offset plus one x step and one y step.
            newObj.transform.localPosition = stashSlotStartingOffset + new Vector3(stashSlotOffset.x * curX, stashSlotOffset.y * curY, 0);

            JalririaSimpleButton button = newObj.GetComponentInChildren<JalririaSimpleButton>();

            // A callback is registered only when its method name is non-empty. Each one is bound
            // to this slot's index i.
            if (!string.IsNullOrEmpty(singleClickCallback))
            {
                button.SetClickDelegate(singleClickCallback, callbackTarget, i);
            }
            if (!string.IsNullOrEmpty(doubleClickCallback))
            {
                button.SetDoubleClickDelegate(doubleClickCallback, callbackTarget, i);
            }
            if (!string.IsNullOrEmpty(onMouseOverEnterCallback))
            {
                button.SetMouseOverEnterDelegate(onMouseOverEnterCallback, callbackTarget, i);
            }
            if (!string.IsNullOrEmpty(onMouseOverLeftCallback))
            {
                button.SetMouseOverLeftDelegate(onMouseOverLeftCallback, callbackTarget, i);
            }
            SlotRefHelper slot = newObj.GetComponent<SlotRefHelper>();
            slot.background.spriteName = Helper.EmptySprite;
            // Runs after the background is reset, so the customization can override it.
            if (slotCustomization != null) slotCustomization(slot, i);
            inventorySlots.Add(slot);

            curX++;
            if (curX > (stashSlotsPerLine - 1)) { curX = 0; curY++; }
        }
    }

    /// <summary>
    /// Removes excludeItems entries from the list the caller passed in as they are matched. The
    /// result is the selection index after clamping it.
    /// </summary>
    public int UpdateInventory(List<Item> excludeItems = null)
    {
        if (excludeItems == null) excludeItems = new List<Item>();

        int curIndex = 0;

        currentInventory = new List<Item>();
        foreach (var entry in GameManager.Instance.itemInventory)
        {
            Item currentItem = entry.Key;
            int currentQuantity = entry.Value;

            int quantityExcluded = 0;
            // Each matching entry cancels one owned copy, up to the owned quantity. For example, 3
            // potions with 2 potions excluded leaves 1 shown and no count label. With 3 potions
            // excluded, the item is skipped and takes no slot.
            for (int j = excludeItems.Count - 1; j >= 0; j--)
            {
                if (currentItem == excludeItems[j] && quantityExcluded < currentQuantity)
                {
                    excludeItems.RemoveAt(j);
                    quantityExcluded++;
                }
            }

            if (currentQuantity > quantityExcluded) currentQuantity -= quantityExcluded;
            else continue;

            SlotRefHelper currentSlot = inventorySlots[curIndex];

            UISprite image = currentSlot.foreground;
            image.spriteName = currentItem.SpriteName;

            currentSlot.unique.spriteName = "shop_slot_background";
            // Category colours are checked in a fixed order: unique, instrument, rare, legendary,
            // green, crafted, then common. The SelectedIndex setter uses the same order.
            currentSlot.unique.color = currentItem.IsUnique ? ColorStorage.Instance.Item_Unique_Background :
                                     currentItem.IsInstrument ? ColorStorage.Instance.Item_Instrument_Background :
                                     currentItem.IsRare ? ColorStorage.Instance.Item_Rare_Background :
                                     currentItem.IsLegendary ? ColorStorage.Instance.Item_Legendary_Background :
                                     currentItem.IsGreen ? ColorStorage.Instance.Item_Premium_Background :
                                     currentItem.IsCrafted ? ColorStorage.Instance.Item_Crafted_Background :
                                     ColorStorage.Instance.Item_Common_Background;

            currentSlot.unique.gameObject.SetActive(true);


            image.transform.localPosition = new Vector3(0, 0, -1);
            currentSlot.foreground.GetComponent<Collider>().enabled = true;

            // The count label appears only for quantities above 1, for example "x4".
            currentSlot.label.text = (currentQuantity > 1 ? "x" + currentQuantity : string.Empty);

            currentInventory.Add(currentItem);

            curIndex++;
        }

        // Clears every slot after the last filled one, so items left over from an earlier fill
        // disappear.
        for (; curIndex < numSlots; curIndex++)
        {
            SlotRefHelper currentSlot = inventorySlots[curIndex];

            UISprite image = currentSlot.foreground;
            image.spriteName = Helper.EmptySprite;
            currentSlot.background.spriteName = Helper.EmptySprite;
            image.transform.localPosition = Vector3.zero;
            currentSlot.label.text = string.Empty;
            currentSlot.unique.gameObject.SetActive(false);
        }

        // Assigning -1 goes through the setter, which hides the highlight.
        if (SelectedIndex < 0 || SelectedIndex > inventorySlots.Count) SelectedIndex = -1;
        return SelectedIndex;
    }

    public int SelectedIndex
    {
        get { return selectedIndex; }
        // First clears the sprite on the previously selected slot's background, then takes one of
        // three branches. An index within the filled items gets a coloured highlight and a tint
        // animation. An index within the empty slots gets a plain highlight. Any other value
        // deselects.
        set
        {
            if (selectedIndex != -1)
            {
                inventorySlots[selectedIndex].background.spriteName = Helper.EmptySprite;
            }
            if (value >= 0 && value < currentInventory.Count)
            {
                selectedIndex = value;

                itemHighlight.transform.position = inventorySlots[selectedIndex].transform.position;
                itemHighlight.enabled = true;

                // Turns off the sprite's frame animation and adds a tint animation component if
                // one is missing. The tint animation then runs between colorA and colorB.
                itemHighlight.GetComponent<UISpriteAnimation>().enabled = false;
                UISpriteTintAnimation anim = NGUITools.AddMissingComponent<UISpriteTintAnimation>(itemHighlight.gameObject);
                Color backgroundColor = new Color(0, 0, 0, 0);
                Color colorA = new Color(0, 0, 0, 0), colorB = new Color(0, 0, 0, 0);

                if (currentInventory[selectedIndex].IsUnique)
                {
                    backgroundColor = ColorStorage.Instance.Item_Unique_Background_Highlight;
                    colorA = ColorStorage.Instance.Item_Unique_Highlight;
                    colorB = ColorStorage.Instance.Item_Unique_Highlight_2;
                }
                else if (currentInventory[selectedIndex].IsInstrument)
                {
                    backgroundColor = ColorStorage.Instance.Item_Instrument_Background_Highlight;
                    colorA = ColorStorage.Instance.Item_Instrument_Highlight;
                    colorB = ColorStorage.Instance.Item_Instrument_Highlight_2;
                }
                else if (currentInventory[selectedIndex].IsRare)
                {
                    backgroundColor = ColorStorage.Instance.Item_Rare_Background_Highlight;
                    colorA = ColorStorage.Instance.Item_Rare_Highlight;
                    colorB = ColorStorage.Instance.Item_Rare_Highlight_2;
                }
                else if (currentInventory[selectedIndex].IsLegendary)
                {
                    backgroundColor = ColorStorage.Instance.Item_Legendary_Background_Highlight;
                    colorA = ColorStorage.Instance.Item_Legendary_Highlight;
                    colorB = ColorStorage.Instance.Item_Legendary_Highlight_2;
                }
                else if (currentInventory[selectedIndex].IsGreen)
                {
                    backgroundColor = ColorStorage.Instance.Item_Premium_Background_Highlight;
                    colorA = ColorStorage.Instance.Item_Premium_Highlight;
                    colorB = ColorStorage.Instance.Item_Premium_Highlight_2;
                }
                else if (currentInventory[selectedIndex].IsCrafted)
                {
                    backgroundColor = ColorStorage.Instance.Item_Crafted_Background_Highlight;
                    colorA = ColorStorage.Instance.Item_Crafted_Highlight;
                    colorB = ColorStorage.Instance.Item_Crafted_Highlight_2;
                }
                else
                {
                    backgroundColor = ColorStorage.Instance.Item_Common_Background_Highlight;
                    colorA = ColorStorage.Instance.Item_Common_Highlight;
                    colorB = ColorStorage.Instance.Item_Common_Highlight_2;
                }

                // When the category's background highlight is fully transparent, the slot shows
                // the inventory_active sprite in white instead of a tinted shop background.
                if (backgroundColor.a == 0)
                {
                    inventorySlots[selectedIndex].background.spriteName = highlightSpriteName;
                    inventorySlots[selectedIndex].background.color = Color.white;
                }
                else
                {
                    inventorySlots[selectedIndex].background.spriteName = "shop_slot_background";
                    inventorySlots[selectedIndex].background.color = backgroundColor;
                }

                anim.InitWithColors(0.5f, colorA, colorB);
                inventorySlots[selectedIndex].background.enabled = true;
                // Makes the slot's foreground object NGUI's selected object.
                UICamera.selectedObject = inventorySlots[selectedIndex].foreground.gameObject;
            }
            else if (value >= 0 && value < numSlots)
            {
                selectedIndex = value;

                // An empty slot can be selected. It shows the highlight but keeps the tint from
                // the last item selection.
                itemHighlight.transform.position = inventorySlots[value].transform.position;
                itemHighlight.enabled = true;
                inventorySlots[value].background.enabled = true;
                UICamera.selectedObject = inventorySlots[value].foreground.gameObject;
            }
            else
            {
                selectedIndex = -1;
                itemHighlight.enabled = false;
            }
        }
    }

    /// <summary>
    /// Does nothing beyond clearing HighlightedItem when i is not an occupied slot. Otherwise it
    /// notifies only the first active screen, checked in this order: player sheet, stash, shop.
    /// </summary>
    public void HighlightItem(int i)
    {
        if (i >= 0 && i < currentInventory.Count)
        {
            HighlightedItem = currentInventory[i];

            var playerSheet = ScreenHelper.Instance.GetScreen<PlayerSheetWide>("Panel-PlayerSheetWide");
            var playerStash = ScreenHelper.Instance.GetScreen<PlayerStash>("Panel-PlayerStash");
            var shop = ScreenHelper.Instance.GetScreen<NewShopScreenWide>("Panel-NewShopWide");

            if (playerSheet != null && playerSheet.gameObject.activeInHierarchy)
            {
                playerSheet.HighlightMouseOver(inventorySlots[i].StashSlotType, i);
            }
            else if (playerStash != null && playerStash.gameObject.activeInHierarchy)
            {
                playerStash.HighlightMouseOver(inventorySlots[i].StashSlotType, i);
            }
            else if (shop != null && shop.gameObject.activeInHierarchy)
            {
                shop.HighlightMouseOver(inventorySlots[i].StashSlotType, i);
            }
        }
        else
        {
            HighlightedItem = null;
        }
    }
    /// <summary>
    /// Always clears HighlightedItem, then tells only the first active screen, in the same order as
    /// HighlightItem, to drop its highlight.
    /// </summary>
    public void RemoveHighlight(int i)
    {
        HighlightedItem = null;
        var playerSheet = ScreenHelper.Instance.GetScreen<PlayerSheetWide>("Panel-PlayerSheetWide");
        var playerStash = ScreenHelper.Instance.GetScreen<PlayerStash>("Panel-PlayerStash");
        var shop = ScreenHelper.Instance.GetScreen<NewShopScreenWide>("Panel-NewShopWide");

        if (playerSheet != null && playerSheet.gameObject.activeInHierarchy)
        {
            playerSheet.RemoveHighlight();
        }
        else if (playerStash != null && playerStash.gameObject.activeInHierarchy)
        {
            playerStash.RemoveHighlight();
        }
        else if (shop != null && shop.gameObject.activeInHierarchy)
        {
            shop.RemoveStashHighlight();
        }
    }

    // Useful for the "Transfering" screens if we want to purchase/sell an item.
    public bool CheckIfLastAndSelect()
    {
        // True whenever no filled slot is selected, including when an empty slot is selected. With
        // 5 items it selects index 4. With no items, -1 deselects, and the method still returns
        // true.
        if (SelectedItem == null)
        {
            SelectedIndex = currentInventory.Count - 1;
            return true;
        }
        return false;
    }

    public Item SelectedItem
    {
        // Returns null when the selection is an empty slot or none.
        get { return SelectedIndex >= 0 && SelectedIndex < currentInventory.Count ? currentInventory[SelectedIndex] : null; }
        set
        {
            // If the item is not listed, the current index is assigned again. This reruns the
            // setter, which redraws the current slot's highlight.
            int idx = GetItemIndex(value);
            if (idx != -1)
            {
                SelectedIndex = idx;
            }
            else
            {
                SelectedIndex = SelectedIndex;
            }
        }
    }

    public int GetItemIndex(Item item)
    {
        // Returns the first position where == matches, or -1 when the item is absent.
        return currentInventory.FindIndex(X => X == item);
    }

    public Item GetItem(int index)
    {
        if (index >= 0 && index < currentInventory.Count)
        {
            return currentInventory[index];
        }
        else return null;
    }

    /// <summary>
    /// Changes the selection as a side effect. If the item is not listed, the selection is kept, so
    /// the result is the button object of the currently selected slot, or null when nothing is
    /// selected.
    /// </summary>
    public GameObject GetItemObject(Item item)
    {
        if (item == null) return null;

        SelectedItem = item;

        if (selectedIndex < inventorySlots.Count && SelectedIndex > -1)
        {
            var slotObj = inventorySlots[selectedIndex].gameObject;

            if (slotObj != null)
                return slotObj.GetComponentInChildren<JalririaSimpleButton>().gameObject;
        }

        return null;
    }

    /// <summary>
    /// Counts occupied slots, meaning one per distinct item shown, not the total quantity.
    /// </summary>
    public int ItemCount
    {
        get { return currentInventory.Count; }
    }
}
