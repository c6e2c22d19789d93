using System.Collections.Generic;
using UnityEngine;
using SaveData;

/// <summary>
/// Holds the shared save and the campaign save and writes them through FileFunctions.
/// </summary>
public class SaveManager : MonoBehaviour
{
	public class SaveFileCollection
	{
		public General general;
		public List<Campaign> campaigns;
	}

	public static SaveManager Instance;

	static readonly byte[] cryptoKey = { 0x4b, 0x6f, 0x50, 0x50, 0x32, 0x2d, 0x73, 0x61, 0x76, 0x65, 0x2d, 0x6b, 0x65, 0x79, 0x21, 0x07 };
	static readonly byte[] cryptoVector = { 0x13, 0x37, 0x2a, 0x5c, 0x61, 0x0e, 0x9b, 0x42, 0x7f, 0x18, 0xd3, 0x05, 0xe6, 0x29, 0x8a, 0x71 };

	public const string SharedFileName = "shared.bin";
	public int campaignSlot = 0;

	public General SharedSave;
	public Campaign CampaignSave;

	void Awake()
	{
		Instance = this;
		FileFunctions.InitCrypto(cryptoKey, cryptoVector);
		SharedSave = FileFunctions.ReadFromFile<General>(SharedFileName);
		CampaignSave = GetCampaignSave(campaignSlot);
		if (CampaignSave == null)
		{
			CampaignSave = new Campaign { fileName = "campaign" + campaignSlot + ".bin", SlotNumber = campaignSlot };
			SharedSave.SaveGameNames[campaignSlot] = CampaignSave.fileName;
			SaveSharedToDisk();
			SaveCampaignToDisk();
		}
		Debug.Log("Shared save: " + FileFunctions.FilePath(SharedFileName) + ", campaign: " + CampaignSave.fileName);
	}

	public Campaign GetCampaignSave(int slot)
	{
		string fileName;
		if (!SharedSave.SaveGameNames.TryGetValue(slot, out fileName))
			return null;
		return FileFunctions.ReadFromFile<Campaign>(fileName);
	}

	public void SaveSharedToDisk(bool immediate = false)
	{
		SharedSave.SaveToDisk();
	}

	public void SaveCampaignToDisk()
	{
		if (CampaignSave != null)
			CampaignSave.SaveToDisk();
	}

	public void SaveCharacters()
	{
		SaveCampaignToDisk();
	}
}
