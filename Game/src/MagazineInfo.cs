using System;
using System.Collections.Generic;

/// <summary>
/// One magazine of unlockable content; content lists the ids it unlocks.
/// </summary>
[Serializable]
public class MagazineInfo
{
	[Serializable]
	public class Article
	{
		public enum ContentType { CharacterClass }

		public ContentType contentType;
		public List<string> content = new List<string>();
	}

	public string id;
	public List<string> content = new List<string>();
	public int Price;

	/// <summary>
	/// Provisions the magazine's content into the campaign.
	/// </summary>
	public void Unlocked()
	{
		foreach (string unlocked in content)
			if (!SaveManager.Instance.CampaignSave.MagazineContentProvisioned.Contains(unlocked))
				SaveManager.Instance.CampaignSave.MagazineContentProvisioned.Add(unlocked);
	}
}
