using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class AttributionTests
{
	[Fact]
	public void ConversionDataAndDeepLinksRedeemFriendCodesOnce()
	{
		TestScene.NewDataFolder();
		TestScene.Start();
		var redeemed = new List<string>();
		Action<string, string, bool, string> listener = (code, friend, sent, source) => redeemed.Add(code + " " + sent + " " + source);
		StatsCenter.FriendCodeRedeemed += listener;
		try
		{
			var callbacks = GameObject.Find("AppsFlyerTrackerCallbacks");
			callbacks.SendMessage("didReceiveConversionData", "{\"af_dp\":\"game://open?redeem_code=XY\"}");
			callbacks.SendMessage("onAppOpenAttribution", "{\"redeem_code\":\"AB\"}");
			Assert.Empty(redeemed);
			Engine.Step();
			callbacks.SendMessage("onAppOpenAttribution", "{\"redeem_code\":\"AB\"}");
			Engine.Step();

			Assert.Equal(new[] { "XY True install", "AB True deeplink", "AB False deeplink" }, redeemed);
			Assert.Equal("AB", AppsFlyerTrackerCallbacks.friendCodeDeepLink);
			Assert.Equal("{\"af_dp\":\"game://open?redeem_code=XY\"}", AppsFlyerTrackerCallbacks.conversionDataString);
		}
		finally
		{
			StatsCenter.FriendCodeRedeemed -= listener;
		}
	}

	[Fact]
	public void TestersDecodesTheCampaignAfterFivePrefixCharacters()
	{
		TestScene.NewDataFolder();
		TestScene.Start();
		var errors = new StringWriter();
		var stderr = Console.Error;
		Console.SetError(errors);
		try
		{
			new GameObject("Tester").AddComponent<testersc>().aaa = "xxxxx{\"campaign\":\"spring_sale\"}";
			Engine.Step();
		}
		finally
		{
			Console.SetError(stderr);
		}
		Assert.Contains("Error: spring_sale", errors.ToString());
	}
}
