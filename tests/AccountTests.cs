/*
 * Tests that drive the account flow through its panels. Each test starts the scene on a fresh or
 * reused data folder, clicks buttons with UICamera.Notify and steps the engine so each click's
 * effects land. It then checks which panels are active, what was printed, and what was written to
 * the shared save file and PlayerPrefs. Restart keeps the folder, so choices saved on disk carry
 * over to the next start.
 */
using System;
using System.IO;
using SaveData;
using UnityEngine;
using Xunit;

public class AccountTests
{
	/// <summary>
	/// A fresh data folder holds no accepted policy, so the privacy panel is the first thing shown.
	/// </summary>
	static AccountHelper StartWithPrivacyDocument()
	{
		TestScene.NewDataFolder();
		return Restart();
	}

	// A start on the same data folder.
	static AccountHelper Restart()
	{
		TestScene.Start();
		// One step lets the start-up messages run before the lookup. FindObjectOfType gives null
		// if no active AccountHelper exists.
		Engine.Step();
		return UnityEngine.Object.FindObjectOfType<AccountHelper>();
	}

	static void Click(GameObject panel, string button)
	{
		UICamera.Notify(panel.transform.Find(button).gameObject, "OnClick", null);
		// Five frames let work that the click starts on later frames finish before the caller
		// asserts.
		Engine.Step(5);
	}

	static void Submit(GameObject panel, string email, string password)
	{
		panel.transform.Find("Email").GetComponent<UIInput>().value = email;
		panel.transform.Find("Password").GetComponent<UIInput>().value = password;
		Click(panel, "OK");
	}

	// A first start where the player accepts the policy and registers from the login choice.
	static AccountHelper Register(string email, string password)
	{
		var helper = StartWithPrivacyDocument();
		Click(helper.privacy, "Accept");
		Click(helper.loginOptions, "Log in");
		Click(helper.login, "Register");
		Submit(helper.register, email, password);
		return helper;
	}

	static string Printed(Action action)
	{
		// Debug.Log writes to Console.Out, so an OpenURL call shows up here as an "OpenURL: "
		// line. The finally block puts the old writer back even if the action throws.
		var console = Console.Out;
		var printed = new StringWriter();
		Console.SetOut(printed);
		try { action(); }
		finally { Console.SetOut(console); }
		return printed.ToString();
	}

	[Fact]
	public void AcceptingThePrivacyPolicyTwiceKeepsOneVersionOnDisk()
	{
		var helper = StartWithPrivacyDocument();
		var accepted = new AsyncValue<bool>();
		AccountHelper.ShowPrivacy(accepted);
		Assert.True(helper.privacy.activeSelf);
		Assert.Contains("OpenURL: https://legal.example.com/steam/en/privacy/1", Printed(helper.Privacy_Policy_Pressed));
		helper.Privacy_Accepted_Pressed();
		// A second accept must not add another entry: the shared file must still hold exactly one
		// privacy-version limit.
		helper.Privacy_Accepted_Pressed();
		Assert.True(accepted.done);
		Assert.False(helper.privacy.activeSelf);
		Assert.Equal(new[] { "lastPrivacyVersion_1" }, FileFunctions.ReadFromFile<General>(SaveManager.SharedFileName).Limits);
	}

	[Fact]
	public void ThePolicyLinkFallsBackWhenTheDocumentUrlIsNotAbsolute()
	{
		var helper = StartWithPrivacyDocument();
		// A relative document URL must not be opened; the printed OpenURL must show the fallback
		// policy address instead.
		PopsTelemetry.Instance.privacy.url = "privacy.html";
		Assert.Contains("OpenURL: https://legal.publisher.example/privacy?locale=en", Printed(helper.Privacy_Policy_Pressed));
	}

	[Fact]
	public void TheFirstStartShowsThePrivacyPolicyThenTheLoginChoiceAndALaterStartOnlyTheLoginChoice()
	{
		var helper = StartWithPrivacyDocument();
		Assert.True(helper.privacy.activeSelf);
		Assert.False(helper.loginOptions.activeSelf);
		Assert.Equal("https://legal.example.com/steam/en/privacy/1, version 1", GameManager.Instance.privacyDocument.text);
		Click(helper.privacy, "Accept");
		Assert.True(helper.loginOptions.activeSelf);

		// The restart reuses the folder, so the acceptance saved on disk skips the privacy panel
		// and only the login choice shows.
		helper = Restart();
		Assert.False(helper.privacy.activeSelf);
		Assert.True(helper.loginOptions.activeSelf);
	}

	[Fact]
	public void RegisteringAndLoggingInFromThePanelsStoreTheAccountAndAWrongPasswordStoresNothing()
	{
		var helper = Register("ann@example.com", "pw");
		Assert.False(helper.loginOptions.activeSelf);
		Assert.NotNull(FileFunctions.ReadAccount());
		Assert.True(FileFunctions.ReadFromFile<General>(SaveManager.SharedFileName).ParadoxAccount.AccountSet);

		// Deleting the stored account key and saving means the next start has no account, which is
		// why ReadAccount is null after the wrong password.
		PlayerPrefs.DeleteKey("AccountData");
		PlayerPrefs.Save();
		helper = Restart();
		Click(helper.loginOptions, "Log in");
		Submit(helper.login, "ann@example.com", "wrong");
		var popup = UnityEngine.Object.FindObjectOfType<PopupAlert>();
		// A wrong password must leave the login panel open, show this popup and store no account;
		// Ok closes the popup before the retry.
		Assert.Equal("Wrong email or password for ann@example.com", popup._textLabel.text);
		Assert.True(helper.login.activeInHierarchy);
		Assert.Null(FileFunctions.ReadAccount());
		popup.Ok();
		Submit(helper.login, "ann@example.com", "pw");
		Assert.False(helper.loginOptions.activeSelf);
		Assert.NotNull(FileFunctions.ReadAccount());
	}

	[Fact]
	public void CloudClearTwiceAfterALoginDeletesTheAccountsCloudFileEachTime()
	{
		Register("ann@example.com", "pw");
		// The cloud file sits under a folder named by the account's GUID, so this path is only
		// known after registering.
		var file = Path.Combine(Application.persistentDataPath, "cloud", PopsTelemetry.Instance.pops.AccountGuidRetrieve(), "cloudsave.bin");
		ScreenHelper.Instance.Trigger(PanelStates.Cheats);
		for (int i = 0; i < 2; i++)
		{
			// The file is written again on each pass because the previous pass expects it to be
			// gone; the second pass shows that clearing works more than once.
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllText(file, "save");
			ScreenHelper.Instance.GetScreen<CheatsScreen>("Panel-Cheats").codeField.value = "cloud=clear";
			Input.Press(KeyCode.Return);
			Engine.Step(5);
			UnityEngine.Object.FindObjectOfType<PopupAlert>().Ok();
			Assert.False(File.Exists(file));
		}
	}
}
