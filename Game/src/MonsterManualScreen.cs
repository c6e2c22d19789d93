using UnityEngine;

/// <summary>
/// The bestiary's screen.
/// </summary>
public class MonsterManualScreen : MonoBehaviour
{
	/// <summary>
	/// Forgets every kill, so the manual starts empty.
	/// </summary>
	public void ResetMonsterManual()
	{
		SaveManager.Instance.CampaignSave.MonsterKills.Clear();
		SaveManager.Instance.SaveCampaignToDisk();
	}
}
