/*
 * Shows a scrolling list of the usable items in the party inventory and runs using one of them for
 * the player at playerIndex. OnEnable rebuilds the list, greys out rows that can't be used right
 * now, and wires clicks on the other rows to SelectItem. SelectItemCoroutine records selectedItem
 * and raises confirmedUseItem, either at once or after a yes/no popup. UseItem polls that flag,
 * resolves a target (possibly through the target-choice panel, whose messages reach _ChoosePlayer
 * and _ChooseMonster), applies the item and closes through Cancel. Cancel stops every coroutine
 * here, so a pending question or target choice ends without using anything.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerUseItemScreen : MonoBehaviour, IFullInputListener {
	[HideInInspector]
	public int playerIndex;

	[SerializeField]
	private GameObject _listItemPrefab;

	[SerializeField]
	private GameObject _nest;

	[SerializeField]
	private GameObject _bg;

	[SerializeField]
	private UIScrollView _scrollView;

	[SerializeField]
	private UISlider _slider;

	public UIWidget SliderThumb{
		get{  return _slider.thumb.GetComponent<UIWidget>(); }
	}

	/// <summary>
	/// Built on the first OnEnable as a copy of another screen's button and reused afterwards;
	/// ActivateChilds needs it to exist.
	/// </summary>
	private GameObject _closeButton;

	/// <summary>
	/// Written by UseItem and by the _Choose handlers; null while a choice is pending or after one
	/// was refused.
	/// </summary>
	private Character target;
	/// <summary>
	/// Handshake flag: SelectItemCoroutine sets it and UseItem waits for it.
	/// </summary>
	private bool confirmedUseItem = false;
	private Item selectedItem;

	/// <summary>
	/// Insets the foreground's bottom and top anchors by half the thumb, so the fill spans only the
	/// thumb's travel; a 40-pixel thumb gives offsets of +20 and -20. The slider is then reset to
	/// 0.
	/// </summary>
	private void UpdateForegroundAnchors(float thumbSize) {
		float halfThumbSize = 0.5f * thumbSize;
		this._slider.foregroundWidget.bottomAnchor.Set(0.0f, halfThumbSize);
		this._slider.foregroundWidget.topAnchor.Set(1f, -halfThumbSize);
		this._slider.foregroundWidget.ResetAndUpdateAnchors();
		this._slider.value = 0f;
		this._slider.ForceUpdate();
	}
	
	void OnEnable() {
		// OnEnable runs each time the screen opens, so rows from the previous opening are removed
		// before the list is rebuilt.
		_nest.transform.DestroyAllChildren();
		
		int j = -1;
		// Offset of the next row, advanced by 38 per listed item; after the loop it is the height
		// of the whole list.
		int i = 0;
		foreach(Item item in GameManager.Instance.itemInventory.Keys) {
			if(item.ItemType != ItemType.Usable)
				continue;
			
			j++;
			
			GameObject row = Instantiate(this._listItemPrefab);
			row.transform.parent = this._nest.transform;
			row.transform.localPosition = new Vector3(0, i, 0);
			row.transform.localScale = Vector3.one;
			
			UIDragScrollView uiDrag = row.AddComponent<UIDragScrollView>();
			uiDrag.scrollView = _scrollView;
			
			UseItemListPrefab ui = row.GetComponent<UseItemListPrefab>();
			ui.SetItem(item);

			// In battle, resurrection items are greyed while nobody is dead, and so are items not
			// usable inside battle.
			if(MasterManager.Instance.IsInBattleMode) {
				if ((item.GetIntAttribute(ItemAttributeType.Resurrect) > 0 && GameManager.Instance.DeadPlayers() == 0) || !item.UsableInsideBattle) {
					ui.DisableSprite();
				} else {
					UIEventListener.Get(ui.gameObject).onClick += SelectItem;
				}
			} else {
				// Outside battle, camping items work only while the current place is a Dungeon or
				// DungeonDaily.
				if (item.Attributes.Exists( x => x.type == ItemAttributeType.DungeonCamping)
				    && !(GameManager.Instance.placeGO is Dungeon) && !(GameManager.Instance.placeGO is DungeonDaily)) {
					ui.DisableSprite();
				} else if (!MasterManager.Instance.IsInBattleMode && item.UsableOutsideBattle) {
					// A dead player may only take resurrection items, and a living player may only
					// take the others.
					if ((GameManager.Instance.players[playerIndex].isDead && item.GetIntAttribute (ItemAttributeType.Resurrect) <= 0) 
						|| (!GameManager.Instance.players [playerIndex].isDead && item.GetIntAttribute (ItemAttributeType.Resurrect) > 0)) {
						ui.DisableSprite ();
					} else {
						UIEventListener.Get (ui.gameObject).onClick += SelectItem;
					}
				} else {
					ui.DisableSprite();
				}
				
			}
			
			i += 38;
		}

		UIPanel panel = this._scrollView.GetComponent<UIPanel>();
		float viewSize = panel.GetViewSize().y;
		// Thumb height follows the visible share of the list: a view of 300 over 20 items (i =
		// 760) gives 300 × 0.395 ≈ 118, clamped to 16..300. With no usable items i is 0, the float
		// ratio is infinite and the clamp yields the full view height.
		float sizeRatio = viewSize / i;
		int thumbSize = (int)Mathf.Clamp(sizeRatio * viewSize, 16, viewSize);
		SliderThumb.height = thumbSize;
		SliderThumb.Update();
		UpdateForegroundAnchors(thumbSize);
		_scrollView.ResetPosition();
		
		// The close button is copied from the button that opened this screen (battle or sheet) and
		// placed over it. Its copied JalririaSimpleButton is swapped for one that calls Cancel
		// here, and the position is synced again on each opening.
		if(MasterManager.Instance.IsInBattleMode)
		{
			var battleScreen = ScreenHelper.Instance.GetScreen("Panel-PlayerBattle");
			PlayerBattleScreen pbsScript = battleScreen.GetComponent<PlayerBattleScreen>();
			if(this._closeButton == null) {
				this._closeButton = Instantiate(pbsScript.useItemsButton.gameObject);
				this._closeButton.transform.SetParentKeepingLocalScale(this.transform);
				this._closeButton.transform.position = pbsScript.useItemsButton.transform.position;
				Destroy(this._closeButton.GetComponent<JalririaSimpleButton>());
				this._closeButton.AddComponent<JalririaSimpleButton>().SetClickDelegate("Cancel", this);
			} 
			else {
				this._closeButton.transform.position = pbsScript.useItemsButton.transform.position;
			}
			
			// Gives the close button the initial UI focus.
			UICamera.selectedObject = this._closeButton;
		} else {
			var sheetScreen = ScreenHelper.Instance.GetScreen("Panel-PlayerSheet");
			var pSheetScript = sheetScreen.GetComponent<PlayerSheet>();
			
			if(this._closeButton == null) {
				this._closeButton = Instantiate(pSheetScript.useItemButton);
				this._closeButton.transform.SetParentKeepingLocalScale(this.transform);
				this._closeButton.transform.position = pSheetScript.useItemButton.transform.position;
				Destroy(this._closeButton.GetComponent<JalririaSimpleButton>());
				this._closeButton.AddComponent<JalririaSimpleButton>().SetClickDelegate("Cancel", this);
			} 
			else {
				this._closeButton.transform.position = pSheetScript.useItemButton.transform.position;
			}
			
			UICamera.selectedObject = this._closeButton;
		}
		
		// Shows the parts that UseItem hides during a target choice.
		this.ActivateChilds(true);
		
		// Closes any open controller selection before input is registered; OnAxisMovement sets the
		// selector up with this list's buttons when it isn't initialised.
		ControllerSelector.Instance.Close(false);
		JalririaInputManager.RegisterListener(this);
	}
	
	void OnDisable() {
		ControllerSelector.Instance.Close(false);
		JalririaInputManager.UnregisterListener(this);
	}

	public void OnControllerChange () {}

	/// <summary>
	/// Handled keys end with a tap sound; unhandled ones return before it.
	/// </summary>
	public void OnKeyPress(string evt, bool isPressed) {
		switch (evt) {
		case InputEvents.Confirm:
			ControllerSelector.Instance.Select();
			break;
		case InputEvents.Close:
		// While a target choice for a selected item is open, closing cancels only that choice;
		// otherwise the whole screen closes.
		case InputEvents.Action2:
			var PCTscreen = ScreenHelper.Instance.GetScreen("Panel-PlayerChooseTarget");
			var pct = PCTscreen.GetComponent<PlayerChooseTarget>();
			if(this.selectedItem != null && pct.gameObject.activeInHierarchy) {
				pct.Cancel();
			} else {
				Cancel();
			}
			break;
		case InputEvents.BattleConsumables:
			if(MasterManager.Instance.IsInBattleMode) {			// Toggle close screen
				Cancel();
			}
			break;
		// In battle, an action key closes this screen and is passed on to the battle screen, so
		// one press both closes and acts.
		case InputEvents.BattleAttack:
		case InputEvents.BattleSkill1:
		case InputEvents.BattleSkill2:
		case InputEvents.BattleSkill3:
		case InputEvents.BattleShield:
		case InputEvents.BattleChicken:
			if(MasterManager.Instance.IsInBattleMode) {
				var battleScreen = ScreenHelper.Instance.GetScreen<PlayerBattleScreen>("Panel-PlayerBattle");
				if(battleScreen != null) {
					Cancel();
					battleScreen.OnKeyPress(evt, isPressed);
				}
			}
			break;
		default:
			return;
		}
		MediaLibrary.Instance.PlayTapSound();
	}
	
	public void OnAxisMovement(string evt, Vector2 movement) {
		switch(evt) {
		case InputEvents.LeftStick: 
			// In battle with an item selected, the stick drives target choice on the battle screen
			// instead of the list.
			if(MasterManager.Instance.IsInBattleMode && this.selectedItem != null) {
				var battleScreen = ScreenHelper.Instance.GetScreen<PlayerBattleScreen>("Panel-PlayerBattle");
				if(battleScreen != null) {
					battleScreen.OnAxisMovement(evt, movement);
				}
			} else {
				if(!ControllerSelector.Instance.Initialized) {
					ControllerSelector.Instance.Init(targets: new List<JalririaSimpleButton>(_scrollView.GetComponentsInChildren<JalririaSimpleButton>()).ToArray());
				}

				ControllerSelector.Instance.Move(movement);

				// The list is re-centred on the selection only when the selection is inside it and
				// the scrollbar thumb's collider is enabled.
				if(ControllerSelector.Instance.CurrentSelection != null 
					&& ControllerSelector.Instance.CurrentSelection.transform.IsChildOf(_scrollView.transform)
					&& _scrollView.verticalScrollBar.thumb.GetComponent<Collider>().enabled)
				{
					_centerOn.CenterOn(ControllerSelector.Instance.CurrentSelection.transform);
				} 
			}
			break;
			
		}
	}

	public IEnumerator UseItem () {
		confirmedUseItem = false;
		
		// Waits one frame at a time for confirmation and ends quietly if the object is
		// deactivated.
		while(!confirmedUseItem) {
			if (!gameObject.activeSelf)
				yield break;
			else
				yield return null;
		}
		
		if(selectedItem.TargetType == ItemTargetType.None) {
			target = null;
			
		} else if(selectedItem.TargetType == ItemTargetType.TargetSelf || !MasterManager.Instance.IsInBattleMode) 
		{
			target = GameManager.Instance.players[playerIndex];
		} 
		else
		{
			PlayerBattleScreen pbsScreen = ScreenHelper.Instance.GetScreen<PlayerBattleScreen>("Panel-PlayerBattle");

			ItemTargetType cachedTT = selectedItem.TargetType;
			
			target = null;
			
			// Enemy items darken monsters and move the selector to enemies; other items choose
			// among the party. _ChooseMonster and _ChoosePlayer set target from the chosen index.
			if (cachedTT == ItemTargetType.TargetEnemies)
			{
				Messenger.Listen("chooseMonster", gameObject);
				GameManager.Instance.monsterManager.SetMonsterGraphicsDarkening(true);
				pbsScreen.ChangeControllerSelectorPosition(PlayerBattleScreen.SelectorMode.Enemies);
			} else
			{
				Messenger.Listen("choosePlayer", gameObject);
				pbsScreen.ChangeControllerSelectorPosition(PlayerBattleScreen.SelectorMode.Party);
			}

			// The list and player sheet are hidden while a target is chosen.
			ActivateChilds(false);
			MasterManager.Instance.showPlayerSheet = false;
			
			var PCTscreen = ScreenHelper.Instance.GetScreen("Panel-PlayerChooseTarget");
			var pct = PCTscreen.GetComponent<PlayerChooseTarget>();
			pct.SetupForItem(selectedItem);
			pbsScreen.bar.SetActive(false);
			// Ends when a target is set or the choice panel has closed, leaving target null.
			while(target == null) {
				if (!pct.gameObject.activeSelf)
					break;
				yield return 1;
			}
			pct.gameObject.SetActive(false);
			
			// The listener is stopped under the same name it was started with, using the cached
			// target type.
			if (cachedTT == ItemTargetType.TargetEnemies)
				Messenger.StopListen("chooseMonster", gameObject);
			else 
				Messenger.StopListen("choosePlayer", gameObject);
			
				
			MasterManager.Instance.showPlayerSheet = true;
			ActivateChilds(true);
		}
		// Without a target nothing is used. If this panel is still current, it closes and
		// StartUseItem is invoked 0.1 s later, so the list opens again.
		if(target == null) {
			this.selectedItem = null;
			GameManager.Instance.monsterManager.SetMonsterGraphicsDarkening(false);
			if(ScreenHelper.Instance.CurrentPanelState == PanelStates.UseItem) {
				Cancel();
				((PlayerCharacter)GameManager.Instance.players[playerIndex]).Invoke("StartUseItem", 0.1f);
			}
			yield break;
		}
		
		selectedItem.UseItem(GameManager.Instance.players[playerIndex], target, true);

		// Marks the player as having used an item; an item with id CupoBrew resets the mark to
		// false.
		GameManager.Instance.players[playerIndex].GetComponent<PlayerCharacter>().usedItem = true;

		if(selectedItem != null && selectedItem.sparks_itemId == "CupoBrew") {
			GameManager.Instance.players[playerIndex].GetComponent<PlayerCharacter>().usedItem = false;
		}

		PlayerSheet.UpdateScreen();

		// Characters are saved only outside battle.
		if(!MasterManager.Instance.IsInBattleMode) {
			SaveManager.Instance.SaveCharacters();
		}

		// LuxuryTent closes this screen and then opens the Rest panel.
		if (selectedItem != null && selectedItem.sparks_itemId == "LuxuryTent") {
			this.Cancel ();
			ScreenHelper.Instance.Trigger(PanelStates.Rest);
		} else {	
			Cancel();
		}
	}
	
	/// <summary>
	/// _closeButton must exist, which OnEnable ensures before the first call.
	/// </summary>
	private void ActivateChilds (bool activate) {
		_nest.SetActive(activate);
		_bg.SetActive(activate);
		_slider.gameObject.SetActive(activate);
		this._closeButton.SetActive(activate);
	}
	
	/// <summary>
	/// Reactivates the object first, since Unity can't start a coroutine on an inactive object.
	/// </summary>
	private void SelectItem(GameObject sender) {
		if(!this.gameObject.activeSelf) {
			this.gameObject.SetActive(true);
		}
		StartCoroutine(SelectItemCoroutine(sender));
	}

	private IEnumerator SelectItemCoroutine(GameObject sender) {
		this.selectedItem = sender.GetComponent<UseItemListPrefab>().item;
		// In battle, a non-self item is confirmed at once because its target is chosen afterwards.
		// Every other case asks a yes/no question first.
		if(MasterManager.Instance.IsInBattleMode && selectedItem.TargetType != ItemTargetType.TargetSelf) {
			confirmedUseItem = true;
			yield break;
		}

		string title;
		string question;
		LanguageHelper.QuestionUseItem(selectedItem, out title, out question);

		PopupQuestion popup = PopupQuestion.Show(new Popup.QuestionOptions().Title(title).Message(question));
		yield return StartCoroutine(popup.Result.Wait);

		if(popup.Result.Value.data.yes) {
			confirmedUseItem = true;
		} else {
			// A declined question clears the selection, and UseItem keeps waiting for another
			// choice.
			selectedItem = null;
		}
	}
	
	/// <summary>
	/// A negative index means no choice. A living player picked for a resurrection item is refused,
	/// so UseItem's wait continues.
	/// </summary>
	public void _ChoosePlayer(MessageChoosePlayer msg) {
		if(msg.index >= 0) {
			if(selectedItem.GetIntAttribute(ItemAttributeType.Resurrect) > 0 && !GameManager.Instance.players[msg.index].isDead) {
				this.target = null;
			} else {
				this.target = GameManager.Instance.players[msg.index];
			}
		} else {
			this.target = null;
		}
	}
	
	/// <summary>
	/// Sets the monster at the chosen index as target; a negative index leaves none.
	/// </summary>
	public void _ChooseMonster(MessageChooseMonster msg) {
		if(msg.index >= 0) {
			var monsterManager = GameManager.Instance.monsterManager;
			this.target = monsterManager.GetMonster(msg.index);
		} else {
			this.target = null;
		}
	}

	/// <summary>
	/// Stops UseItem and any pending question, so no item is used after cancelling. A target
	/// choice that UseItem had open is closed here, as UseItem would have closed it.
	/// </summary>
	public void Cancel (GameObject sender = null) {
		this.selectedItem = null;
		StopAllCoroutines();
		var PCTscreen = ScreenHelper.Instance.GetScreen("Panel-PlayerChooseTarget");
		if(PCTscreen.activeSelf) {
			PCTscreen.SetActive(false);
			Messenger.StopListen("chooseMonster", gameObject);
			Messenger.StopListen("choosePlayer", gameObject);
			GameManager.Instance.monsterManager.SetMonsterGraphicsDarkening(false);
			MasterManager.Instance.showPlayerSheet = true;
		}
		ScreenHelper.Instance.Trigger(PanelStates.Back);
	}
	/// <summary>
	/// Used by OnAxisMovement to scroll the list so the selected row is centred.
	/// </summary>
	[SerializeField]
	private UICenterOnChild _centerOn;
}
