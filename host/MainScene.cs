/*
 * Builds the first scene in code. Build adds the managers as components of one active "Managers"
 * object and calls Library, CheatsScreens, ItemScreens and Store to create the library, the
 * screens and their prefabs. It wires the cursor, the chat box and the account panels itself.
 * Later steps read the Instance of GameLibrary, GameManager, ScreenHelper, CraftRecipeStorage,
 * GoodieManager and the account manager, and each of these is added before the step that reads it;
 * keep that order when moving lines. Objects that must not wake before their fields are set are
 * built under an inactive parent, or kept inactive until they are wired.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The objects the game's first scene holds, built in code as the engine would load them.
/// </summary>
public static class MainScene
{
	public static GameObject Build()
	{
		// The object is active, so each AddComponent below runs that component's Awake at once, in
		// the order listed.
		var managers = new GameObject("Managers");
		managers.AddComponent<SaveManager>();
		managers.AddComponent<GameManager>();
		managers.AddComponent<MasterManager>();
		managers.AddComponent<GameLibrary>();
		managers.AddComponent<MediaLibrary>();
		managers.AddComponent<JalririaInputManager>();
		// Kept so that the chat box built further down can be handed to it.
		var chat = managers.AddComponent<ChatManager>();
		managers.AddComponent<ControllerSelector>();
		managers.AddComponent<PopsTelemetry>();
		managers.AddComponent<MonsterManual>();
		managers.AddComponent<ParadoxAccountManager>();
		managers.AddComponent<SteamManager>();
		Steamworks.SteamUserStats.leaderboards.Add("Monsters Killed");
		// Seven PlayerClass children, "ClassBarbarian" to "ClassPsion", are added to GameLibrary's
		// playersClass in this order.
		foreach (var name in new[] { "Barbarian", "Ninja", "Monk", "Knight", "Warlock", "Druid", "Psion" })
		{
			var playerClass = GameResources.Child<PlayerClass>(managers, "Class" + name);
			playerClass.className = name;
			managers.GetComponent<GameLibrary>().playersClass.Add(playerClass);
		}
		managers.AddComponent<GameSparksManager>();
		managers.AddComponent<GoodieManager>();
		new GameObject("AppsFlyerTrackerCallbacks").AddComponent<AppsFlyerTrackerCallbacks>();
		// ScreenHelper must exist before Library runs, because Library places the scene panel
		// under ScreenHelper.Instance.
		var screens = new GameObject("Screens").AddComponent<ScreenHelper>().gameObject;
		Library(managers);
		CheatsScreens(screens.GetComponent<ScreenHelper>());
		managers.AddComponent<ColorStorage>();
		// Added before ItemScreens, which puts the elixir recipe into CraftRecipeStorage.Instance.
		managers.AddComponent<CraftRecipeStorage>();
		ItemScreens(screens.GetComponent<ScreenHelper>());

		var cursor = new GameObject("MouseCursor").AddComponent<KoPP.MouseCursor>();
		// The tooltip hangs under the cursor, its background under the tooltip, and both labels
		// under the background.
		var toolTip = cursor.toolTip = GameResources.Child<ToolTip>(cursor.gameObject, "ToolTip");
		toolTip._bg = GameResources.Child<UISprite>(toolTip.gameObject, "Background");
		toolTip._title = GameResources.Child<UILabel>(toolTip._bg.gameObject, "Title");
		toolTip._text = GameResources.Child<UILabel>(toolTip._bg.gameObject, "Text");
		// Hiding the background also hides the title and the text until the tooltip is shown.
		toolTip._bg.gameObject.SetActive(false);

		// The chat box sits under the screens with a text label and a button sprite, and starts
		// hidden.
		chat.chatBox = GameResources.Child<GoToNextChat>(screens, "ChatBox").gameObject;
		chat.chatLabel = GameResources.Child<UILabel>(chat.chatBox, "Text");
		GameResources.Child<UISprite>(chat.chatBox, "Button");
		chat.chatBox.SetActive(false);

		// Its Awake hides the panels, so they are set before it wakes. The login panel opens over the
		// login choice and the register panel over the login panel, so a login closes them all.
		var accountScreen = Node(screens, "Account");
		accountScreen.SetActive(false);
		var account = accountScreen.AddComponent<AccountHelper>();
		// Each button string is "label:method", and the method is called on the AccountHelper. The
		// privacy panel's "Document" label becomes GameManager's privacy document.
		account.privacy = AccountPanel(accountScreen, "Privacy", "Privacy policy", account, null, "Open policy:Privacy_Policy_Pressed", "Accept:Privacy_Accepted_Pressed");
		managers.GetComponent<GameManager>().privacyDocument = GameResources.Child<UILabel>(account.privacy, "Document");
		account.loginOptions = AccountPanel(accountScreen, "LoginOptions", "Play with an online account?", account, null, "Guest:Login_Quest_Pressed", "Log in:Login_ParadoxPressed");
		// The login and register panels each pass an ok method, so each gets an OK button. That
		// button calls Login or Register on the account manager with the panel's own email and
		// password fields.
		account.login = AccountPanel(account.loginOptions, "Login", "Log in", account, "Login", "Register:Login_RegisterPressed", "Cancel:Login_Cancel");
		account.register = AccountPanel(account.login, "Register", "Register", account, "Register", "Cancel:Register_Cancel");
		// Activating the screen wakes AccountHelper with all four panels already set.
		account.gameObject.SetActive(true);
		managers.AddComponent<BattleManager>();
		// The MonsterManager is stored on GameManager as it is added.
		managers.GetComponent<GameManager>().monsterManager = managers.AddComponent<MonsterManager>();
		managers.AddComponent<TapjoyUnity.Internal.TapjoyUnityInit>();
		Store(screens.GetComponent<ScreenHelper>(), managers);
		return managers;
	}

	// The library's places, quests, items and monster types (inactive, as prefabs), the campaign and the party.
	static void Library(GameObject managers)
	{
		// Components added under this inactive root do not wake while it stays inactive, so the
		// quests, places, items and monsters serve only as data.
		var root = new GameObject("Library");
		root.SetActive(false);
		var lib = GameLibrary.Instance;
		// Three campaign quests and one side quest, "SQ01_Wolves", which is the only one not
		// flagged as part of the campaign.
		Quest mq1 = Quest(root, "MQ01_Arrival", true), mq2 = Quest(root, "MQ02_Forest", true), mq3 = Quest(root, "MQ03_Finale", true), sq1 = Quest(root, "SQ01_Wolves", false);
		// MQ01 leads to MQ02, and MQ02 to MQ03. Each later quest also lists the one before it as
		// its single prerequisite, and MQ01 has none.
		mq1.followUp = mq2; mq2.followUp = mq3;
		mq2.previousQuest = mq1; mq3.previousQuest = mq2;
		mq2.preRequisites.Add(mq1); mq3.preRequisites.Add(mq2);
		// Town becomes places[0] and Forest places[1]; ItemScreens relies on that index to put the
		// terrain effect in the forest.
		lib.places.Add(Place(root, "Town", "Riverside", mq1, sq1));
		lib.places.Add(Place(root, "Forest", "Dark Forest", mq2, mq3));
		// CampaignInfo sits on the active managers object, copies the two places and ends with
		// MQ03; it becomes GameManager's current campaign.
		var campaign = managers.AddComponent<CampaignInfo>();
		campaign.places.AddRange(lib.places);
		campaign.endQuest = mq3;
		GameManager.Instance.currentCampaign = campaign;
		foreach (var id in new[] { "Sword", "Potion" })
		{
			var item = GameResources.Child<Item>(root, id);
			// Ids are lowercased, so "Potion" gets the id "potion" and the sprite "icon_potion";
			// "potion" is the id the starter bundle in Store refers to.
			item.itemId = id.ToLower();
			item.SpriteName = "icon_" + item.itemId;
			lib.items.Add(item);
		}
		foreach (var name in new[] { "Wolf", "Goblin" })
		{
			var monster = GameResources.Child<MonsterCharacter>(root, name);
			// Levels follow list position, so Wolf gets level 1 and Goblin level 2.
			monster.Level = lib.monstersTypes.Count + 1;
			lib.monstersTypes.Add(monster);
		}
		// The table, its chairs and the seated players, which the subsurface hazards sink.
		var scene = Node(ScreenHelper.Instance.gameObject, "Panel-Scene");
		// Kept inactive until every field is set, so the hazard helper and the players wake only
		// at the end of this method.
		scene.SetActive(false);
		var hazards = scene.AddComponent<SubsurfaceHazards_Helper>();
		hazards.TableHelper = new SubsurfaceHazards_HelperData { Transform = Node(scene, "Table").transform };
		foreach (var name in new[] { "Hero", "Mage" })
		{
			var player = GameResources.Child<PlayerCharacter>(scene, name);
			// Each player starts at level 1 with 40 of 40 HP, 10 of 10 MP and 8 skill points.
			player.Level = 1; player.maxHP = 40; player.maxMP = player.MP = 10; player.skillPoints = 8;
			player.SetHealth(40);
			// The count is read before the player is added, so Hero gets position and slot 0 and
			// Mage gets 1.
			player.Position = GameManager.Instance.allPlayers.Count;
			player.skills.Add(GameResources.Child<Skill>(player.gameObject, name + "Strike"));
			player.skills.Add(GameResources.Child<Skill>(player.gameObject, name + "Aura"));
			// Of the two skills, only the second, the aura, has a permanent effect.
			player.skills[1].PermanentEffect = true;
			GameManager.Instance.players[GameManager.Instance.allPlayers.Count] = player;
			GameManager.Instance.allPlayers.Add(player);
		}
		// Four hidden chairs, "Chair0" to "Chair3", are kept in GameManager.chairs in that order.
		for (int i = 0; i < 4; i++)
		{
			var chair = GameResources.Child<Transform>(scene, "Chair" + i).gameObject;
			chair.SetActive(false);
			GameManager.Instance.chairs.Add(chair);
		}
		// Built after the loop, so there is one helper entry per chair, in chair order.
		hazards.ChairHelpers = GameManager.Instance.chairs.ConvertAll(X => new SubsurfaceHazards_HelperData { Transform = X.transform }).ToArray();
		// Waking the scene now runs the hazard helper and the player components with all their
		// fields in place.
		scene.SetActive(true);
	}

	static Quest Quest(GameObject root, string name, bool campaign)
	{
		// Creates a quest child of the library root, flagged as part of the campaign or not.
		var quest = GameResources.Child<Quest>(root, name);
		quest.isCampaignQuest = campaign;
		return quest;
	}

	static Place Place(GameObject root, string name, string placeName, params Quest[] quests)
	{
		// Creates a place child of the root, with its display name and its quests in the given
		// order.
		var place = GameResources.Child<Place>(root, name);
		place.placeName = placeName;
		place.quests.AddRange(quests);
		return place;
	}

	// The cheat and redeem-code console with its lists and buttons, and the screens its cheats reach.
	static void CheatsScreens(ScreenHelper screens)
	{
		// Screen registers the panel under PanelStates.Cheats and leaves it inactive until it is
		// shown.
		var cheats = Screen<CheatsScreen>(screens, "Panel-Cheats", PanelStates.Cheats);
		var panel = cheats.gameObject;
		cheats.bg = GameResources.Child<UISprite>(panel, "Bg");
		cheats.leftSide = Node(panel, "Left");
		cheats.rightSide = Node(panel, "Right");
		cheats.codeField = GameResources.Child<UIInput>(cheats.leftSide, "CodeField");
		// Every change to the code field is passed to the screen's OnPromoCodeChange.
		cheats.codeField.onChange = cheats.OnPromoCodeChange;
		cheats.codeResult = GameResources.Child<UILabel>(cheats.leftSide, "CodeResult");
		var redeem = Button(cheats.leftSide, "Redeem", "RedeemCode", cheats);
		// _redeemButton is private, so it is set through reflection, as a scene would set it.
		SetField(cheats, "_redeemButton", redeem);
		// Each "label:method" entry becomes a button on the left side; the part before the colon
		// is its label, and the part after is the method it calls on the cheats screen.
		foreach (var entry in new[] { "Places:PopulatePlaces", "Completion:PopulatePlacesComletionPercentages", "Undone:PopulateMainQuestUndone",
			"Done:PopulateMainQuestDone", "Set active:PopulateSetQuestActive", "Monsters +:PopulateIncrementMonsters", "Monsters -:PopulateDecrementMonsters",
			"Tapjoy balance:CheatTapBalance", "Tapjoy spend:CheatTapSpend", "Tapjoy content:CheatTapGet", "Tapjoy show:CheatTabConnect", "Close:Close" })
			Button(cheats.leftSide, entry.Split(':')[0], entry.Split(':')[1], cheats);
		cheats.scrollview = GameResources.Child<UIScrollView>(cheats.rightSide, "ScrollView");
		// The scroll bar is a sibling of the scroll view under the right side, and list entries go
		// in the nest under the scroll view.
		cheats.scrollview.verticalScrollBar = GameResources.Child<UIProgressBar>(cheats.rightSide, "ScrollBar");
		cheats.nest = Node(cheats.scrollview.gameObject, "Nest");
		var prefabs = new GameObject("Prefabs");
		prefabs.SetActive(false);
		// The list button prefab has no click call of its own, and it sits under an inactive root,
		// so it does not wake as itself.
		cheats.buttonPrefab = Button(prefabs, "ListButton", null, null);

		// These two screens are plain children of the screens, left out of ScreenHelper's panels,
		// and start hidden.
		GameResources.Child<MonsterManualScreen>(screens.gameObject, "Panel-MonsterManual").gameObject.SetActive(false);
		var goodies = GameResources.Child<GoodieShopScreen>(screens.gameObject, "Panel-GoodieShop");
		goodies.nest = Node(goodies.gameObject, "Nest");
		goodies.gameObject.SetActive(false);
	}

	// An account panel with its title, its buttons ("label:method" of the helper) and, where the account
	// manager has an OK method, the email and password fields that OK hands it.
	static GameObject AccountPanel(GameObject parent, string name, string title, AccountHelper helper, string ok, params string[] buttons)
	{
		var panel = GameResources.Child<UIPanel>(parent, name).gameObject;
		GameResources.Child<UILabel>(panel, "Title").text = title;
		// The email and password fields are created only on panels that have an OK button. They
		// are passed as that button's two arguments.
		if (ok != null)
			Button(panel, "OK", null, null).SetClickDelegate(ok, ParadoxAccountManager.Instance, GameResources.Child<UIInput>(panel, "Email"), GameResources.Child<UIInput>(panel, "Password"));
		foreach (var entry in buttons)
			Button(panel, entry.Split(':')[0], entry.Split(':')[1], helper);
		return panel;
	}

	static JalririaSimpleButton Button(GameObject parent, string name, string method, MonoBehaviour target)
	{
		var button = GameResources.Button(parent, name);
		// The label shows the object's name, and without a method the button has no click call.
		button.Label.text = name;
		if (method != null)
			button.SetClickDelegate(method, target);
		return button;
	}

	// The store with its tabs and button prefabs, the VIP panel, the magazines it sells, its bundle with
	// the bundle's item and furniture, the loading indicator and the bundle offer's timer.
	static void Store(ScreenHelper screens, GameObject managers)
	{
		var magazines = Screen<MagazineScreen>(screens, "Panel-Magazine", PanelStates.Magazine);
		// The magazines get the ids "magazine_expansion001" to "magazine_expansion003". Each one's
		// content is its id without "magazine_", and each costs 25000.
		for (int i = 1; i <= 3; i++)
			magazines.magazines.Add(new MagazineInfo { id = "magazine_expansion00" + i, content = { "expansion00" + i }, Price = 25000 });
		// The banner goodie sits on the managers object and is the furniture the starter bundle
		// grants.
		GoodieManager.Instance.goodies.Add(GameResources.Child<Goodie>(managers, "furniture_banner"));
		// The bundle grants 50 diamonds, 20000 gold, five potions and the banner, all matched by
		// their ids.
		GameLibrary.Instance.StarterBundles.Add(new ItemBundle { itemBundleID = "starter_bundle_03", diamondAmount = 50, goldAmount = 20000,
			items = { new ItemBundle.BundledItem { itemId = "potion", howMany = 5 } }, furnitures = { "furniture_banner" } });

		var loading = GameResources.Child<UILabel>(screens.gameObject, "Panel-LoadingIndicator");
		loading.text = "Loading...";
		loading.gameObject.SetActive(false);

		var store = Screen<GetGoldScreen>(screens, "Panel-GetGold", PanelStates.GetGold);
		var go = store.gameObject;
		store.background = GameResources.Child<UISprite>(go, "Background");
		store.background.height = 300;
		store.buttonsWidget = GameResources.Child<UIWidget>(go, "Buttons");
		store.buttonsWidget.topAnchor.absolute = -40;
		store.buttonNest = store.buttonsWidget.transform;
		store.vipItemsContainer = GameResources.Child<UIWidget>(go, "VIP");
		store.vipItemsContainer.height = 60;
		// VIPItems lives on the store's VIP container with a tokens label, and clicking the
		// more-info label inside it calls MoreInfoPressed.
		store.vipItems = store.vipItemsContainer.gameObject.AddComponent<VIPItems>();
		store.vipItems.tokensLabel = GameResources.Child<UILabel>(store.vipItems.gameObject, "Tokens");
		store.vipMoreInfoLabel = GameResources.Child<UILabel>(store.vipItems.gameObject, "MoreInfo");
		UIEventListener.Get(store.vipMoreInfoLabel.gameObject).onClick = _ => store.MoreInfoPressed();
		// A separate VIP screen, registered as PanelStates.VIP, whose Back button calls
		// Trigger(PanelStates.Back) on the ScreenHelper.
		var vip = Screen<VIPItems>(screens, "Panel-VIP", PanelStates.VIP);
		vip.tokensLabel = GameResources.Child<UILabel>(vip.gameObject, "Tokens");
		Button(vip.gameObject, "Back", null, null).SetClickDelegate("Trigger", screens, PanelStates.Back);
		var restore = GameResources.Child<UILabel>(go, "Restore");
		restore.text = "Restore purchases";
		store.restoreButton = restore.gameObject;
		UIEventListener.Get(store.restoreButton).onClick = _ => store.RestorePurchases();
		store.tabs = new List<UISprite>();
		// The arrays pair by index: tab i is named tabNames[i], and clicking it runs tabClicks[i].
		Action[] tabClicks = { store.SetDLC, store.SetGold, store.SetOther };
		string[] tabNames = { "DLC", "Gold", "Other" };
		for (int i = 0; i < 3; i++)
		{
			var tab = GameResources.Child<UISprite>(go, "Tab" + tabNames[i]);
			GameResources.Child<UILabel>(tab.gameObject, "Label").text = tabNames[i];
			// A for loop's i is one variable shared by every iteration, so each handler captures
			// its own copy. Reading tabClicks[i] inside the lambda would see i as 3 after the
			// loop.
			var click = tabClicks[i];
			UIEventListener.Get(tab.gameObject).onClick = _ => click();
			store.tabs.Add(tab);
		}
		var prefabs = Node(go, "Prefabs");
		// Hidden so that the button prefabs under it do not wake.
		prefabs.SetActive(false);
		// Gold buttons are 100 wide, DLC and bundle buttons 200 wide, and all are 60 high.
		store.goldButtonPrefab = StoreButton<GetGoldButton>(prefabs, "GoldButton", 100).gameObject;
		store.dlcButtonPrefab = StoreButton<GetGoldButton>(prefabs, "DLCButton", 200).gameObject;
		var bundle = StoreButton<GetItemBundleButton>(prefabs, "BundleButton", 200);
		bundle.slashedPrice = GameResources.Child<UILabel>(bundle.gameObject, "SlashedPrice");
		// The sale percent label sits inside a "Sale" sprite on the bundle button.
		bundle.salePrecent = GameResources.Child<UILabel>(GameResources.Child<UISprite>(bundle.gameObject, "Sale").gameObject, "Percent");
		store.itemBundleButtonPrefab = bundle.gameObject;

		var timerObject = Node(screens.gameObject, "BundleTimer");
		// Inactive while built, so UpdateTimer wakes only once its countdown label, root and offer
		// label are set.
		timerObject.SetActive(false);
		var timer = timerObject.AddComponent<UpdateTimer>();
		timer.text = GameResources.Child<UILabel>(timerObject, "Countdown");
		// root is the countdown label's object, and noTimerRoot is the offer label's object.
		timer.root = timer.text.gameObject;
		var offer = GameResources.Child<UILabel>(timerObject, "Offer");
		offer.text = "Starter bundle on sale";
		timer.noTimerRoot = offer.gameObject;
		timerObject.SetActive(true);
	}

	// The usable items and a recipe of the library; the use-item screen with the battle, sheet and
	// target screens it works with; the battle's terrain; the stash's inventory grid; the daily
	// challenge screen with its list box and reward display.
	static void ItemScreens(ScreenHelper screens)
	{
		// Hidden like the library root, so these item and recipe components do not wake.
		var library = new GameObject("ItemLibrary");
		library.SetActive(false);
		// Tonic heals the party by 50 and Feather resurrects with 50. The Elixir, the recipe's
		// result, heals its user by 200 and is crafted from one Tonic.
		Item tonic = NewItem(library, "Tonic", ItemTargetType.TargetParty, ItemAttributeType.Heal, 50);
		NewItem(library, "Feather", ItemTargetType.TargetParty, ItemAttributeType.Resurrect, 50);
		var recipe = GameResources.Child<CraftRecipe>(library, "Recipe-Elixir");
		recipe.resultingItem = NewItem(library, "Elixir", ItemTargetType.TargetSelf, ItemAttributeType.Heal, 200);
		recipe.ingredients.Add(tonic);
		CraftRecipeStorage.Instance.recipes.Add(recipe);

		var prefabs = new GameObject("ItemPrefabs");
		prefabs.SetActive(false);
		// The use-item row prefab carries its own button, with icon and label children.
		var row = GameResources.Child<UseItemListPrefab>(prefabs, "UseItemRow");
		row.gameObject.AddComponent<JalririaSimpleButton>();
		row.icon = GameResources.Child<UISprite>(row.gameObject, "Icon");
		row.label = GameResources.Child<UILabel>(row.gameObject, "Label");

		var use = Screen<PlayerUseItemScreen>(screens, "Panel-PlayerUseItem", PanelStates.UseItem);
		var scroll = GameResources.Child<UIScrollView>(use.gameObject, "ScrollView");
		scroll.gameObject.AddComponent<UIPanel>().viewSize = new Vector2(300, 300);
		var slider = GameResources.Child<UISlider>(use.gameObject, "Slider");
		slider.foregroundWidget = GameResources.Child<UISprite>(slider.gameObject, "Foreground");
		slider.thumb = GameResources.Child<UISprite>(slider.gameObject, "Thumb").transform;
		slider.thumb.gameObject.AddComponent<Collider>();
		// The slider doubles as the scroll view's vertical scroll bar.
		scroll.verticalScrollBar = slider;
		// These fields are private, so each SetField name must match its field on
		// PlayerUseItemScreen exactly.
		SetField(use, "_listItemPrefab", row.gameObject);
		SetField(use, "_nest", Node(scroll.gameObject, "Nest"));
		SetField(use, "_bg", GameResources.Child<UISprite>(use.gameObject, "Bg").gameObject);
		SetField(use, "_scrollView", scroll);
		SetField(use, "_slider", slider);
		SetField(use, "_centerOn", scroll.gameObject.AddComponent<UICenterOnChild>());

		// NullState keeps this screen out of ScreenHelper's panels, though it is still created
		// hidden under the screens.
		var choose = Screen<PlayerChooseTarget>(screens, "Panel-PlayerChooseTarget", PanelStates.NullState);
		choose.label = GameResources.Child<UILabel>(choose.gameObject, "Label");
		var battle = Screen<PlayerBattleScreen>(screens, "Panel-PlayerBattle", PanelStates.BattleMode);
		battle.useItemsButton = GameResources.Child<JalririaSimpleButton>(battle.gameObject, "UseItems");
		battle.bar = Node(battle.gameObject, "Bar");
		battle.partyButtons = new JalririaSimpleButton[4];
		battle.enemyButtons = new JalririaSimpleButton[4];
		// Each index is boxed into the call's arguments at once, so the four buttons keep their
		// own 0 to 3. The buttons sit under the choose-target screen but are stored on the battle
		// screen.
		for (int i = 0; i < 4; i++)
		{
			(battle.partyButtons[i] = GameResources.Child<JalririaSimpleButton>(choose.gameObject, "Player" + i)).SetClickDelegate("ChoosePlayer", choose, i);
			(battle.enemyButtons[i] = GameResources.Child<JalririaSimpleButton>(choose.gameObject, "Monster" + i)).SetClickDelegate("ChooseMonster", choose, i);
		}
		var sheet = Screen<PlayerSheet>(screens, "Panel-PlayerSheet", PanelStates.CharacterSheet);
		sheet.useItemButton = GameResources.Child<JalririaSimpleButton>(sheet.gameObject, "UseItem").gameObject;
		sheet.hpLabel = GameResources.Child<UILabel>(sheet.gameObject, "HP");
		// Both buttons start item use for the player whose sheet is shown.
		UIEventListener.VoidDelegate useItem = _ => ((PlayerCharacter)GameManager.Instance.players[sheet.playerIndex]).StartUseItem();
		// The shared handler reads sheet.playerIndex at click time and casts that player to
		// PlayerCharacter.
		UIEventListener.Get(sheet.useItemButton).onClick = useItem;
		UIEventListener.Get(battle.useItemsButton.gameObject).onClick = useItem;

		// The dark forest's terrain, shown by the battle screen's icon and description panel.
		var terrain = GameResources.Child<TerrainEffectHud>(battle.gameObject, "TerrainEffect");
		// places[1] is the Forest built in Library, so the "Sand Storm" effect becomes a child of
		// that place's object.
		terrain.terrainEffect = GameResources.Child<TerrainEffect>(GameLibrary.Instance.places[1].gameObject, "Sand Storm");
		terrain.icon = GameResources.Child<UISprite>(terrain.gameObject, "Icon");
		// Clicking the icon toggles the description, which starts hidden.
		UIEventListener.Get(terrain.icon.gameObject).onClick = _ => terrain.ToggleDescriptionContainer();
		terrain.descriptionContainer = Node(terrain.gameObject, "Description");
		terrain.descriptionContainer.SetActive(false);
		terrain.nameLabel = GameResources.Child<UILabel>(terrain.descriptionContainer, "Name");
		terrain.descriptionLabel = GameResources.Child<UILabel>(terrain.descriptionContainer, "Text");
		var description = terrain.descriptionContainer.AddComponent<TerrainEffectDescription>();
		// The description's private manager field points back at the HUD.
		SetField(description, "manager", terrain);
		description.buttonsBG = GameResources.Child<UISprite>(terrain.descriptionContainer, "ButtonsBg").gameObject;
		description.controllerBG = GameResources.Child<UISprite>(terrain.descriptionContainer, "ControllerBg").gameObject;

		// The stash screen's inventory grid, and the other screens the grid forwards hover to.
		var slot = GameResources.Child<SlotRefHelper>(prefabs, "Slot");
		slot.background = GameResources.Child<UISprite>(slot.gameObject, "Bg");
		slot.foreground = GameResources.Child<UISprite>(slot.gameObject, "Icon");
		// The slot icon gets a collider and a button of its own.
		slot.foreground.gameObject.AddComponent<Collider>();
		slot.foreground.gameObject.AddComponent<JalririaSimpleButton>();
		slot.unique = GameResources.Child<UISprite>(slot.gameObject, "Unique");
		slot.label = GameResources.Child<UILabel>(slot.gameObject, "Count");
		var stash = Screen<PlayerStash>(screens, "Panel-PlayerStash", PanelStates.Stash);
		var grid = stash.inventory = GameResources.Child<PartyInventory>(stash.gameObject, "Inventory");
		grid.stashSlotPrefab = slot.gameObject;
		grid.stashSlotsPerLine = 6;
		grid.stashSlotOffset = new Vector3(40, -40, 0);
		grid.itemHighlight = GameResources.Child<UISprite>(grid.gameObject, "Highlight");
		grid.itemHighlight.gameObject.AddComponent<UISpriteAnimation>();
		// These two are registered for their panel states, with no fields of their own set.
		Screen<PlayerSheetWide>(screens, "Panel-PlayerSheetWide", PanelStates.PlayerSheetWide);
		Screen<NewShopScreenWide>(screens, "Panel-NewShopWide", PanelStates.ShopWide);

		var listBox = GameResources.Child<ListBox>(prefabs, "ListBox");
		listBox.title = GameResources.Child<UILabel>(listBox.gameObject, "Title");
		listBox.itemHolder = Node(listBox.gameObject, "Items").transform;
		var listRow = GameResources.Child<ListBoxButton>(prefabs, "ListBoxRow");
		listRow.bg = listRow.gameObject.AddComponent<UISprite>();
		listRow.button = listRow.gameObject.AddComponent<JalririaSimpleButton>();
		listRow.icon = GameResources.Child<UISprite>(listRow.gameObject, "Icon");
		listRow.label = GameResources.Child<UILabel>(listRow.gameObject, "Label");
		listRow.progressLabel = GameResources.Child<UILabel>(listRow.gameObject, "Progress");
		listRow.iconAnim = GameResources.Child<UISprite>(listRow.gameObject, "Glow").gameObject.AddComponent<UISpriteAnimation>();
		listRow.iconAnim.enabled = false;
		listBox.buttonPrefab = listRow.gameObject;
		// Built with the same child names as the "ItemStatsRow" in GameResources.
		var stats = GameResources.Child<ItemStatsDisplay>(prefabs, "ItemStats");
		stats.icon = GameResources.Child<UISprite>(stats.gameObject, "Icon");
		stats.itemName = GameResources.Child<UILabel>(stats.gameObject, "Name");
		stats.description = GameResources.Child<UILabel>(stats.gameObject, "Description");

		var daily = Screen<DailyChallengeScreen>(screens, "Panel-DailyChallenge", PanelStates.DailyChallenge);
		daily.listBoxPrefab = listBox.gameObject;
		daily.itemStatsDisplayPrefab = stats.gameObject;
		daily.itemStatsDisplayPosition = new Vector3(200, 0, 0);
		daily.descriptionParent = Node(daily.gameObject, "Description");
		daily.descriptionLine1 = GameResources.Child<UILabel>(daily.descriptionParent, "Line1");
		daily.descriptionLine2 = GameResources.Child<UILabel>(daily.descriptionParent, "Line2");
		daily.claimButton = GameResources.Child<JalririaSimpleButton>(daily.gameObject, "Claim");
		// The claim button calls Claim on the daily screen, and the Close button below is wired
		// the same way.
		daily.claimButton.SetClickDelegate("Claim", daily);
		daily.claimLabel = GameResources.Child<UILabel>(daily.claimButton.gameObject, "Label");
		Button(daily.gameObject, "Close", "Close", daily);
		// Woken once, so its handlers count the game's events before the screen is first shown.
		daily.gameObject.SetActive(true);
		// Deactivated right after its first wake, so it stays hidden until it is shown.
		daily.gameObject.SetActive(false);
	}

	static Item NewItem(GameObject library, string id, ItemTargetType target, ItemAttributeType effect, int value)
	{
		var item = GameResources.Child<Item>(library, id);
		// Unlike the library's lowercased ids, these items use their id unchanged as item id,
		// sparks_itemId and sprite, so "Tonic" stays "Tonic".
		item.itemId = item.sparks_itemId = item.SpriteName = id;
		item.ItemType = ItemType.Usable;
		item.TargetType = target;
		item.UsableInsideBattle = item.UsableOutsideBattle = true;
		// Each item has one attribute with its amount; Tonic carries Heal 50.
		item.Attributes.Add(new ItemAttribute { type = effect, value = value });
		GameLibrary.Instance.items.Add(item);
		return item;
	}

	static T Screen<T>(ScreenHelper screens, string name, PanelStates state) where T : Component
	{
		var go = new GameObject(name);
		// The object is inactive before the component is added, so the screen's Awake waits until
		// the panel is first activated.
		go.SetActive(false);
		go.transform.SetParent(screens.transform);
		if (state != PanelStates.NullState)
			screens.panels.Add(new ScreenHelper.Panel { state = state, screen = go });
		return go.AddComponent<T>();
	}

	static T StoreButton<T>(GameObject prefabs, string name, int width) where T : GetGoldButton
	{
		var button = GameResources.Child<T>(prefabs, name);
		button.background = button.gameObject.AddComponent<UISprite>();
		button.background.width = width;
		button.background.height = 60;
		button.icon = GameResources.Child<UISprite>(button.gameObject, "Icon");
		button.productName = GameResources.Child<UILabel>(button.gameObject, "Name");
		button.productPrice = GameResources.Child<UILabel>(button.gameObject, "Price");
		button.moreinfo = GameResources.Child<UISprite>(button.gameObject, "MoreInfo").gameObject;
		button.vipTokens = GameResources.Child<UISprite>(button.gameObject, "VIPTokens").gameObject;
		button.vipTokensLabel = GameResources.Child<UILabel>(button.vipTokens, "Label");
		button.vipTokens.SetActive(false);
		return button;
	}

	static GameObject Node(GameObject parent, string name)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent.transform);
		return go;
	}

	// A private field, as a level designer sets it on the component.
	public static void SetField(object target, string field, object value)
	{
		// GetField with these flags finds only private fields declared on the target's own runtime
		// type, not those of its base classes. A wrong name returns null, and the call then
		// throws.
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	}
}
