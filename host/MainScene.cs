using System.Reflection;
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
		var chat = managers.AddComponent<ChatManager>();
		managers.AddComponent<ControllerSelector>();
		managers.AddComponent<PopsTelemetry>();
		managers.AddComponent<MonsterManual>();
		managers.AddComponent<ParadoxAccountManager>();
		managers.AddComponent<SteamManager>();
		Steamworks.SteamUserStats.leaderboards.Add("Monsters Killed");
		foreach (var name in new[] { "Barbarian", "Ninja", "Monk", "Knight", "Warlock", "Druid", "Psion" })
		{
			var playerClass = new GameObject("Class" + name).AddComponent<PlayerClass>();
			playerClass.className = name;
			playerClass.transform.parent = managers.transform;
			managers.GetComponent<GameLibrary>().playersClass.Add(playerClass);
		}
		var screens = new GameObject("Screens").AddComponent<ScreenHelper>().gameObject;
		Library(managers);
		CheatsScreens(screens.GetComponent<ScreenHelper>());

		var cursor = new GameObject("MouseCursor").AddComponent<KoPP.MouseCursor>();
		var toolTip = cursor.toolTip = GameResources.Child<ToolTip>(cursor.gameObject, "ToolTip");
		toolTip._bg = GameResources.Child<UISprite>(toolTip.gameObject, "Background");
		toolTip._title = GameResources.Child<UILabel>(toolTip._bg.gameObject, "Title");
		toolTip._text = GameResources.Child<UILabel>(toolTip._bg.gameObject, "Text");
		toolTip._bg.gameObject.SetActive(false);

		chat.chatBox = GameResources.Child<GoToNextChat>(screens, "ChatBox").gameObject;
		chat.chatLabel = GameResources.Child<UILabel>(chat.chatBox, "Text");
		GameResources.Child<UISprite>(chat.chatBox, "Button");
		chat.chatBox.SetActive(false);

		// Its Awake hides the panels, so they are set before it wakes.
		var accountScreen = new GameObject("Account");
		accountScreen.SetActive(false);
		accountScreen.transform.SetParent(screens.transform);
		var account = accountScreen.AddComponent<AccountHelper>();
		account.privacy = GameResources.Child<UIPanel>(account.gameObject, "Privacy").gameObject;
		account.loginOptions = GameResources.Child<UIPanel>(account.gameObject, "LoginOptions").gameObject;
		account.login = GameResources.Child<UIPanel>(account.gameObject, "Login").gameObject;
		account.register = GameResources.Child<UIPanel>(account.gameObject, "Register").gameObject;
		account.gameObject.SetActive(true);
		managers.AddComponent<BattleManager>();
		managers.GetComponent<GameManager>().monsterManager = managers.AddComponent<MonsterManager>();
		managers.AddComponent<TapjoyUnity.Internal.TapjoyUnityInit>();
		return managers;
	}

	// The library's places, quests, items and monster types (inactive, as prefabs), the campaign and the party.
	static void Library(GameObject managers)
	{
		var root = new GameObject("Library");
		root.SetActive(false);
		var lib = GameLibrary.Instance;
		Quest mq1 = Quest(root, "MQ01_Arrival", true), mq2 = Quest(root, "MQ02_Forest", true), mq3 = Quest(root, "MQ03_Finale", true), sq1 = Quest(root, "SQ01_Wolves", false);
		mq1.followUp = mq2; mq2.followUp = mq3;
		mq2.previousQuest = mq1; mq3.previousQuest = mq2;
		mq2.preRequisites.Add(mq1); mq3.preRequisites.Add(mq2);
		lib.places.Add(Place(root, "Town", "Riverside", mq1, sq1));
		lib.places.Add(Place(root, "Forest", "Dark Forest", mq2, mq3));
		var campaign = managers.AddComponent<CampaignInfo>();
		campaign.places.AddRange(lib.places);
		campaign.endQuest = mq3;
		GameManager.Instance.currentCampaign = campaign;
		foreach (var id in new[] { "Sword", "Potion" })
		{
			var item = GameResources.Child<Item>(root, id);
			item.itemId = id.ToLower();
			item.SpriteName = "icon_" + item.itemId;
			lib.items.Add(item);
		}
		foreach (var name in new[] { "Wolf", "Goblin" })
		{
			var monster = GameResources.Child<MonsterCharacter>(root, name);
			monster.Level = lib.monstersTypes.Count + 1;
			lib.monstersTypes.Add(monster);
		}
		var table = new GameObject("Table");
		foreach (var name in new[] { "Hero", "Mage" })
		{
			var player = GameResources.Child<PlayerCharacter>(table, name);
			player.Level = 1; player.maxHP = player.HP = 40; player.maxMP = player.MP = 10; player.skillPoints = 8;
			player.skills.Add(GameResources.Child<Skill>(player.gameObject, name + "Strike"));
			player.skills.Add(GameResources.Child<Skill>(player.gameObject, name + "Aura"));
			player.skills[1].PermanentEffect = true;
			GameManager.Instance.players[GameManager.Instance.allPlayers.Count] = player;
			GameManager.Instance.allPlayers.Add(player);
		}
		for (int i = 0; i < 4; i++)
		{
			var chair = GameResources.Child<Transform>(table, "Chair" + i).gameObject;
			chair.SetActive(false);
			GameManager.Instance.chairs.Add(chair);
		}
	}

	static Quest Quest(GameObject root, string name, bool campaign)
	{
		var quest = GameResources.Child<Quest>(root, name);
		quest.isCampaignQuest = campaign;
		return quest;
	}

	static Place Place(GameObject root, string name, string placeName, params Quest[] quests)
	{
		var place = GameResources.Child<Place>(root, name);
		place.placeName = placeName;
		place.quests.AddRange(quests);
		return place;
	}

	// The cheat and redeem-code console with its lists and buttons, and the screens its cheats reach.
	static void CheatsScreens(ScreenHelper screens)
	{
		var panel = new GameObject("Panel-Cheats");
		panel.SetActive(false);
		panel.transform.SetParent(screens.transform);
		var cheats = panel.AddComponent<CheatsScreen>();
		cheats.bg = GameResources.Child<UISprite>(panel, "Bg");
		cheats.leftSide = new GameObject("Left");
		cheats.leftSide.transform.SetParent(panel.transform);
		cheats.rightSide = new GameObject("Right");
		cheats.rightSide.transform.SetParent(panel.transform);
		cheats.codeField = GameResources.Child<UIInput>(cheats.leftSide, "CodeField");
		cheats.codeResult = GameResources.Child<UILabel>(cheats.leftSide, "CodeResult");
		var redeem = Button(cheats.leftSide, "Redeem", "RedeemCode", cheats);
		typeof(CheatsScreen).GetField("_redeemButton", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(cheats, redeem);
		foreach (var entry in new[] { "Places:PopulatePlaces", "Completion:PopulatePlacesComletionPercentages", "Undone:PopulateMainQuestUndone",
			"Done:PopulateMainQuestDone", "Set active:PopulateSetQuestActive", "Monsters +:PopulateIncrementMonsters", "Monsters -:PopulateDecrementMonsters",
			"Tapjoy balance:CheatTapBalance", "Tapjoy spend:CheatTapSpend", "Tapjoy content:CheatTapGet", "Tapjoy show:CheatTabConnect", "Close:Close" })
			Button(cheats.leftSide, entry.Split(':')[0], entry.Split(':')[1], cheats);
		cheats.scrollview = GameResources.Child<UIScrollView>(cheats.rightSide, "ScrollView");
		cheats.scrollview.verticalScrollBar = GameResources.Child<UIProgressBar>(cheats.rightSide, "ScrollBar");
		cheats.nest = new GameObject("Nest");
		cheats.nest.transform.SetParent(cheats.scrollview.transform);
		var prefabs = new GameObject("Prefabs");
		prefabs.SetActive(false);
		cheats.buttonPrefab = Button(prefabs, "ListButton", null, null);
		screens.panels.Add(new ScreenHelper.Panel { state = PanelStates.Cheats, screen = panel });

		GameResources.Child<MonsterManualScreen>(screens.gameObject, "Panel-MonsterManual").gameObject.SetActive(false);
		var goodies = GameResources.Child<GoodieShopScreen>(screens.gameObject, "Panel-GoodieShop");
		goodies.nest = new GameObject("Nest");
		goodies.nest.transform.SetParent(goodies.transform);
		goodies.gameObject.SetActive(false);
		var magazines = GameResources.Child<MagazineScreen>(screens.gameObject, "Panel-Magazine");
		magazines.magazines.Add(new MagazineInfo { id = "magazine_expansion1", content = { "expansion001" } });
		magazines.gameObject.SetActive(false);
	}

	static JalririaSimpleButton Button(GameObject parent, string name, string method, MonoBehaviour target)
	{
		var button = GameResources.Button(parent, name);
		button.Label.text = name;
		if (method != null)
			button.SetClickDelegate(method, target);
		return button;
	}
}
