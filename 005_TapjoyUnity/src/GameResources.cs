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
		question._buttonOkText = question._okButton.Label;
		question._buttonCancelText = question._cancelButton.Label;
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
		var button = Child<JalririaSimpleButton>(parent, name);
		button.ButtonSprite = button.gameObject.AddComponent<UISprite>();
		button.Label = Child<UILabel>(button.gameObject, "Label");
		return button;
	}

	public static T Child<T>(GameObject parent, string name) where T : Component
	{
		var child = new GameObject(name);
		child.transform.SetParent(parent.transform);
		return child.AddComponent<T>();
	}
}
