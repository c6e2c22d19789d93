/*
 * Builds each asset as a tree of empty objects whose named children carry the components, and
 * points the asset's fields at those children. Register builds the whole set: the alert, question
 * and new-game popups, the font asset, one item-stats row, and two chest popups that share that
 * row as their item prefab. Popup creates the background and both buttons before its caller fills
 * in the labels, so callers can already read _okButton.Label. The names passed to
 * Resources.Register are the names that Popup.Create loads by.
 */
using System.Reflection;
using UnityEngine;

/// <summary>
/// What the game loads by name, built in code in its plainest working form and handed to Resources
/// at the start.
/// </summary>
public static class GameResources
{
	public static void Register()
	{
		var alert = Popup<PopupAlert>("Panel-Alert");
		alert._titleLabel = Child<UILabel>(alert.gameObject, "Title");
		alert._textLabel = Child<UILabel>(alert.gameObject, "Text");
		alert._itemSprite = Child<UISprite>(alert.gameObject, "ItemSprite");

		var question = Popup<PopupQuestion>("Panel-Question");
		question._titleLabel = Child<UILabel>(question.gameObject, "Title");
		question._textLabel = Child<UILabel>(question.gameObject, "Text");
		// These are the buttons' own labels, so setting the question's button texts relabels the
		// buttons themselves.
		question._buttonOkText = question._okButton.Label;
		question._buttonCancelText = question._cancelButton.Label;

		var newGame = Popup<PopupNewGameQuestion>("Panel-NewGameQuestion");
		newGame._titleLabel = Child<UILabel>(newGame.gameObject, "Title");
		newGame._subtitleLabel = Child<UILabel>(newGame.gameObject, "Subtitle");
		newGame._textLabel = Child<UILabel>(newGame.gameObject, "Text");
		newGame._listLabel = Child<UILabel>(newGame.gameObject, "List");
		newGame._buttonOk = newGame._okButton.gameObject;
		newGame._buttonOkText = newGame._okButton.Label;
		newGame._buttonOkTextController = Child<UILabel>(newGame._buttonOk, "ControllerLabel");
		newGame._buttonCancel = newGame._cancelButton.gameObject;
		newGame._buttonCancelText = newGame._cancelButton.Label;
		newGame._buttonCancelTextController = Child<UILabel>(newGame._buttonCancel, "ControllerLabel");
		// The new-game popup reuses the shared button background as its buttonsBG, while the chest
		// popups get a separate "ButtonsBg" child.
		newGame.buttonsBG = newGame._buttonBg;
		newGame.controllerBG = Child<UISprite>(newGame.gameObject, "ControllerBg").gameObject;

		// The font asset: each of its fonts, reference or replacement, is a font object of the field's name.
		var fonts = ScriptableObject.CreateInstance<LanguageSupport>();
		fonts.name = "LanguageSupport";
		// DeclaredOnly skips inherited fields, and only non-public instance fields are filled, so
		// each such field of LanguageSupport must be able to hold a UIFont or SetValue throws.
		foreach (FieldInfo field in typeof(LanguageSupport).GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			field.SetValue(fonts, new GameObject(field.Name).AddComponent<UIFont>());
		Resources.Register("LanguageSupport", fonts);

		var row = new GameObject("ItemStatsRow");
		Resources.Register(row.name, row);
		var stats = row.AddComponent<ItemStatsDisplay>();
		stats.icon = Child<UISprite>(row, "Icon");
		stats.itemName = Child<UILabel>(row, "Name");
		stats.description = Child<UILabel>(row, "Description");
		// Both chest popups point at the same row object, which is itself registered under
		// "ItemStatsRow".
		ChestPopup<PopupChestItem>("Panel-GachaChest_Popup", row);
		ChestPopup<PopupItemBundle>("Panel-ItemBundle_Popup", row);
	}

	/// <summary>
	/// The constraint means PopupItemBundle derives from PopupChestItem, which is why one routine
	/// can fill both.
	/// </summary>
	static void ChestPopup<T>(string name, GameObject row) where T : PopupChestItem
	{
		var chest = Popup<T>(name);
		var go = chest.gameObject;
		chest._titleLabel = Child<UILabel>(go, "Title");
		chest._subtitleLabel = Child<UILabel>(go, "Subtitle");
		chest._textLabel = Child<UILabel>(go, "Text");
		chest._buttonOk = chest._okButton.gameObject;
		chest._buttonOkText = chest._okButton.Label;
		chest._buttonOkTextController = Child<UILabel>(go, "OkController");
		chest._buttonCancel = chest._cancelButton.gameObject;
		chest._buttonCancelText = chest._cancelButton.Label;
		chest._buttonCancelTextController = Child<UILabel>(go, "CancelController");
		chest.controllerBG = Child<UISprite>(go, "ControllerBg").gameObject;
		chest.buttonsBG = Child<UISprite>(go, "ButtonsBg").gameObject;
		chest.itemStatRoot = Child<UIWidget>(go, "Items").gameObject;
		chest.itemStatPrefab = row;
	}

	/// <summary>
	/// A popup asset with its background and its ok and cancel buttons.
	/// </summary>
	static T Popup<T>(string name) where T : Popup
	{
		var panel = new GameObject(name);
		Resources.Register(name, panel);
		var popup = panel.AddComponent<T>();
		popup._buttonBg = Child<UISprite>(panel, "ButtonBg").gameObject;
		popup._okButton = Button(panel, "OkButton");
		popup._cancelButton = Button(panel, "CancelButton");
		return popup;
	}

	public static JalririaSimpleButton Button(GameObject parent, string name)
	{
		// The button's sprite sits on the button's own object, and its label on a child named
		// "Label".
		var button = Child<JalririaSimpleButton>(parent, name);
		button.ButtonSprite = button.gameObject.AddComponent<UISprite>();
		button.Label = Child<UILabel>(button.gameObject, "Label");
		return button;
	}

	public static T Child<T>(GameObject parent, string name) where T : Component
	{
		// The component is added after parenting, so it wakes at once only when the whole parent
		// chain is active; under an inactive parent it waits until that parent is activated.
		var child = new GameObject(name);
		child.transform.SetParent(parent.transform);
		return child.AddComponent<T>();
	}
}
