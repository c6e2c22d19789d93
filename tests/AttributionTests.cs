/*
 * Tests for start-up attribution and the testersc component. The first test writes an attribution
 * JSON into the data folder, points GAME_ATTRIBUTION at it and listens to FriendCodeRedeemed. Its
 * finally block removes both, so later tests start with no attribution and no stray listener.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class AttributionTests
{
	[Fact]
	public void TheInstallsAttributionRedeemsItsFriendCodeOnceAtStart()
	{
		var path = Path.Combine(TestScene.NewDataFolder(), "attribution.json");
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllText(path, "{\"conversion_data\":{\"af_dp\":\"game://open?redeem_code=XY\"},\"deep_link\":{\"redeem_code\":\"XY\"}}");
		var redeemed = new List<string>();
		Action<string, string, bool, string> listener = (code, friend, sent, source) => redeemed.Add(code + " " + sent + " " + source);
		StatsCenter.FriendCodeRedeemed += listener;
		Environment.SetEnvironmentVariable("GAME_ATTRIBUTION", path);
		try
		{
			TestScene.Start();
			// Nothing is redeemed during Start itself; the two events arrive within the next two
			// frames.
			Assert.Empty(redeemed);
			Engine.Step(2);

			// The install event is the only one with sent true, so the code is redeemed once; the
			// deep link repeats it with sent false.
			Assert.Equal(new[] { "XY True install", "XY False deeplink" }, redeemed);
			Assert.Equal("XY", AppsFlyerTrackerCallbacks.friendCodeDeepLink);
			// The stored conversion data is the inner object's raw JSON, not the whole file.
			Assert.Equal("{\"af_dp\":\"game://open?redeem_code=XY\"}", AppsFlyerTrackerCallbacks.conversionDataString);
		}
		finally
		{
			Environment.SetEnvironmentVariable("GAME_ATTRIBUTION", null);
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
			// The five leading characters are skipped and the rest is parsed as JSON. The campaign
			// value is logged as an error, which the stub's Debug writes to stderr with an "Error:
			// " prefix.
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
