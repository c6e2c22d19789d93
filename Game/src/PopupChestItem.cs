/*
 * Shows a popup listing what a chest bundle grants: furniture, then items with their counts, then
 * timed buffs, stacked as rows below the message text. Show loads the prefab from Resources,
 * parents it under the screen helper and calls Initialize, which fills the labels and buttons,
 * builds the rows, sizes the background and applies the controller layout. OnControllerChange
 * switches between the controller and button backgrounds. ItemSlotClicked highlights one slot and
 * shows the item at the same index in the list that Initialize stored.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupChestItem : Popup
{
	public UILabel _titleLabel;
	public UILabel _subtitleLabel;
	public UILabel _textLabel;

	public GameObject _buttonOk;
	public UILabel _buttonOkText;
	public UILabel _buttonOkTextController;

	public GameObject _buttonCancel;
	public UILabel _buttonCancelText;
	public UILabel _buttonCancelTextController;

	public GameObject controllerBG;
	public GameObject buttonsBG;

	public GameObject itemStatRoot;
	public GameObject itemStatPrefab;

	public bool _reziseWindows = false;
	
	List<SlotRefHelper> itemSlots = new List<SlotRefHelper>(0);
	public SlotRefHelper slotRefPrefab;
	List<Item> items = new List<Item>();
	public ItemStatsDisplay itemStatDisplay;
	
	public static PopupChestItem Show(Options options)
	{
		// Callers must pass a BundleOptions, because the as-cast yields null for any other Options
		// type.
		Popup.BundleOptions bundleOptions = options as Popup.BundleOptions;

		GameObject go = (GameObject)GameObject.Instantiate(Resources.Load("Panel-GachaChest_Popup"), Vector3.zero, Quaternion.identity);
		go.transform.SetParentKeepingLocalScale(ScreenHelper.Instance.transform);
		PopupChestItem popup = go.GetComponent<PopupChestItem>();
		popup.Initialize(bundleOptions);
		return popup;
	}

	public override void OnControllerChange()
	{
		controllerBG.SetActive(MasterManager.Instance.controllerPanels);
		buttonsBG.SetActive(!MasterManager.Instance.controllerPanels);
	}

	protected void Initialize(BundleOptions options)
	{
		if (options.overrideBgPos)
			_buttonBg.transform.localPosition = options.bgPosition;
		
		base.Initialize(options);

		_titleLabel.text = options.title;
		_textLabel.text = options.message;
		_subtitleLabel.text = options.subtitle;		
		
		// A null or empty button text falls back to the localized yes/no strings.
		string okText = string.IsNullOrEmpty(options.okButtonText) ? Language.Get("Question_Yes") : options.okButtonText;
		string cancelText = string.IsNullOrEmpty(options.cancelButtonText) ? Language.Get("Question_No") : options.cancelButtonText;
		
		_buttonOkText.text = okText;
		_buttonCancelText.text = cancelText;
		_buttonOkTextController.text = "[icon_gamepad_a] " + okText;
		_buttonCancelTextController.text = "[icon_gamepad_b] " + cancelText;
		
		NGUITools.SetActive(_buttonOkTextController.gameObject, options.okButton);
		NGUITools.SetActive(_buttonCancelTextController.gameObject, options.cancelButton);
		NGUITools.SetActive(_buttonOk.gameObject, options.okButton);
		NGUITools.SetActive(_buttonCancel.gameObject, options.cancelButton);
		
		int numItemsDisplayed = 0;
		items = options.itemList;
		
		// The rows start 15 units below the bottom edge of the message label, so the rows move
		// with the message's height.
		itemStatRoot.transform.localPosition = _textLabel.transform.localPosition + new Vector3(0, -_textLabel.height-15, 0);
		
		foreach ( Goodie furniture in options.furnitureList )
		{
			ItemStatsDisplay itemStats = GameObject.Instantiate(itemStatPrefab, Vector3.zero, Quaternion.identity, itemStatRoot.transform).GetComponent<ItemStatsDisplay>();
			// All three loops share numItemsDisplayed, so rows stack 50 units apart from -34 down.
			// For example, the third row overall (index 2) sits at -134.
			itemStats.transform.localPosition = new Vector3(0,-34+(numItemsDisplayed*-50),0);
			itemStats.ShowFurniture(furniture);			
			numItemsDisplayed++;
		}
		
		foreach ( Item item in options.itemList )
		{
			// The count comes from the first bundleditems entry whose itemId matches the item's
			// itemId.
			int howManyGotItems = options.bundleditems.Find(x=>x.itemId == item.itemId).howMany;
			
			ItemStatsDisplay itemStats = GameObject.Instantiate(itemStatPrefab, Vector3.zero, Quaternion.identity, itemStatRoot.transform).GetComponent<ItemStatsDisplay>();
			itemStats.transform.localPosition = new Vector3(0,-34+(numItemsDisplayed*-50),0);
			itemStats.ShowItem(item);
			itemStats.itemName.text = itemStats.itemName.text + " x " + howManyGotItems;
			numItemsDisplayed++;
		}
		
		foreach ( TimedGlobalBuff buff in options.buffs )
		{
			ItemStatsDisplay itemStats = GameObject.Instantiate(itemStatPrefab, Vector3.zero, Quaternion.identity, itemStatRoot.transform).GetComponent<ItemStatsDisplay>();
			itemStats.transform.localPosition = new Vector3(0,-34+(numItemsDisplayed*-50),0);
			itemStats.ShowBuff(buff, true);
			numItemsDisplayed++;
		}
		
		// Each row adds 50 units, and 55 more are added below them. For example, a 40-unit label
		// with 3 rows gives 245, while 5 rows would give 345, which is capped at 313.
		int newHeight = _textLabel.height + (numItemsDisplayed * 50) + 55;
		
		_buttonBg.GetComponent<UISprite>().height = Mathf.Min(newHeight,313);
		
		// Applied after the rows are built, so the initial background choice matches the current
		// input mode.
		OnControllerChange();
		
		// When only one button is shown, it is centred at x = 0.
		if (!options.cancelButton)
		{
			_buttonOk.transform.SetLocalX(0);
		}
		if (!options.okButton)
		{
			_buttonCancel.transform.SetLocalX(0);
		}
	}

	/// <summary>
	/// The argument i indexes both itemSlots and items. Only slot i keeps its background enabled,
	/// and a null item leaves the stats display unchanged.
	/// </summary>
	public void ItemSlotClicked(int i)
	{
		for(int x = 0; x < itemSlots.Count; x++)
		{
			itemSlots[x].background.enabled = x == i;
		}
		
		Item item = items[i];
		
		if (item != null)
		{
			itemStatDisplay.ShowItem(item);
		}
	}
}
