/*
 * Builds the store panel's buttons for an expansions (DLC) tab and a gold tab, and reacts to store
 * results. UpdateScreen is the hub: it clears buttonNest, marks the tab from purchacetype, then
 * calls AddButton per product, which places buttons by advancing the shared buttonX and buttonY
 * cursors, so those are reset before each rebuild. Clicks go through ButtonClicked, with a
 * confirmation popup for bundles, to Unibiller.initiatePurchase. The Unibiller events subscribed
 * in Start grant rewards, save, and call PurchaseOperationEnded, which redraws.
 */
using GameSparks.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Unibill;
using UnityEngine;


public class GetGoldScreen : MonoBehaviour
{
	public GameObject goldButtonPrefab;
	public GameObject dlcButtonPrefab;
	public GameObject itemBundleButtonPrefab;
	public GameObject restoreButton;
	public Transform buttonNest;
	public UIWidget background;
	public UIWidget buttonsWidget;
	public UIWidget vipItemsContainer;
	public VIPItems vipItems;
	public UILabel vipMoreInfoLabel;

	/// <summary>
	/// Layout cursor for the next button's local position; AddButton moves it and UpdateScreen
	/// resets it to 0 before each rebuild.
	/// </summary>
	float buttonY = 0f;
	float buttonX = 0f;
	const float ButtonGap = 1f;

	/// <summary>
	/// Captured once in Awake so SetBackgroundSize and SetButtonsAnchor offset from the designed
	/// values; without them each redraw would add the VIP height again.
	/// </summary>
	int originalBackgroundHeight;
	int originalButtonsVerticalAnchor;

	/// <summary>
	/// Selects which tab UpdateScreen builds; its enum value doubles as the index into tabs passed
	/// to ChangeTab (DLC 0, GOLD 1, OTHER 2).
	/// </summary>
	private PurchaseType purchacetype = PurchaseType.GOLD;

	public List<UISprite> tabs;

	private void Awake()
	{
		originalBackgroundHeight = background.height;
		originalButtonsVerticalAnchor = buttonsWidget.topAnchor.absolute;
	}

	private void Start()
	{
		// Attached once for the object's lifetime; every outcome ends in PurchaseOperationEnded
		// or, for restores, the RestorePurchasesCompleted alert.
		Unibiller.onPurchaseCompleteEvent += Unibiller_onPurchaseCompleteEvent;
		// Cancel, defer and failure only hide the loading indicator, clear Helper.PurchaseStarted
		// and redraw.
		Unibiller.onPurchaseCancelled += PurchaseOperationEnded;
		Unibiller.onPurchaseDeferred += PurchaseOperationEnded;
		Unibiller.onPurchaseFailed += PurchaseOperationEnded;
		Unibiller.onTransactionsRestored += RestorePurchasesCompleted;
	}

	void OnEnable()
	{
		UpdateScreen();
	}

	void SetBackgroundSize(bool large)
	{
		// UpdateScreen passes whether an item bundle was shown; e.g. a 300-high background with a
		// 60-high VIP container becomes 360, and returns to 300 otherwise.
		background.height = large ? originalBackgroundHeight + vipItemsContainer.height : originalBackgroundHeight;
	}

	void SetButtonsAnchor(bool vipItemsVisible)
	{
		// Lowers the buttons' top edge by the container height to leave room for the VIP strip,
		// e.g. anchor 100 with a 60-high container becomes 40.
		buttonsWidget.topAnchor.absolute = vipItemsVisible
			? originalButtonsVerticalAnchor - vipItemsContainer.height
			: originalButtonsVerticalAnchor;
	}

	void SetVIPItemsActive(bool active)
	{
		vipItemsContainer.gameObject.SetActive(active);
		SetButtonsAnchor(active);

		// Token counts and the label are refreshed only when showing; a hidden strip keeps its old
		// contents.
		if (active)
		{
			var vipTokens = VIPLocalCache.Count;
			var required = VIPLocalCache.Required;
			vipItems.Setup(vipTokens, required);

			vipMoreInfoLabel.text = VIPLocalCache.CanClaim
				? Language.Get("VIP_Claim", "Interface")
				: Language.Get("VIP_MoreInfo", "Interface");
		}
	}

	private void UpdateScreen()
	{
		// Reset the layout cursors; AddButton treats buttonY == 0 as the first gold-tab button and
		// moves it to the starting row and column.
		buttonY = 0;
		buttonX = 0;

		// First, remove all buttons
		buttonNest.DestroyAllChildren();

		ChangeTab((int)purchacetype);

		// DLC tab: each of three expansions found in the magazine screen's list gets a button,
		// marked purchased or priced; an expansion not in the list gets none.
		if (purchacetype == PurchaseType.DLC)
		{
			// hide vip items
			SetVIPItemsActive(false);

			restoreButton.SetActive(true);

			// Matched by the first entry of the magazine's content list; Find returns null when
			// nothing matches, so the button is skipped.
			var thirdExpansionMagazine = ScreenHelper.Instance.GetScreen<MagazineScreen>("Panel-Magazine").GetMagazines().Find(x => x.content[0] == "expansion001");

			if (thirdExpansionMagazine != null)
			{
				if (GameManager.Instance.IsMagazineContentUnlocked(thirdExpansionMagazine.id))
				{
					AddButton("expansion001", Language.Get("GetGold_Purchased", "Interface"), true);
				}
				else
				{
					string price;
					// A server config value overrides the price; the magazine's own Price is the
					// fallback.
					if (!GameSparksManager.TryGetConfigValue("expansion001_price", out price))
					{
						price = thirdExpansionMagazine.Price.ToString();
					}
					AddButton("expansion001", price);
				}
			}

			var secondExpansionMagazine = ScreenHelper.Instance.GetScreen<MagazineScreen>("Panel-Magazine").GetMagazines().Find(x => x.content[0] == "expansion002");

			if (secondExpansionMagazine != null)
			{
				if (GameManager.Instance.IsMagazineContentUnlocked(secondExpansionMagazine.id))
				{
					AddButton("expansion002", Language.Get("GetGold_Purchased", "Interface"), true);
				}
				else
				{
					string price;
					if (!GameSparksManager.TryGetConfigValue("expansion002_price", out price))
					{
						price = secondExpansionMagazine.Price.ToString();
					}
					AddButton("expansion002", price);
				}
			}

			var firstExpansionMagazine = ScreenHelper.Instance.GetScreen<MagazineScreen>("Panel-Magazine").GetMagazines().Find(x => x.content[0] == "expansion003");

			if (firstExpansionMagazine != null)
			{
				if (GameManager.Instance.IsMagazineContentUnlocked(firstExpansionMagazine.id))
				{
					AddButton("expansion003", Language.Get("GetGold_Purchased", "Interface"), true);
				}
				else
				{
					string price;
					if (!GameSparksManager.TryGetConfigValue("expansion003_price", out price))
					{
						price = firstExpansionMagazine.Price.ToString();
					}
					AddButton("expansion003", price);
				}
			}
		}
		else if (purchacetype == PurchaseType.GOLD)
		{

			restoreButton.SetActive(false);

			// Gold tab: at most one item bundle goes first, then gold packs ordered by local
			// price, all filtered by the server "<id>_available" value.
			PurchasableItem[] purchasablesUnordered = Unibiller.AllConsumablePurchasableItems;

			//order list by price
			var purchasables = (from x in purchasablesUnordered orderby x.priceInLocalCurrency select x);

			List<PurchasableItem> itemBundles = new List<PurchasableItem>();


			// For gold and item bundle, need to check "ShowStarterBundles"
			bool showStarter = false;
			// Bundles are considered only when the config key exists, is true and a campaign save
			// is loaded.
			if (GameSparksManager.TryGetConfigValue("ShowStarterBundles", out showStarter))
			{
				if (SaveManager.Instance != null && SaveManager.Instance.CampaignSave != null && showStarter == true)
				{
					var bundles = Unibiller.AllConsumablePurchasableItems.ToList();
					bundles = bundles.FindAll(x => InAppDetails.IsItemBundle(x.Id) == true);

					if (bundles != null)
					{
						string bundleName = string.Empty;
						bool isStarterAvailable = false;
						if (GameSparksManager.TryGetConfigValue("StarterBundleName", out bundleName))
						{
							GameSparksManager.TryGetConfigValue(bundleName + "_available", out isStarterAvailable);
						}

						string advancedName = string.Empty;
						bool isAdvancedAvailable = false;
						if (GameSparksManager.TryGetConfigValue("AdvancedBundleName", out advancedName))
						{
							GameSparksManager.TryGetConfigValue(advancedName + "_available", out isAdvancedAvailable);
						}

						// The starter bundle wins when both are flagged available; if neither is,
						// bundleId2Check stays empty and the loop below removes every bundle.
						string bundleId2Check = string.Empty;
						if (isStarterAvailable == true)
						{
							bundleId2Check = bundleName;
						}
						else if (isAdvancedAvailable == true)
						{
							bundleId2Check = advancedName;
						}

						// The index advances only when an item is kept, since RemoveAt shifts the
						// next item into the current slot. Bundles recorded in the campaign save's
						// ItemBundles are dropped, so a once-per-save bundle disappears after
						// purchase.
						for (int bundleIndex = 0; bundleIndex < bundles.Count; )
						{
							if (SaveManager.Instance.CampaignSave.ItemBundles.Contains(bundles[bundleIndex].Id))
							{
								bundles.RemoveAt(bundleIndex);
							}
							else if (bundles[bundleIndex].Id == bundleId2Check)
							{
								bundleIndex++;
							}
							else
							{
								bundles.RemoveAt(bundleIndex);
							}
						}


						// Just show 1 ItemBundle each time.
						if (bundles.Count > 0)
						{
							itemBundles.Add(bundles[0]);
						}
					}
				}
			}

			var goldbuttons = purchasables.ToList().FindAll(x => InAppDetails.IsGoldPurchase(x.Id));

			itemBundles.AddRange(goldbuttons);

			// First pass counts the slots that will be shown, an item bundle taking two and a gold
			// pack one; AddButton needs this total to center a lone last gold button.
			int slotCount = 0;
			for (int i = 0; i < itemBundles.Count(); i++)
			{
				bool available = itemBundles.ElementAt(i).AvailableToPurchase;
				// In the editor the store's availability is ignored so buttons can be laid out
				// without a store.
				available |= Application.isEditor;

				//disabled item checking
				string disabled = string.Empty;
				bool isDisabled = false;
				// A product is shown only when its "<id>_available" config value is exactly "1"; a
				// missing key or any other value hides it.
				if (GameSparksManager.TryGetConfigValue(itemBundles.ElementAt(i).Id + "_available", out disabled))
				{
					switch (disabled)
					{
						case "1":
							isDisabled = true;
							break;
						default:
							isDisabled = false;
							break;
					}
				}


				if (available && isDisabled)
				{
					slotCount++;
					if (InAppDetails.IsItemBundle(itemBundles.ElementAt(i).Id))
					{
						slotCount++;
					}
				}
			}


			// Second pass adds the buttons with the same filter; count is the slot index, advanced
			// by two for a bundle so the gold packs after it start at an even index, the left
			// column.
			bool haveIBundle = false;

			int count = 0;
			foreach (var unity_purchase in itemBundles)
			{
				bool available = unity_purchase.AvailableToPurchase;
				available |= Application.isEditor;

				//disabled item checking
				string disabled = string.Empty;
				bool isDisabled = false;
				if (GameSparksManager.TryGetConfigValue(unity_purchase.Id + "_available", out disabled))
				{
					switch (disabled)
					{
						case "1":
							isDisabled = true;
							break;
						default:
							isDisabled = false;
							break;
					}
				}

				if (available && isDisabled)
				{
					if (InAppDetails.IsGoldPurchase(unity_purchase.Id) || InAppDetails.IsItemBundle(unity_purchase.Id))
					{
						// count is the slot index of this button and slotCount the total slots, used
						// to pair gold buttons into two columns.
						AddButton(unity_purchase.Id, unity_purchase.localizedPriceString, false, count, slotCount, unity_purchase.priceInLocalCurrency);

						if (InAppDetails.IsItemBundle(unity_purchase.Id))
						{
							haveIBundle = true;
							count++;
						}
						count++;
					}
				}

				// Stops once six slots are filled, e.g. a bundle plus four gold packs.
				if (count >= 6)
				{
					break;
				}

			}



			// Grows the background only when a bundle row was added.
			SetBackgroundSize(haveIBundle);
		}


		// An empty panel or an uninitialised store shows a network error for the gold and other
		// tabs and returns before the VIP strip is set; the OTHER tab adds no buttons itself. The
		// DLC tab keeps its buttons either way.
		if (buttonNest.childCount == 0 || !Unibiller.Initialised)
		{
			if (purchacetype != PurchaseType.DLC)
			{
				// hide vip items
				SetVIPItemsActive(false);

				var title = Language.Get("Error_Popup_Title");
				var message = Language.Get("GetGold_NetworkError");
				PopupAlert.Show(new Popup.AlertOptions().Title(title).Message(message));
				return;
			}
		}

		// The VIP strip is shown on the gold tab alone.
		SetVIPItemsActive(purchacetype == PurchaseType.GOLD && VIPLocalCache.ShouldShowVIP);
	}

	public enum PurchaseType
	{
		DLC,
		GOLD,
		OTHER
	}

	public void SetDLC()
	{
		purchacetype = PurchaseType.DLC;
		UpdateScreen();
	}

	public void SetGold()
	{
		purchacetype = PurchaseType.GOLD;
		UpdateScreen();
	}

	public void SetOther()
	{
		purchacetype = PurchaseType.OTHER;
		UpdateScreen();
	}

	public void Refresh()
	{
		UpdateScreen();
	}

	void OnDisable()
	{
	}

	/// <summary>
	/// Selected sprite for the tab at index, unselected for all others; an index beyond tabs.Count
	/// leaves every tab unselected.
	/// </summary>
	void ChangeTab(int index)
	{
		for (int i = 0; i < tabs.Count; i++)
		{
			if (index == i)
			{
				tabs[i].spriteName = "characterwindow_titlecenter_selected";
			}
			else
			{
				tabs[i].spriteName = "characterwindow_titlecenter_unselected";
			}
		}
	}

	/// <summary>
	/// Diamonds are checked before bundles and gold, so the first matching category wins; an id in
	/// none of them is treated as an expansion to unlock.
	/// </summary>
	void Unibiller_onPurchaseCompleteEvent(PurchaseEvent obj)
	{
		// Each completed purchase grants what its product sells, then the saves are written.
		string id = obj.PurchasedItem.Id;
		int vipTokens;
		if (InAppDetails.IsDiamondPurchase(id))
		{
			GameSparksManager.GainDiamonds(InAppDetails.HowMuchGoldFor(id), id, true, null);
		}
		else if (InAppDetails.IsItemBundle(id))
		{
			// A non-consumable bundle gives its contents on its first purchase only.
			ItemBundle bundle = GameLibrary.Instance.StarterBundles.Find(x => x.itemBundleID == id);
			// Consumable bundles pay out on every completion; others only when the store's
			// purchase count is exactly 1, so later completions of the same id grant nothing more.
			if (InAppDetails.IsConsumableBundle(id) || Unibiller.GetPurchaseCount(id) == 1)
			{
				// The IAP bonus is added on top of both gold and diamonds, computed from each base
				// amount.
				GameManager.Instance.GainGold(bundle.goldAmount + GameSparksManager.IapBonusValue(id, bundle.goldAmount));
				if (bundle.diamondAmount > 0)
					GameSparksManager.GainDiamonds(bundle.diamondAmount + GameSparksManager.IapBonusValue(id, bundle.diamondAmount), id, true, null);
				foreach (var bundledItem in bundle.items)
				{
					Item item = GameLibrary.Instance.items.Find(x => x.itemId == bundledItem.itemId);
					if (item != null)
						GameManager.Instance.AddItemToInventory(item, bundledItem.howMany, false);
				}
				// Furniture joins the shared save's unlocked goodies without duplicates.
				foreach (var furniture in bundle.furnitures)
					if (!SaveManager.Instance.SharedSave.Goodies.UnlockedGoodies.Contains(furniture))
						SaveManager.Instance.SharedSave.Goodies.UnlockedGoodies.Add(furniture);
			}
			// Recording the id in the campaign save removes the bundle from the gold tab on the
			// next UpdateScreen.
			if (InAppDetails.BundleCanBeBoughtOncePerSave(id))
				SaveManager.Instance.CampaignSave.ItemBundles.Add(id);
		}
		else if (InAppDetails.IsGoldPurchase(id))
		{
			GameManager.Instance.GainGold(InAppDetails.HowMuchGoldFor(id));
		}
		else
		{
			GameManager.Instance.UnlockExpansion(id);
		}
		// VIP tokens are granted for any purchase kind that defines them.
		if (InAppDetails.TryVIPTokensForPurchase(id, out vipTokens))
			GameSparksManager.GainVIPTokens(vipTokens);
		// Both saves are written before the redraw so the rewards and the bundle record persist.
		SaveManager.Instance.SaveSharedToDisk();
		SaveManager.Instance.SaveCharacters();
		PurchaseOperationEnded(null);
	}

	/// <summary>
	/// Common end for every purchase outcome; hides the loading indicator that ItemBundleCallback
	/// shows and redraws so owned bundles and expansions update.
	/// </summary>
	private void PurchaseOperationEnded(PurchasableItem obj)
	{
		ScreenHelper.Instance.GetScreen("Panel-LoadingIndicator").SetActive(false);
		Helper.PurchaseStarted = false;
		UpdateScreen();
	}

	/// <summary>
	/// Builds one button under buttonNest and advances the layout cursor. On the gold tab, index is
	/// the button's slot and count the total slots from UpdateScreen; priceNumber is the numeric
	/// price used for the sale calculation.
	/// </summary>
	private void AddButton(string id, string price, bool bought = false, int index = 0, int count = 0, decimal priceNumber = 0)
	{
		int height = 0;

		if (purchacetype == PurchaseType.DLC)
		{
			// A button already named after this id is not added twice.
			if (buttonNest.Find(id) != null)
			{
				return;
			}

			GetGoldButton button = dlcButtonPrefab.Instantiate<GetGoldButton>(buttonNest, Vector3.zero);

			if (id == "expansion001")
			{
				button.name = id;
				button.productName.text = "Fist of +1 Fury";
				button.icon.spriteName = "expansion_shopimage_1";
				button.icon.MakePixelPerfect();
				height += 20;
			}
			else if (id == "expansion002")
			{
				button.name = id;
				button.productName.text = "Here Be Dragons";
				button.icon.spriteName = "expansion_shopimage_2";
				button.icon.MakePixelPerfect();
				height += 20;
			}
			else if (id == "expansion003")
			{
				button.name = id;
				button.productName.text = "Back to the Source";
				button.icon.spriteName = "expansion_shopimage_3";
				button.icon.MakePixelPerfect();
				height += 20;
			}
			else
			{
				// Ids outside the three expansions are discarded without moving the cursor.
				Destroy(button);
				return;
			}

			// Purchased items show the given text as-is; unbought ones get the gold icon markup
			// before the price.
			if (bought)
			{
				button.productPrice.text = price;
			}
			else
			{
				button.productPrice.text = "[icon_gold]" + price;
			}

			button.transform.SetLocalY(buttonY);
			// Expansion buttons stack in one column, each taking its background height plus the
			// gap plus 20 extra.
			buttonY -= button.background.height + ButtonGap + height;
			UIEventListener.Get(button.gameObject).onClick = delegate { MoreInfo(id); };
			if (button.moreinfo != null)
				UIEventListener.Get(button.moreinfo.gameObject).onClick = delegate { MoreInfo(id); };
		}
		else
		{
			// buttonY is 0 only before the first gold-tab button, so this sets the starting row
			// and the left column.
			if (buttonY == 0)
			{
				buttonY = -13f;
				buttonX = -50f;
			}
			if (InAppDetails.IsItemBundle(id))
			{
				GetItemBundleButton button = itemBundleButtonPrefab.Instantiate<GetItemBundleButton>(buttonNest, Vector3.zero);
				button.icon.spriteName = InAppDetails.SpriteFor(id);

				Vector2 bundleSize = InAppDetails.BundleSpriteSize(id);
				button.icon.width = (int)bundleSize.x;
				button.icon.height = (int)bundleSize.y;

				string currency = string.Empty;
				bool currencyInFront = false;
				if (priceNumber > 0)
				{
					// Extracts the currency symbol: \p{Sc} matches currency symbols, removing them
					// leaves the bare number, and removing that number from price leaves the
					// symbol. Example: "$4.99" gives "4.99", so currency is "$" at index 0 and
					// goes in front; "4,99 €" leaves "€" trailing.
					string pattern = @"(\p{Sc})";
					Regex rgx = new Regex(pattern);
					currency = price.Replace(rgx.Replace(price, string.Empty), string.Empty);
					if (currency == price)
					{
						currency = string.Empty;
					}

					// An empty currency also has index 0, so it counts as in front and only the
					// number is shown.
					if (price.IndexOf(currency) == 0)
					{
						currencyInFront = true;
					}
				}

				int salePercent = InAppDetails.GetSalePrecent(id);

				//DEAL WITH STARTER BUNDLE
				if (id == "starter_bundle_03" || id == "starter_bundle_04")
				{
					// Without a positive price or a sale percent, the strikethrough price and the
					// sale badge are hidden.
					if (priceNumber <= 0 || salePercent == 0)
					{
						button.slashedPrice.text = string.Empty;
						button.slashedPrice.gameObject.SetActive(false);
						button.salePrecent.parent.gameObject.SetActive(false);
					}
					else
					{
						if (currencyInFront)
						{
							// The pre-sale price is rebuilt from the sale price: 4.99 at 50% gives
							// 4.99 / 0.5 = 9.98, rounded up to 10, minus 0.01, so 9.99.
							button.slashedPrice.text = currency +
								(Mathf.Ceil((float)priceNumber / ((100 - salePercent) / 100.0f)) - 0.01f).ToString();
						}
						else
						{
							button.slashedPrice.text =
								(Mathf.Ceil((float)priceNumber / ((100 - salePercent) / 100.0f)) - 0.01f).ToString() + currency;
						}
						button.salePrecent.text = Language.GetWithParams("BundleDiscount", "Interface", salePercent);
					}

					button.productName.text =
						Language.Get(InAppDetails.GetItemBundleNameKey(id), "Interface");
				}

				//DEAL WITH ADVANCED BUNDLE
				if (id == "advanced_bundle_03" || id == "advanced_bundle_04")
				{
					// Same strikethrough and badge rules as the starter bundles above.
					if (priceNumber <= 0 || salePercent == 0)
					{
						button.slashedPrice.text = string.Empty;
						button.slashedPrice.gameObject.SetActive(false);
						button.salePrecent.parent.gameObject.SetActive(false);
					}
					else
					{
						if (currencyInFront)
						{
							button.slashedPrice.text = currency +
							(Mathf.Ceil((float)priceNumber / ((100 - salePercent) / 100.0f)) - 0.01f).ToString();
						}
						else
						{
							button.slashedPrice.text =
								(Mathf.Ceil((float)priceNumber / ((100 - salePercent) / 100.0f)) - 0.01f).ToString() + currency;
						}
						button.salePrecent.text = Language.GetWithParams("BundleDiscount", "Interface", salePercent);
					}

					button.productName.text =
						Language.Get(InAppDetails.GetItemBundleNameKey(id), "Interface");
				}

				button.productPrice.text = price;

				// Bundles span the full width: placed at x 0, then the cursor returns to the left
				// column at -50 and moves down one row.
				buttonX = 0;
				button.transform.SetLocalY(buttonY);
				button.transform.SetLocalX(buttonX);
				buttonX = -50f;
				buttonY -= button.background.height + ButtonGap;

				// VIP tokens
				if (VIPLocalCache.ShouldShowVIP && InAppDetails.TryVIPTokensForPurchase(id, out var quantity))
				{
					// The token badge appears only when VIP is shown and the product grants
					// tokens, showing the amount as "+N".
					button.vipTokens.gameObject.SetActive(true);
					button.vipTokensLabel.text = string.Format("+{0}", quantity);
				}
				else
				{
					button.vipTokens.gameObject.SetActive(false);
				}

				UIEventListener.Get(button.gameObject).onClick = delegate { ButtonClicked(id); };
				if (button.moreinfo != null)
					UIEventListener.Get(button.moreinfo.gameObject).onClick = delegate { MoreInfo(id); };
			}
			else
			{
				GetGoldButton button = goldButtonPrefab.Instantiate<GetGoldButton>(buttonNest, Vector3.zero);
				// Get Sprte for gold buttons.
				// Check gold sprite first.
				string spriteKey;
				// A sprite keyed to the gold id is preferred; otherwise the sprite is picked by
				// slot index.
				if (InAppDetails.TrySpriteForGold(id, out spriteKey))
				{
					button.icon.spriteName = spriteKey;
				}
				else
				{
					button.icon.spriteName = InAppDetails.SpriteFor(index);
				}

				// VIP tokens
				if (VIPLocalCache.ShouldShowVIP && InAppDetails.TryVIPTokensForPurchase(id, out var quantity))
				{
					button.vipTokens.gameObject.SetActive(true);
					button.vipTokensLabel.text = string.Format("+{0}", quantity);
				}
				else
				{
					button.vipTokens.gameObject.SetActive(false);
				}

				string gold = Helper.NumberToHuman(InAppDetails.HowMuchGoldFor(id));
				button.productName.text = Language.GetWithParams("GetGold_PackName", "Interface", gold);
				button.productPrice.text = price;

				// Centers the last gold button when the total slot count is odd. Example with five
				// slots: indexes 0 and 1 share a row, 2 and 3 the next, and index 4 is set to x 0.
				if ((count - 1 == index) && (count % 2 == 1))
				{
					buttonX = 0f;
				}

				button.transform.SetLocalY(buttonY);
				button.transform.SetLocalX(buttonX);

				// Odd indexes are the right column: after placing, move down a row and back left
				// by one width plus gap; even indexes move right by the same amount.
				if (index % 2 != 0)
				{
					buttonY -= button.background.height + ButtonGap;
					buttonX -= button.background.width + ButtonGap;
				}
				else
				{
					buttonX += button.background.width + ButtonGap;
				}
				UIEventListener.Get(button.gameObject).onClick = delegate { ButtonClicked(id); };
			}
		}
	}

	private void MoreInfo(string id)
	{
	}

	/// <summary>
	/// Bundles first open a confirmation popup listing their contents; other products either unlock
	/// an already owned non-consumable or start the store purchase directly.
	/// </summary>
	private void ButtonClicked(string unibill_id)
	{
		if (InAppDetails.IsItemBundle(unibill_id))
		{
			string bundleMessage = string.Empty;
			List<Item> items = new List<Item>();
			List<Goodie> goodies = new List<Goodie>();

			ItemBundle bundledata = GameLibrary.Instance.StarterBundles.Find(x => x.itemBundleID == unibill_id);

			// First of all, show description text.
			bundleMessage += Language.Get(InAppDetails.GetItemBundleDescriptionKey(unibill_id), "Interface");
			bundleMessage += "\n";


			// Get diamond amount.
			if (bundledata.diamondAmount > 0)
			{
				// The bonus is appended in parentheses only when IapBonus is nonzero; the base
				// line is the same in both branches.
				if (GameSparksManager.IapBonus(unibill_id) == 0)
				{
					bundleMessage += Language.GetWithParams("Mall_Price_Diamonds", "Interface", bundledata.diamondAmount);
				}
				else
				{
					bundleMessage += Language.GetWithParams("Mall_Price_Diamonds", "Interface", bundledata.diamondAmount);
					bundleMessage += string.Format(" (+{0})", GameSparksManager.IapBonusValue(bundledata.itemBundleID,
										bundledata.diamondAmount));
				}
				bundleMessage += "\n";
			}

			if (bundledata.goldAmount > 0)
			{
				if (GameSparksManager.IapBonus(unibill_id) == 0)
				{
					bundleMessage += Language.GetWithParams("Victory_GoldForParty", "Interface", bundledata.goldAmount);
				}
				else
				{
					bundleMessage += Language.GetWithParams("Victory_GoldForParty", "Interface", bundledata.goldAmount);
					bundleMessage += string.Format(" (+{0})", GameSparksManager.IapBonusValue(bundledata.itemBundleID,
										bundledata.goldAmount));
				}
				bundleMessage += "\n";
			}


			// Then, get item list
			if (bundledata.items.Count > 0)
			{
				foreach (var bundledItem in bundledata.items)
				{
					Item item = GameLibrary.Instance.items.Find(x => x.itemId == bundledItem.itemId);
					if (item != null)
					{
						items.Add(GameLibrary.Instance.items.Find(x => x.itemId == bundledItem.itemId));
					}
				}
			}

			// Last, get furniture list
			if (bundledata.items.Count > 0)
			{
				foreach (var furnitureid in bundledata.furnitures)
				{
					if (GoodieManager.Instance.GetGoodie(furnitureid) != null)
					{
						goodies.Add(GoodieManager.Instance.GetGoodie(furnitureid));
					}
				}
			}

			// Drops the newline added after the last line.
			if (bundleMessage.Length > 0)
			{
				bundleMessage = bundleMessage.Substring(0, bundleMessage.Length - 1);
			}

			// The popup's answer goes to ItemBundleCallback, which acts only on a confirm.
			PopupItemBundle.Show(new Popup.BundleOptions().Title(Language.Get(InAppDetails.GetItemBundleNameKey(unibill_id), "Interface")).Message(bundleMessage)
				.FurnitureList(goodies).ItemList(items).BundleItemList(bundledata.items).OkButtonText(Language.Get("Popup_Bundle_Buy", "Interface"))
				.CancelButtonText(Language.Get("GetGoldDialog_NoButton", "Interface"))
				.SetDelegate(delegate (bool value)
				{
					if (value == true) { ItemBundleCallback(true, unibill_id); }
					else
					{
						ItemBundleCallback(false, unibill_id);
					}
				}));
			return;
		}

		// An already bought non-consumable is unlocked again and the panel closed instead of
		// starting a second purchase.
		if (Unibiller.GetPurchasableItemById(unibill_id).PurchaseType == global::PurchaseType.NonConsumable &&
			Unibiller.GetPurchaseCount(unibill_id) > 0)
		{
			GameManager.Instance.UnlockExpansion(Unibiller.GetPurchasableItemById(unibill_id).Id);
			Close();
		}
		else
		{
			Unibiller.initiatePurchase(unibill_id, string.Empty);
		}
	}

	private void ItemBundleCallback(bool value, string unibill_id)
	{
		// The loading indicator stays up until PurchaseOperationEnded hides it on any outcome.
		if (value == true)
		{
			ScreenHelper.Instance.GetScreen("Panel-LoadingIndicator").SetActive(true);
			Unibiller.initiatePurchase(unibill_id, string.Empty);
			Helper.PurchaseStarted = true;
		}
	}


	internal void StatusBarButtonClicked()
	{
		Close();
	}

	public void Close()
	{
		ScreenHelper.Instance.Trigger(PanelStates.Back);
	}

	/// <summary>
	/// Handler for Unibiller.onTransactionsRestored; shows a success or error alert.
	/// </summary>
	public void RestorePurchasesCompleted(bool success)
	{
		var title = success
			? Language.Get("GetGold_Restored")
			: Language.Get("GetGold_Unavailable_Title");
		var message = success
			? Language.Get("System_Restore_Success")
			: Language.Get("GetGold_Restore_Error");
		PopupAlert.Show(new Popup.AlertOptions().Title(title).Message(message));
	}

	/// <summary>
	/// Requests a store restore, then unlocks expansion001 and expansion002 from the purchase
	/// counts Unibiller reports and closes; the restore result is reported through
	/// RestorePurchasesCompleted.
	/// </summary>
	public void RestorePurchases()
	{
		Unibiller.restoreTransactions();
		if (Unibiller.GetPurchaseCount("expansion001") > 0)
		{
			GameManager.Instance.UnlockExpansion("expansion001");
		}
		if (Unibiller.GetPurchaseCount("expansion002") > 0)
		{
			GameManager.Instance.UnlockExpansion("expansion002");
		}
		Close();
	}

	/// <summary>
	/// Opens the VIP panel by triggering its panel state.
	/// </summary>
	public void MoreInfoPressed()
	{
		ScreenHelper.Instance.Trigger(PanelStates.VIP);
	}
}
