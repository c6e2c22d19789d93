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
		managers.AddComponent<ChatManager>();
		managers.AddComponent<ControllerSelector>();
		managers.AddComponent<ColorStorage>();
		managers.AddComponent<CraftRecipeStorage>();
		GameManager.Instance.monsterManager = managers.AddComponent<MonsterManager>();
		new GameObject("Screens").AddComponent<ScreenHelper>();
		ItemScreens(ScreenHelper.Instance);
		return managers;
	}

	// The usable items and a recipe of the library; the use-item screen with the battle, sheet and
	// target screens it works with; the daily challenge screen with its list box and reward display.
	static void ItemScreens(ScreenHelper screens)
	{
		var library = new GameObject("ItemLibrary");
		Item potion = NewItem(library, "Potion", ItemTargetType.TargetParty, ItemAttributeType.Heal, 50);
		NewItem(library, "Feather", ItemTargetType.TargetParty, ItemAttributeType.Resurrect, 1);
		var recipe = GameResources.Child<CraftRecipe>(library, "Recipe-Elixir");
		recipe.resultingItem = NewItem(library, "Elixir", ItemTargetType.TargetSelf, ItemAttributeType.Heal, 200);
		recipe.ingredients.Add(potion);
		CraftRecipeStorage.Instance.recipes.Add(recipe);

		var prefabs = new GameObject("ItemPrefabs");
		prefabs.SetActive(false);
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
		scroll.verticalScrollBar = slider;
		SetField(use, "_listItemPrefab", row.gameObject);
		SetField(use, "_nest", Node(scroll.gameObject, "Nest"));
		SetField(use, "_bg", GameResources.Child<UISprite>(use.gameObject, "Bg").gameObject);
		SetField(use, "_scrollView", scroll);
		SetField(use, "_slider", slider);
		SetField(use, "_centerOn", scroll.gameObject.AddComponent<UICenterOnChild>());

		var choose = Screen<PlayerChooseTarget>(screens, "Panel-PlayerChooseTarget", PanelStates.NullState);
		choose.label = GameResources.Child<UILabel>(choose.gameObject, "Label");
		var battle = Screen<PlayerBattleScreen>(screens, "Panel-PlayerBattle", PanelStates.BattleMode);
		battle.useItemsButton = GameResources.Child<JalririaSimpleButton>(battle.gameObject, "UseItems");
		battle.bar = Node(battle.gameObject, "Bar");
		battle.partyButtons = new JalririaSimpleButton[4];
		battle.enemyButtons = new JalririaSimpleButton[4];
		for (int i = 0; i < 4; i++)
		{
			(battle.partyButtons[i] = GameResources.Child<JalririaSimpleButton>(choose.gameObject, "Player" + i)).SetClickDelegate("ChoosePlayer", choose, i);
			(battle.enemyButtons[i] = GameResources.Child<JalririaSimpleButton>(choose.gameObject, "Monster" + i)).SetClickDelegate("ChooseMonster", choose, i);
		}
		var sheet = Screen<PlayerSheet>(screens, "Panel-PlayerSheet", PanelStates.CharacterSheet);
		sheet.useItemButton = GameResources.Child<JalririaSimpleButton>(sheet.gameObject, "UseItem").gameObject;
		sheet.hpLabel = GameResources.Child<UILabel>(sheet.gameObject, "HP");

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
		daily.claimButton.SetClickDelegate("Claim", daily);
		daily.claimLabel = GameResources.Child<UILabel>(daily.claimButton.gameObject, "Label");
	}

	static Item NewItem(GameObject library, string id, ItemTargetType target, ItemAttributeType effect, int value)
	{
		var item = GameResources.Child<Item>(library, id);
		item.itemId = item.sparks_itemId = item.SpriteName = id;
		item.ItemType = ItemType.Usable;
		item.TargetType = target;
		item.UsableInsideBattle = item.UsableOutsideBattle = true;
		item.Attributes.Add(new ItemAttribute { type = effect, value = value });
		GameLibrary.Instance.items.Add(item);
		return item;
	}

	// An inactive screen under the screens, woken when its panel state (if any) first shows it.
	static T Screen<T>(ScreenHelper screens, string name, PanelStates state) where T : Component
	{
		var go = new GameObject(name);
		go.SetActive(false);
		go.transform.SetParent(screens.transform);
		if (state != PanelStates.NullState)
			screens.panels.Add(new ScreenHelper.Panel { state = state, screen = go });
		return go.AddComponent<T>();
	}

	static GameObject Node(GameObject parent, string name)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent.transform);
		return go;
	}

	static void SetField(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	}
}
