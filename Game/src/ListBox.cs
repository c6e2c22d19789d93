/*
 * Shows a titled list of up to four entries using buttons that are created once. Each entry has an
 * icon, a label, progress text and an animated icon. A click selects an index and highlights it,
 * and a double click forwards the index. Both actions are raised as events with the index.
 */
using System;
using UnityEngine;

using System.Collections.Generic;

public class ListBox : MonoBehaviour {

	public UILabel title;

	public Transform itemHolder;

	public GameObject buttonPrefab;

	/// <summary>
	/// -1 means nothing is selected. SetItems does not reset it.
	/// </summary>
	private int selectedIndex = -1;
	
	
	public event System.Action<int> ItemDoubleClickedEvent = delegate(int a) { };
	public event System.Action<int> ItemSelectionChangedEvent = delegate(int a) { };
	
	public List<ListBoxButton> buttons = new List<ListBoxButton>();
	
	const int ItemCount = 4;
	const int ItemHeight = 20;
	
	// Use this for initialization
	void Awake () {
		// The buttons are stacked downwards by ItemHeight, so button i sits at y = -20 * i, which
		// puts the fourth at -60.
		for(int i = 0; i < ItemCount; ++i)
		{
			var button = buttonPrefab.Instantiate<ListBoxButton>(itemHolder, Vector3.zero);
			button.transform.localPosition = new Vector3(0, -ItemHeight * i);
			button.gameObject.SetActive(false);
			
			buttons.Add(button);
		}
	}
	
	public void Initialize(string titleText)
	{
		title.text = titleText;
	}
	
	public void SetItems(List<IListBoxItem> items)
	{
		for(int i = 0; i < buttons.Count; ++i)
		{
			var button = buttons[i];
			// Only the first four items are shown, and any beyond that are ignored. Hidden buttons
			// keep their old click delegates.
			bool active = items.Count > i;
			if(active)
			{
				var item = items[i];
				button.icon.spriteName = item.SpriteName;
				button.icon.MakePixelPerfect();
				button.label.text = item.Text;
				button.progressLabel.text = item.Progress;
				
				button.iconAnim.namePrefix = item.SpriteAnimPrefix;
				
				// Click handlers are bound by method name with the index as the argument, so
				// renaming UpdateSelectedIndex or DoubleClicked breaks them.
				button.button.SetClickDelegate("UpdateSelectedIndex", this, new object[]{i});
				
				button.button.SetDoubleClickDelegate("DoubleClicked", this, new object[]{i});
			}
			button.gameObject.SetActive(active);
		}
	}

	public int SelectedIndex {
		get { return selectedIndex; }
	}
	
	public void UpdateSelectedIndex(int index)
	{
		// Clicking the selected entry again raises the event without restyling the buttons.
		if(index == selectedIndex)
		{
			ItemSelectionChangedEvent(index);
			return;
		}
		
		selectedIndex = index;
		
		for(int i = 0; i < buttons.Count; ++i)
		{
			var button = buttons[i];
			bool select = selectedIndex == i;
			// Only the selected button gets the selected background and a running icon animation.
			button.bg.spriteName = select ? "quest_selected" : "quest_unselected";
			button.iconAnim.enabled = select;
		}
	
		ItemSelectionChangedEvent(index);
	}
	
	public void DoubleClicked(int index)
	{
		ItemDoubleClickedEvent(index);
	}
	
	public interface IListBoxItem
	{
		string Text {get;}
		string Progress {get;}
		string SpriteName {get;}
		string SpriteAnimPrefix {get;}
	}	
}
