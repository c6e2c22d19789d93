using System;
using System.Collections.Generic;
using System.Diagnostics;
using TapjoyUnity.Internal;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ComponentsTests
{
	[Fact]
	public void TheTumbleweedRollsAcrossAtOneOfItsHeightsFacingItsWay()
	{
		TestScene.NewDataFolder();
		TestScene.Start();
		var go = new GameObject("Tumbleweed");
		go.SetActive(false);
		var sprite = go.AddComponent<UISprite>();
		var weed = go.AddComponent<Desert_TumbleWeedScript>();
		MainScene.SetField(weed, "_rollDelay", new Vector2(1, 1));
		MainScene.SetField(weed, "_rollTime", new Vector2(2, 2));
		MainScene.SetField(weed, "_yPositions", new[] { -40 });
		go.SetActive(true);
		Engine.Advance(2f);
		Assert.Equal(-40f, go.transform.localPosition.y);
		Assert.InRange(go.transform.localPosition.x, -20f, 20f);
		Engine.Advance(1.5f);
		float x = go.transform.localPosition.x;
		Assert.Equal(330f, Math.Abs(x), 3);
		Assert.Equal(x < 0 ? UIBasicSprite.Flip.Nothing : UIBasicSprite.Flip.Horizontally, sprite.flip);
	}

	[Fact]
	public void SceneEventsReachTheAdSdkHooksOnceHoweverManyInitObjectsWake()
	{
		TestScene.NewDataFolder();
		TestScene.Start();
		new GameObject("TapjoyInit").AddComponent<TapjoyUnityInit>();
		new GameObject("TapjoyInit").AddComponent<TapjoyUnityInit>();
		string scene = "Dungeon" + Guid.NewGuid().ToString("N");
		SceneManager.LoadScene(scene);
		var loaded = UnityDependency.Sent.FindAll(x => x.Contains(scene) && x.Contains("sceneLoaded"));
		Assert.Equal("{\"type\":\"sceneLoaded\",\"user\":\"\",\"scene\":{\"isValid\":true,\"buildIndex\":0,\"name\":\"" + scene + "\",\"path\":\"Assets/" + scene
			+ ".unity\"},\"mode\":0,\"active\":\"" + scene + "\",\"loaded\":[\"" + scene + "\"]}", Assert.Single(loaded));
	}

	[Fact]
	public void ADungeonEventsCloneSharesNoListOrChatWithIt()
	{
		var ev = new DungeonEvent { dungeonEventType = DungeonEventType.Option, DECID = 4, source = DRESource.Quest, stacked = "s" };
		ev.dungeonEvents.Add(new DungeonSubEvent { dungeonRewardType = DungeonRewardType.Gold, eventAttribute1 = "50", chats = { new Chat() } });
		ev.eventChats.Add(new Chat());
		ev.randomizedEventChats.Add(new List<Chat> { new Chat() });
		ev.eventOptions.Add("Open");
		ev.subEventCounts.Add(2);
		var copy = ev.Clone();
		Assert.NotSame(ev.dungeonEvents[0], copy.dungeonEvents[0]);
		Assert.NotSame(ev.dungeonEvents[0].chats[0], copy.dungeonEvents[0].chats[0]);
		Assert.NotSame(ev.eventChats[0], copy.eventChats[0]);
		Assert.NotSame(ev.randomizedEventChats[0][0], copy.randomizedEventChats[0][0]);
		Assert.NotSame(ev.eventOptions, copy.eventOptions);
		Assert.Equal((DungeonEventType.Option, "50", true, "Open", 2, 4, DRESource.Quest, "s"), (copy.dungeonEventType, copy.dungeonEvents[0].eventAttribute1,
			copy.dungeonEvents[0].HasReward, copy.eventOptions[0], copy.subEventCounts[0], copy.DECID, copy.source, copy.stacked));
	}

	[Fact]
	public void SlowdownHoldsEachFrameAndACharmsPrefixIsItsLocalisedName()
	{
		TestScene.NewDataFolder();
		TestScene.Start();
		new GameObject("Slowdown").AddComponent<Slowdown>().milliseconds = 30;
		var watch = Stopwatch.StartNew();
		Engine.Step(3);
		Assert.True(watch.ElapsedMilliseconds >= 90);
		var charm = new GameObject("Charm").AddComponent<NewCharm>();
		charm.NameKey = "FieryCharm";
		Assert.Equal("Fiery", charm.Prefix);
	}
}
