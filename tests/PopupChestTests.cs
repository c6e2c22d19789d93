/*
 * Builds a chest popup from one furniture goodie, one item with a bundled count of three and one
 * timed buff, then checks the rows it lays out, the height of the button background, that the
 * cancel button is hidden, and that clicking OK passes true to the delegate.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PopupChestTests
{
	[Fact]
	public void TheChestPopupListsFurnitureCountedItemsAndBuffsAndAnswersOk()
	{
		TestScene.NewDataFolder();
		TestScene.Start();
		var potion = GameLibrary.Instance.items.Find(x => x.itemId == "potion");
		bool? answer = null;
		var options = new Popup.BundleOptions().Title("Chest").Message("You found:")
			.FurnitureList(new List<Goodie> { GoodieManager.Instance.GetGoodie("furniture_banner") }).ItemList(new List<Item> { potion })
			.BundleItemList(new List<ItemBundle.BundledItem> { new ItemBundle.BundledItem { itemId = "potion", howMany = 3 } })
			.SetDelegate(yes => answer = yes);
		options.buffs.Add(new TimedGlobalBuff { id = "xp_boost", spriteName = "buff_xp", minutes = 30 });
		options.cancelButton = false;

		var popup = PopupChestItem.Show(options);

		Assert.Equal("Chest", popup._titleLabel.text);
		var rows = popup.itemStatRoot.GetComponentsInChildren<ItemStatsDisplay>();
		Assert.Equal(new[] { "furniture_banner", "Potion x 3", "xp_boost" }, rows.Select(r => r.itemName.text));
		// The rows are stacked 50 units apart, starting at -34, so three rows give -34, -84 and
		// -134.
		Assert.Equal(new[] { -34f, -84f, -134f }, rows.Select(r => r.transform.localPosition.y));
		Assert.Equal("30 minutes", rows[2].description.text);
		// The background grows with the content: the text label's height, plus 50 per row for the
		// three rows, plus 55.
		Assert.Equal(popup._textLabel.height + 3 * 50 + 55, popup._buttonBg.GetComponent<UISprite>().height);
		Assert.False(popup._buttonCancel.activeSelf);
		Assert.Equal("[icon_gamepad_a] Yes", popup._buttonOkTextController.text);

		UICamera.Notify(popup._buttonOk, "OnClick", null);
		Assert.True(answer);
	}
}
