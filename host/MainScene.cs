using UnityEngine;

/// <summary>
/// The objects the game's first scene holds, built in code as the engine would load them.
/// </summary>
public static class MainScene
{
	public static GameObject Build()
	{
		var managers = new GameObject("Managers");
		managers.AddComponent<SaveManager>();
		managers.AddComponent<GameManager>();
		managers.AddComponent<MasterManager>();
		managers.AddComponent<GameLibrary>();
		managers.AddComponent<MediaLibrary>();
		managers.AddComponent<JalririaInputManager>();
		var chat = managers.AddComponent<ChatManager>();
		managers.AddComponent<ControllerSelector>();
		managers.AddComponent<PopsTelemetry>();
		managers.AddComponent<SteamManager>();
		Steamworks.SteamUserStats.leaderboards.Add("Monsters Killed");
		foreach (var name in new[] { "Barbarian", "Ninja", "Monk", "Knight", "Warlock", "Druid", "Psion" })
		{
			var playerClass = new GameObject("Class" + name).AddComponent<PlayerClass>();
			playerClass.className = name;
			playerClass.transform.parent = managers.transform;
			managers.GetComponent<GameLibrary>().playersClass.Add(playerClass);
		}
		var screens = new GameObject("Screens").AddComponent<ScreenHelper>().gameObject;

		var cursor = new GameObject("MouseCursor").AddComponent<KoPP.MouseCursor>();
		var toolTip = cursor.toolTip = GameResources.Child<ToolTip>(cursor.gameObject, "ToolTip");
		toolTip._bg = GameResources.Child<UISprite>(toolTip.gameObject, "Background");
		toolTip._title = GameResources.Child<UILabel>(toolTip._bg.gameObject, "Title");
		toolTip._text = GameResources.Child<UILabel>(toolTip._bg.gameObject, "Text");
		toolTip._bg.gameObject.SetActive(false);

		chat.chatBox = GameResources.Child<GoToNextChat>(screens, "ChatBox").gameObject;
		chat.chatLabel = GameResources.Child<UILabel>(chat.chatBox, "Text");
		GameResources.Child<UISprite>(chat.chatBox, "Button");
		chat.chatBox.SetActive(false);

		// Its Awake hides the panels, so they are set before it wakes.
		var accountScreen = new GameObject("Account");
		accountScreen.SetActive(false);
		accountScreen.transform.SetParent(screens.transform);
		var account = accountScreen.AddComponent<AccountHelper>();
		account.privacy = GameResources.Child<UIPanel>(account.gameObject, "Privacy").gameObject;
		account.loginOptions = GameResources.Child<UIPanel>(account.gameObject, "LoginOptions").gameObject;
		account.login = GameResources.Child<UIPanel>(account.gameObject, "Login").gameObject;
		account.register = GameResources.Child<UIPanel>(account.gameObject, "Register").gameObject;
		account.gameObject.SetActive(true);
		return managers;
	}
}
