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
		managers.AddComponent<ChatManager>();
		managers.AddComponent<SteamManager>();
		Steamworks.SteamUserStats.leaderboards.Add("Monsters Killed");
		foreach (var name in new[] { "Barbarian", "Ninja", "Monk", "Knight", "Warlock", "Druid", "Psion" })
		{
			var playerClass = new GameObject("Class" + name).AddComponent<PlayerClass>();
			playerClass.className = name;
			playerClass.transform.parent = managers.transform;
			managers.GetComponent<GameLibrary>().playersClass.Add(playerClass);
		}
		new GameObject("Screens").AddComponent<ScreenHelper>();
		return managers;
	}
}
