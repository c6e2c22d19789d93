using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The running game: the party, its items, the campaign, the place and the quest under way.
/// </summary>
public class GameManager : MonoBehaviour
{
	public static GameManager Instance;

	public CampaignInfo currentCampaign;
	public Place placeGO;
	public Quest CurrentQuest;
	public MonsterManager monsterManager;
	// Seated party by seat index; allPlayers also holds the characters not at the table.
	public Dictionary<int, Character> players = new Dictionary<int, Character>();
	public List<PlayerCharacter> allPlayers = new List<PlayerCharacter>();
	public Dictionary<Item, int> itemInventory = new Dictionary<Item, int>();
	public Dictionary<Item, int> itemStash = new Dictionary<Item, int>();
	// The table's seats by seat index.
	public List<GameObject> chairs = new List<GameObject>();
	// The privacy screen's text: the policy's link and version.
	public UILabel privacyDocument;

	void Awake()
	{
		Instance = this;
		GameResources.Register();
		Unibiller.Initialise(new JalririaUnibillCustomStorage());
	}

	IEnumerator Start()
	{
		KoPP2Achievements.Init();
		if (SteamManager.Initialized)
			SteamSocialPlatform.Activate();
		KoPP2Achievements.ConfirmAchievementsGranted();
		while (PopsTelemetry.Instance.privacy.version == null)
			yield return null;
		if (!SaveManager.Instance.SharedSave.Limits.Contains("lastPrivacyVersion_" + PopsTelemetry.getPolicyVersion()))
		{
			privacyDocument.text = PopsTelemetry.GetPolicyLink() + ", version " + PopsTelemetry.getPolicyVersion();
			AsyncValue<bool> accepted = new AsyncValue<bool>();
			AccountHelper.ShowPrivacy(accepted);
			yield return accepted.Wait;
		}
		if (FileFunctions.ReadAccount() == null)
			AccountHelper.ShowLoginOptions(new AsyncValue<bool>());
	}

	public void GainGold(int amount)
	{
		SaveManager.Instance.SharedSave.Gold += amount;
	}

	public void GainHardCurrency(int amount)
	{
		SaveManager.Instance.SharedSave.HardCurrency += amount;
	}

	public void AddItemToInventory(Item item, int amount = 1, bool showNotification = true)
	{
		itemInventory.AddOrIncrement(item, amount);
	}

	/// <summary>
	/// Moves the party to the library's place of that name; a visit is counted in the campaign save.
	/// </summary>
	public void ChangePlace(string placeName, bool countVisit, bool save)
	{
		placeGO = GameLibrary.Instance.places.Find(X => X.name == placeName);
		if (countVisit)
			SaveManager.Instance.CampaignSave.PlacesVisited.AddOrIncrement(placeName, 1);
		if (save)
			SaveManager.Instance.SaveCampaignToDisk();
	}

	/// <summary>
	/// Shows the seats no player sits on, so a new character can take one; hides them all when false.
	/// </summary>
	public void EnableAvailableChairs(bool enable)
	{
		for (int i = 0; i < chairs.Count; i++)
			chairs[i].SetActive(enable && !players.ContainsKey(i));
	}

	public int DeadPlayers()
	{
		int dead = 0;
		foreach (Character player in players.Values)
			if (player.isDead)
				dead++;
		return dead;
	}

	public bool IsQuestCompleted(string quest)
	{
		return SaveManager.Instance.CampaignSave.CompletedQuests.Contains(quest);
	}

	public void AddQuestCompleted(string quest)
	{
		if (!IsQuestCompleted(quest))
			SaveManager.Instance.CampaignSave.CompletedQuests.Add(quest);
	}

	public void RemoveQuestCompleted(string quest)
	{
		SaveManager.Instance.CampaignSave.CompletedQuests.Remove(quest);
	}

	public void AddRecipeUnlocked(string recipe)
	{
		if (!SaveManager.Instance.CampaignSave.UnlockedRecipes.Contains(recipe))
			SaveManager.Instance.CampaignSave.UnlockedRecipes.Add(recipe);
	}

	public bool IsMagazineContentUnlocked(string id)
	{
		return SaveManager.Instance.SharedSave.MagazineContentUnlocked.Contains(id);
	}

	public void AddMagazineContentUnlocked(string id)
	{
		if (!IsMagazineContentUnlocked(id))
			SaveManager.Instance.SharedSave.MagazineContentUnlocked.Add(id);
	}

	/// <summary>
	/// Unlocks the magazine whose first content is the expansion's product id, and saves.
	/// </summary>
	public void UnlockExpansion(string productId)
	{
		MagazineInfo magazine = ScreenHelper.Instance.GetScreen<MagazineScreen>("Panel-Magazine").GetMagazines().Find(X => X.content[0] == productId);
		if (magazine == null)
			return;
		AddMagazineContentUnlocked(magazine.id);
		magazine.Unlocked();
		SaveManager.Instance.SaveSharedToDisk();
		SaveManager.Instance.SaveCampaignToDisk();
	}
}
