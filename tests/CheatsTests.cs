/*
 * Tests for the cheat console. Start opens its panel on a fresh data folder. Redeem types a code,
 * presses Return, steps two frames and reads then closes the one result popup, so each test reads
 * results as plain strings.
 */
using System.IO;
using System.Linq;
using SaveData;
using UnityEngine;
using Xunit;

public class CheatsTests
{
	static void Start()
	{
		TestScene.NewDataFolder();
		TestScene.Start();
		ScreenHelper.Instance.Trigger(PanelStates.Cheats);
	}

	// Types the code into the console, presses Accept and returns the popup's title and text, closing it.
	static string Redeem(string code)
	{
		ScreenHelper.Instance.GetScreen<CheatsScreen>("Panel-Cheats").codeField.value = code;
		Input.Press(KeyCode.Return);
		Engine.Step(2);
		// SingleOrDefault throws if more than one alert is open, so a popup left over from an
		// earlier code fails the test; null means the code showed none.
		var popup = Object.FindObjectsOfType<PopupAlert>().SingleOrDefault();
		if (popup == null)
			return null;
		// The popup is closed before its labels are read, so the next Redeem finds only its own
		// popup; the text stays readable on the closed object.
		popup.Ok();
		return popup._titleLabel.text + ": " + popup._textLabel.text;
	}

	[Fact]
	public void GoldSetsTheTotalAndItemAddsTheCountedItem()
	{
		Start();
		SaveManager.Instance.SharedSave.Gold = 120;
		// The gold code sets the total rather than adding to it: 120 becomes 500.
		Assert.Equal("Code redeemed: You now have 500 gold.", Redeem("gold=500"));
		Assert.Equal(500, SaveManager.Instance.SharedSave.Gold);

		// The short name "sw" must still resolve to the Sword item, with a count of 3.
		Assert.Equal("Code redeemed: Your cheat has been used, enjoy.", Redeem("item=sw=3"));
		Assert.Equal(3, GameManager.Instance.itemInventory[GameLibrary.Instance.items.Find(X => X.name == "Sword")]);

		var cheats = ScreenHelper.Instance.GetScreen<CheatsScreen>("Panel-Cheats");
		cheats.codeField.value = "gold=900";
		UICamera.Notify(cheats.leftSide.transform.Find("Redeem").gameObject, "OnClick", null);
		// The Redeem button applies the code at once, with no engine step, unlike the Return path
		// in Redeem.
		Assert.Equal(900, SaveManager.Instance.SharedSave.Gold);
	}

	[Fact]
	public void TapjoyContentArrivesOnALaterFrameAndShowsOnce()
	{
		Start();
		var log = new StringWriter();
		var stdout = System.Console.Out;
		System.Console.SetOut(log);
		try
		{
			var buttons = ScreenHelper.Instance.GetScreen<CheatsScreen>("Panel-Cheats").leftSide.transform;
			System.Action<string> click = name => UICamera.Notify(buttons.Find(name).gameObject, "OnClick", null);
			click("Tapjoy content");
			click("Tapjoy show");
			Engine.Step();
			click("Tapjoy show");
			click("Tapjoy show");
		}
		finally
		{
			System.Console.SetOut(stdout);
		}
		// The first show comes before content has arrived, so it finds none. After one step the
		// content is ready and shows once, and the third show finds none again.
		Assert.Equal(new[] { "content requested", "no content", "content ready", "showing content", "no content" },
			log.ToString().Split('\n').Where(l => l.StartsWith("Tapjoy: ")).Select(l => l.Substring(8, l.IndexOf(" for ") - 8)));
	}

	[Fact]
	public void TheStickSelectsAButtonThatAcceptOnAnEmptyCodePresses()
	{
		Start();
		// Pushing the stick down for one frame selects a button; Return with an empty code presses
		// it, which fills the nest with one button per place.
		Input.SetAxis("Vertical", -1f);
		Engine.Step();
		Input.SetAxis("Vertical", 0f);
		Input.Press(KeyCode.Return);
		Engine.Step();
		var places = ScreenHelper.Instance.GetScreen<CheatsScreen>("Panel-Cheats").nest.GetComponentsInChildren<JalririaSimpleButton>();
		Assert.Equal(GameLibrary.Instance.places.Count, places.Length);
	}

	[Fact]
	public void LevelSavesThePartyAndWhatTheConsoleSetIsThereAfterQuitAndASecondStart()
	{
		Start();
		Redeem("gold=750");
		Redeem("level=7");
		Assert.All(GameManager.Instance.players.Values, X => Assert.Equal(7, X.Level));
		var saved = FileFunctions.ReadFromFile<Campaign>(SaveManager.Instance.CampaignSave.fileName);
		// The level code saves the campaign at once, so the file already holds both party
		// characters at level 7 before Quit.
		Assert.Equal(new[] { 7, 7 }, saved.TableCharacters.ConvertAll(X => X.Level));
		Redeem("item=sword=3");
		Application.Quit();

		// The second start reuses the folder; Quit saved PlayerPrefs and the saves, so gold,
		// levels and the sword count must come back.
		TestScene.Start();
		Assert.Equal(750, SaveManager.Instance.SharedSave.Gold);
		Assert.All(GameManager.Instance.players.Values, X => Assert.Equal(7, X.Level));
		Assert.Equal(3, GameManager.Instance.itemInventory[GameLibrary.Instance.items.Find(X => X.itemId == "sword")]);
	}

	[Fact]
	public void DoneMainMarksTheCampaignQuestsAndUndoneWalksPreviousQuest()
	{
		Start();
		var completed = SaveManager.Instance.CampaignSave.CompletedQuests;
		Redeem("done=main");
		Assert.Equal(new[] { "MQ01_Arrival", "MQ02_Forest", "MQ03_Finale" }, completed.OrderBy(X => X));

		Redeem("undone=MQ02");
		// Undoing MQ02 also removed MQ01, leaving only the final quest.
		Assert.Equal(new[] { "MQ03_Finale" }, completed);
	}

	[Fact]
	public void MonsterManualIncrementAndDecrementCountKills()
	{
		Start();
		Redeem("monstermanual=increment=Wolf=5");
		Redeem("monstermanual=decrement=Wolf=2");
		// 5 kills minus 2 gives 3, read back from the campaign file, so both codes save to disk.
		Assert.Equal(3, FileFunctions.ReadFromFile<Campaign>(SaveManager.Instance.CampaignSave.fileName).MonsterKills["Wolf"]);
	}

	[Fact]
	public void UnknownKeywordIsAParameterErrorAndACodeWithoutEqualsIsInvalid()
	{
		Start();
		Assert.Equal("Error: Cheat has incorrent parameter(s)", Redeem("teleport=1"));
		// An unknown keyword gives a parameter error, while a code with no "=" is rejected as
		// invalid.
		Assert.Equal("Code not redeemed: The code you entered was invalid, please try again.", Redeem("gold"));
	}

	[Fact]
	public void DlcPopupShowsItsReminderAndNoResultPopup()
	{
		Start();
		Assert.Equal("Expansions: New adventures await in the expansions: find them in the shop.", Redeem("dlcpopup=1"));
	}
}
