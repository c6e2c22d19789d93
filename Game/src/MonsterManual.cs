using UnityEngine;

/// <summary>
/// The bestiary: how many of each monster type the party has killed, kept in the campaign save.
/// </summary>
public class MonsterManual : MonoBehaviour
{
	public static MonsterManual Instance;

	void Awake()
	{
		Instance = this;
	}

	public int KillCount(Character monster)
	{
		int kills;
		SaveManager.Instance.CampaignSave.MonsterKills.TryGetValue(monster.name, out kills);
		return kills;
	}

	public void IncrementKillCountCheat(Character monster, int count)
	{
		SetKillCount(monster, KillCount(monster) + count);
	}

	public void DecrementKillCountCheat(Character monster, int count)
	{
		SetKillCount(monster, Mathf.Max(0, KillCount(monster) - count));
	}

	void SetKillCount(Character monster, int kills)
	{
		SaveManager.Instance.CampaignSave.MonsterKills[monster.name] = kills;
		SaveManager.Instance.SaveCampaignToDisk();
	}
}
