/*
 * Drives the gold store from a remote config written to a temporary JSON file. It covers how each
 * product's gold amount is resolved, which buttons the gold tab builds, the VIP panel round trip,
 * bundle and gold pack purchases, expansion restore and the starter bundle countdown. A purchase
 * succeeds only once Unibiller.PaymentAccepted is set; before that the flow still runs and hides
 * the loading indicator, but it grants nothing. Results are checked in memory and also in the
 * shared save file read back from disk, so saving is part of what is tested.
 */
using System;
using System.IO;
using System.Linq;
using SaveData;
using UnityEngine;
using Xunit;

public class StoreTests
{
	/// <summary>
	/// Turns on starter bundles, names starter_bundle_03, and makes it and the first two currency
	/// packs available; tests append more members after a comma.
	/// </summary>
	const string BundleConfig = "\"ShowStarterBundles\":true,\"StarterBundleName\":\"starter_bundle_03\",\"starter_bundle_03_available\":\"1\",\"CurrencyPack001_available\":\"1\",\"CurrencyPack002_available\":\"1\"";

	// A new data folder and a start with the remote config given as JSON members.
	static void StartWithConfig(string members)
	{
		TestScene.NewDataFolder();
		// A unique file name per call keeps repeated or parallel runs from reading each other's
		// config.
		var path = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N") + ".json");
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllText(path, "{" + members + "}");
		// The variable is cleared in finally, even if start-up throws, so a later test that starts
		// without config does not pick up this file.
		Environment.SetEnvironmentVariable("GAME_REMOTE_CONFIG", path);
		try { TestScene.Start(); }
		finally { Environment.SetEnvironmentVariable("GAME_REMOTE_CONFIG", null); }
	}

	static GetGoldScreen OpenStore()
	{
		ScreenHelper.Instance.Trigger(PanelStates.GetGold);
		return ScreenHelper.Instance.GetScreen<GetGoldScreen>("Panel-GetGold");
	}

	static GetGoldButton[] Buttons(GetGoldScreen store)
	{
		// Buttons are re-read from the nest on every call, because SetGold and SetDLC rebuild
		// them.
		return store.buttonNest.GetComponentsInChildren<GetGoldButton>();
	}

	[Fact]
	public void HowMuchGoldForPrefersTheRestoreTableThenTheConfigThenTheBuiltInAmount()
	{
		StartWithConfig("\"CurrencyPack001\":\"1\",\"CurrencyPack002\":\"55000\"");
		GameLibrary.Instance.oldIapConversion.Add(new IapRestoreConversion("CurrencyPack001", 9000));

		// CurrencyPack001 has 1 in the config but 9000 in the restore table, and the table wins.
		// CurrencyPack002 takes its config value of 55000. CurrencyPack003 has neither, so the
		// built-in 75000 is used. A bundle yields 0.
		Assert.Equal(9000, InAppDetails.HowMuchGoldFor("CurrencyPack001"));
		Assert.Equal(55000, InAppDetails.HowMuchGoldFor("CurrencyPack002"));
		Assert.Equal(75000, InAppDetails.HowMuchGoldFor("CurrencyPack003"));
		Assert.Equal(0, InAppDetails.HowMuchGoldFor("starter_bundle_03"));
	}

	[Fact]
	public void GoldTabOffersTheSlashedStarterBundleUntilTheCampaignHasIt()
	{
		StartWithConfig(BundleConfig);
		var store = OpenStore();

		var buttons = Buttons(store);
		// The bundle plus the two available currency packs make three buttons, with the bundle
		// first.
		Assert.Equal(3, buttons.Length);
		var bundle = Assert.IsType<GetItemBundleButton>(buttons[0]);
		Assert.Equal("Starter Bundle", bundle.productName.text);
		Assert.Equal("$4.99", bundle.productPrice.text);
		Assert.Equal("$9.99", bundle.slashedPrice.text);
		Assert.Equal("50% off", bundle.salePrecent.text);
		Assert.Equal(new[] { "15K gold", "40K gold" }, buttons.Skip(1).Select(b => b.productName.text));
		Assert.Equal("$0.99", buttons[1].productPrice.text);

		// Once the campaign owns the bundle, rebuilding the gold tab drops it and leaves only the
		// two packs.
		SaveManager.Instance.CampaignSave.ItemBundles.Add("starter_bundle_03");
		store.SetGold();
		Assert.Equal(new[] { "15K gold", "40K gold" }, Buttons(store).Select(b => b.productName.text));
	}

	[Fact]
	public void TheVIPStripOpensTheVIPPanelWhoseBackReturnsToTheStoreAndDLCButtonsShowNoTokens()
	{
		StartWithConfig(BundleConfig + ",\"ShowVIP\":true,\"VIPTokensRequired\":10");
		// A count of 3 against the 10 set by VIPTokensRequired gives the "3/10" label.
		VIPLocalCache.Count = 3;
		var store = OpenStore();

		// Clicking the VIP strip hides the store while the VIP panel is open; the panel's Back
		// button shows the store again.
		UICamera.Notify(store.vipMoreInfoLabel.gameObject, "OnClick", null);
		var vip = ScreenHelper.Instance.GetScreen<VIPItems>("Panel-VIP");
		Assert.False(store.gameObject.activeSelf);
		Assert.Equal("3/10", vip.tokensLabel.text);
		UICamera.Notify(vip.transform.Find("Back").gameObject, "OnClick", null);
		Assert.False(vip.gameObject.activeSelf);
		Assert.True(store.gameObject.activeSelf);

		store.SetDLC();
		Assert.All(Buttons(store), X => Assert.False(X.vipTokens.activeSelf));
	}

	[Fact]
	public void ABundlePurchaseShowsItsContentsGrantsNothingUnpaidAndItsContentsPaid()
	{
		StartWithConfig(BundleConfig);
		var store = OpenStore();
		var bundle = Buttons(store)[0];
		var potion = GameLibrary.Instance.items.Find(x => x.itemId == "potion");
		int gold = SaveManager.Instance.SharedSave.Gold;

		// The bundle opens a popup with its description, diamonds and gold, then one row per item;
		// the potion row carries its count.
		UICamera.Notify(bundle.gameObject, "OnClick", null);
		var popup = UnityEngine.Object.FindObjectOfType<PopupItemBundle>();
		Assert.Equal("Starter Bundle", popup._titleLabel.text);
		Assert.Equal("Everything a new party needs.\n50 diamonds\n20000 gold for the party", popup._textLabel.text);
		Assert.Equal(new[] { "furniture_banner", "Potion x 5" }, popup.itemStatRoot.GetComponentsInChildren<ItemStatsDisplay>().Select(r => r.itemName.text));

		UICamera.Notify(popup._okButton.gameObject, "OnClick", null);
		var loading = ScreenHelper.Instance.GetScreen("Panel-LoadingIndicator");
		Assert.True(loading.activeSelf);
		// Confirming shows the loading indicator and sets PurchaseStarted until the billing result
		// arrives two steps later.
		Assert.True(Helper.PurchaseStarted);

		Engine.Step(2);
		Assert.False(loading.activeSelf);
		Assert.False(Helper.PurchaseStarted);
		// With payment not accepted, the store still rebuilds its buttons and destroys the old
		// bundle button, which Unity's overloaded == reports as null. No purchase is counted and
		// nothing is granted.
		Assert.True(bundle == null);
		Assert.Equal(3, Buttons(store).Length);
		Assert.Equal(0, Unibiller.GetPurchaseCount("starter_bundle_03"));
		Assert.Equal(gold, SaveManager.Instance.SharedSave.Gold);
		Assert.False(GameManager.Instance.itemInventory.ContainsKey(potion));

		// With payment accepted, the same steps grant 20000 gold, 50 diamonds, five potions and
		// the banner goodie, and the bundle leaves the list.
		Unibiller.PaymentAccepted = true;
		UICamera.Notify(Buttons(store)[0].gameObject, "OnClick", null);
		UICamera.Notify(UnityEngine.Object.FindObjectOfType<PopupItemBundle>()._okButton.gameObject, "OnClick", null);
		Engine.Step(3);
		// Gold is read from the shared save file to prove the grant was written to disk.
		Assert.Equal(gold + 20000, FileFunctions.ReadFromFile<General>(SaveManager.SharedFileName).Gold);
		Assert.Equal(50, SaveManager.Instance.SharedSave.HardCurrency);
		Assert.Equal(5, GameManager.Instance.itemInventory[potion]);
		Assert.Contains("furniture_banner", SaveManager.Instance.SharedSave.Goodies.UnlockedGoodies);
		Assert.Equal(new[] { "15K gold", "40K gold" }, Buttons(store).Select(b => b.productName.text));
	}

	[Fact]
	public void APaidGoldPackAddsItsGoldAndVipTokensOnceAndSaves()
	{
		// CurrencyPack001_viptokens makes each purchase of that pack give two VIP tokens.
		StartWithConfig(BundleConfig + ",\"CurrencyPack001_viptokens\":2");
		var store = OpenStore();
		int gold = SaveManager.Instance.SharedSave.Gold;
		Unibiller.PaymentAccepted = true;

		// Button 1 is the first gold pack, after the bundle; here no confirmation popup is clicked
		// before the purchase completes.
		UICamera.Notify(Buttons(store)[1].gameObject, "OnClick", null);
		Engine.Step(3);
		Assert.Equal(1, Unibiller.GetPurchaseCount("CurrencyPack001"));
		// A purchase count of 1 and exactly 15000 more gold show the pack was granted once.
		Assert.Equal(gold + 15000, FileFunctions.ReadFromFile<General>(SaveManager.SharedFileName).Gold);
		Assert.Equal(2, VIPLocalCache.Count);
	}

	[Fact]
	public void APaidExpansionIsKeptInTheSharedSaveAndRestoreUnlocksIt()
	{
		StartWithConfig("");
		Unibiller.PaymentAccepted = true;
		Unibiller.initiatePurchase("expansion001", string.Empty);
		Engine.Step();
		// An expansion bought outside the store UI is recorded under purchases.expansion001 in the
		// shared save's UnibillStorage on disk.
		Assert.Equal("1", FileFunctions.ReadFromFile<General>(SaveManager.SharedFileName).UnibillStorage["purchases.expansion001"]);

		var store = OpenStore();
		Engine.Step();
		store.SetDLC();
		Assert.Equal(new[] { "[icon_gold]25000", "[icon_gold]25000", "[icon_gold]25000" }, Buttons(store).Select(b => b.productPrice.text));
		// Restore unlocks magazine content only for the owned expansion, marks it provisioned in
		// the campaign and closes the store.
		UICamera.Notify(store.restoreButton, "OnClick", null);
		Assert.Contains("magazine_expansion001", SaveManager.Instance.SharedSave.MagazineContentUnlocked);
		Assert.DoesNotContain("magazine_expansion002", SaveManager.Instance.SharedSave.MagazineContentUnlocked);
		Assert.Contains("expansion001", SaveManager.Instance.CampaignSave.MagazineContentProvisioned);
		Assert.False(store.gameObject.activeSelf);

		Engine.Step(2);
		Assert.Contains("Your purchases have been restored.", UnityEngine.Object.FindObjectsOfType<PopupAlert>().Select(a => a._textLabel.text));
		OpenStore();
		// When the store is reopened, the owned expansion's button reads Purchased instead of a
		// gold price.
		Assert.Equal("Purchased", store.buttonNest.Find("expansion001").GetComponent<GetGoldButton>().productPrice.text);
	}

	[Fact]
	public void TheBundleOfferTimerCountsDownFromTheStartAndHides()
	{
		// starter_bundle_03_lock at 3 starts the countdown at three seconds, and
		// bundleButtonResetTime sets a 30-minute cooldown.
		StartWithConfig("\"showTimer\":true,\"StarterBundleName\":\"starter_bundle_03\",\"starter_bundle_03_lock\":3,\"bundleButtonResetTime\":30");
		var countdown = GameObject.Find("BundleTimer").transform.Find("Countdown").GetComponent<UILabel>();
		Assert.True(countdown.gameObject.activeSelf);
		Assert.Equal("00:00:03", countdown.text);

		// After 1.5 seconds two whole seconds are shown; after 4 seconds in all the label clears
		// and hides.
		Engine.Advance(1.5f);
		Assert.Equal("00:00:02", countdown.text);
		Engine.Advance(2.5f);
		Assert.Equal(string.Empty, countdown.text);
		Assert.False(countdown.gameObject.activeSelf);

		// The offer's cooldown lasts as many minutes as the config says.
		UpdateTimer.ResetTimer().MoveNext();
		// One MoveNext sets resetTime; the 29 to 30 range allows for the time that passes after it
		// is set.
		Assert.InRange((UpdateTimer.resetTime - DateTime.Now).TotalMinutes, 29, 30);
		// UpdateTimer.show is static, so the test leaves it true for later tests.
		UpdateTimer.show = true;
	}
}
