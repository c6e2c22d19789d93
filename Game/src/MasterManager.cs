using UnityEngine;

/// <summary>
/// Game-wide modes and settings: battle mode, controller panels, tooltips, the cheat dice.
/// </summary>
public class MasterManager : MonoBehaviour
{
	public static MasterManager Instance;

	public bool IsInBattleMode;
	public bool controllerPanels;
	public bool showPlayerSheet = true;
	public bool showToolTips = true;
	public float toolTipDelay = 0.5f;
	public int cheatRolls;

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Ends the running quest unfinished and drops it.
	/// </summary>
	public void AbandonQuest()
	{
		Quest quest = GameManager.Instance.CurrentQuest;
		GameManager.Instance.CurrentQuest = null;
		StatsCenter.EndedQuest(quest, "abandoned");
		Destroy(quest.gameObject);
	}
}
