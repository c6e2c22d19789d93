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
		managers.AddComponent<BattleManager>();
		managers.GetComponent<GameManager>().monsterManager = managers.AddComponent<MonsterManager>();
		managers.AddComponent<TapjoyUnity.Internal.TapjoyUnityInit>();
		new GameObject("Screens").AddComponent<ScreenHelper>();
		return managers;
	}
}
