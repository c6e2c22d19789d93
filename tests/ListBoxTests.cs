using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ListBoxTests
{
	class Row : ListBox.IListBoxItem
	{
		public string Text { get; set; }
		public string Progress { get { return "1/2"; } }
		public string SpriteName { get { return "icon_" + Text; } }
		public string SpriteAnimPrefix { get { return "glow"; } }
	}

	[Fact]
	public void RowsShowTheItemsAndClicksSelectOrDoubleClick()
	{
		TestScene.NewDataFolder();
		TestScene.Start();
		var prefab = ScreenHelper.Instance.GetScreen<DailyChallengeScreen>("Panel-DailyChallenge").listBoxPrefab;
		var box = prefab.Instantiate<ListBox>(ScreenHelper.Instance.transform, Vector3.zero);
		int selected = -1, doubled = -1;
		box.ItemSelectionChangedEvent += i => selected = i;
		box.ItemDoubleClickedEvent += i => doubled = i;
		box.SetItems(new List<ListBox.IListBoxItem> { new Row { Text = "a" }, new Row { Text = "b" } });

		Assert.Equal(new[] { true, true, false, false }, box.buttons.ConvertAll(b => b.gameObject.activeSelf));
		Assert.Equal(-40f, box.buttons[2].transform.localPosition.y);
		Assert.Equal("b", box.buttons[1].label.text);
		Assert.Equal("icon_b", box.buttons[1].icon.spriteName);

		UICamera.Notify(box.buttons[1].gameObject, "OnClick", null);
		Assert.Equal(1, selected);
		Assert.Equal(1, box.SelectedIndex);
		Assert.Equal("quest_selected", box.buttons[1].bg.spriteName);
		Assert.Equal("quest_unselected", box.buttons[0].bg.spriteName);
		Assert.True(box.buttons[1].iconAnim.enabled);
		Assert.False(box.buttons[0].iconAnim.enabled);

		UICamera.Notify(box.buttons[0].gameObject, "OnDoubleClick", null);
		Assert.Equal(0, doubled);
	}
}
