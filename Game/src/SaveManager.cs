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
	public int saveSlots = 3;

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

	// The seated party and the items kept in the campaign save, on the players and library items of the scene.
	void Start()
	{
		foreach (SaveData.Character saved in CampaignSave.TableCharacters)
			foreach (Character character in GameManager.Instance.players.Values)
				if (character.name == saved.Name)
				{
					character.Level = saved.Level;
					character.SetHealth(saved.HP, true);
					character.SetMana(saved.MP, true);
					for (int i = 0; i < saved.SkillLevels.Count && i < character.skills.Count; i++)
						character.skills[i].level = saved.SkillLevels[i];
				}
		foreach (SaveData.Item saved in CampaignSave.Inventory)
			GameManager.Instance.itemInventory[GameLibrary.Instance.items.Find(X => X.itemId == saved.itemId)] = saved.Amount;
	}

	void OnApplicationQuit()
	{
		SaveSharedToDisk();
		SaveCharacters();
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

	/// <summary>
	/// Writes the seated party and the items it holds into the campaign save and saves it.
	/// </summary>
	public void SaveCharacters()
	{
		CampaignSave.TableCharacters.Clear();
		foreach (Character character in GameManager.Instance.players.Values)
			CampaignSave.TableCharacters.Add(new SaveData.Character { Name = character.name, Level = character.Level, HP = character.HP, MP = character.MP, SkillLevels = character.skills.ConvertAll(X => X.level) });
		CampaignSave.Inventory.Clear();
		foreach (KeyValuePair<Item, int> held in GameManager.Instance.itemInventory)
			CampaignSave.Inventory.Add(new SaveData.Item { itemId = held.Key.itemId, Amount = held.Value });
		SaveCampaignToDisk();
	}

	/// <summary>
	/// The library item of an item code "itemId" or "itemId:count" (count 1 when left out), or null.
	/// </summary>
	public Item StringToItem(string code, out int amount)
	{
		string[] parts = code.Split(':');
		if (parts.Length < 2 || !int.TryParse(parts[1], out amount))
			amount = 1;
		return GameLibrary.Instance.items.Find(X => X.itemId == parts[0]);
	}

	/// <summary>
	/// Copies the current campaign into every free slot up to saveSlots, for testing the save list.
	/// </summary>
	public void CreateFalseSaves()
	{
		SaveCampaignToDisk();
		for (int slot = 0; slot < saveSlots; slot++)
		{
			if (SharedSave.SaveGameNames.ContainsKey(slot))
				continue;
			Campaign copy = FileFunctions.ReadFromFile<Campaign>(CampaignSave.fileName);
			copy.fileName = "campaign" + slot + ".bin";
			copy.SlotNumber = slot;
			copy.SaveToDisk();
			SharedSave.SaveGameNames[slot] = copy.fileName;
		}
		SaveSharedToDisk();
	}
}
