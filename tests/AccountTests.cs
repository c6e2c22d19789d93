using System;
using System.IO;
using SaveData;
using UnityEngine;
using Xunit;

public class AccountTests
{
	static AccountHelper StartWithPrivacyDocument()
	{
		TestScene.NewDataFolder();
		TestScene.Start();
		Engine.Step();
		return UnityEngine.Object.FindObjectOfType<AccountHelper>();
	}

	static string Printed(Action action)
	{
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
		helper.Privacy_Accepted_Pressed();
		Assert.True(accepted.done);
		Assert.False(helper.privacy.activeSelf);
		Assert.Equal(new[] { "lastPrivacyVersion_1" }, FileFunctions.ReadFromFile<General>(SaveManager.SharedFileName).Limits);
	}

	[Fact]
	public void ThePolicyLinkFallsBackWhenTheDocumentUrlIsNotAbsolute()
	{
		var helper = StartWithPrivacyDocument();
		PopsTelemetry.Instance.privacy.url = "privacy.html";
		Assert.Contains("OpenURL: https://legal.publisher.example/privacy?locale=en", Printed(helper.Privacy_Policy_Pressed));
	}

	[Fact]
	public void ALoginEndsTheLoginChoice()
	{
		var helper = StartWithPrivacyDocument();
		var done = new AsyncValue<bool>();
		AccountHelper.ShowLoginOptions(done);
		helper.Login_ParadoxPressed();
		Assert.True(helper.login.activeSelf);
		AccountHelper.LoginSucces();
		Assert.True(done.done);
		Assert.False(helper.loginOptions.activeSelf);
	}
}
