using UnityEngine;

/// <summary>
/// A character class the party can take; it is unlocked once the magazine content named like its object
/// is provisioned to the campaign.
/// </summary>
public class PlayerClass : MonoBehaviour
{
	public string className;

	public bool IsUnlocked
	{
		get { return SaveManager.Instance.CampaignSave.MagazineContentProvisioned.Contains(name); }
	}
}
