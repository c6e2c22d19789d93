/*
 * Checks the save layer against what it leaves on disk. Shared and campaign saves written after
 * one start are read back by the next. A packed collection of save files unpacks with its values.
 * Malformed collection streams fail with specific error codes. Account, item and config files
 * survive an engine reset, and a campaign file can be read from and deleted in another folder.
 * Each test that touches files first calls TestScene.NewDataFolder, which points GAME_DATA_PATH at
 * a new empty folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SaveData;
using Xunit;

public class SaveTests
{
	[Fact]
	public void ASecondStartReadsTheSavesTheFirstWrote()
	{
		TestScene.NewDataFolder();
		TestScene.Start();
		var saves = SaveManager.Instance;
		saves.SharedSave.Gold = 120;
		saves.SharedSave.Achievements.Progress[AchievementID.LUCKY] = 3;
		saves.SharedSave.FirstDailyChallengeCheck = new DateTime(2026, 3, 4, 5, 6, 7, DateTimeKind.Utc);
		saves.CampaignSave.CompletedQuests.Add("Q1");
		saves.CampaignSave.PlacesVisited["Town"] = 2;
		saves.SaveSharedToDisk();
		saves.SaveCampaignToDisk();

		TestScene.Start();
		var read = SaveManager.Instance;
		// The second Start builds a new SaveManager, so every value asserted below must come from
		// the files written above.
		Assert.NotSame(saves, read);
		Assert.Equal(120, read.SharedSave.Gold);
		Assert.Equal(3, read.SharedSave.Achievements.Progress[AchievementID.LUCKY]);
		Assert.Equal(new DateTime(2026, 3, 4, 5, 6, 7), read.SharedSave.FirstDailyChallengeCheck);
		Assert.Equal(new[] { "Q1" }, read.CampaignSave.CompletedQuests);
		Assert.Equal(2, read.CampaignSave.PlacesVisited["Town"]);
		// After the round trip, slot 0 of SaveGameNames names the campaign file.
		Assert.Equal(read.CampaignSave.fileName, read.SharedSave.SaveGameNames[0]);
	}

	[Fact]
	public void PackThenUnpackKeepsTheSavesAndDropsNamesWithoutCampaign()
	{
		TestScene.NewDataFolder();
		TestScene.Start();
		var saves = SaveManager.Instance;
		saves.SharedSave.HardCurrency = 7;
		// Slot 3 names a file that is left out of the pack, so unpacking drops it and only key 0
		// remains.
		saves.SharedSave.SaveGameNames[3] = "missing.bin";
		saves.CampaignSave.NewGamePlus = 2;
		saves.SaveSharedToDisk();
		saves.SaveCampaignToDisk();

		var packed = new MemoryStream();
		FileFunctions.PackFileCollection(packed, new List<string> { SaveManager.SharedFileName, saves.CampaignSave.fileName });
		var collection = FileFunctions.UnpackFileCollection(new MemoryStream(packed.ToArray()));

		Assert.Equal(7, collection.general.HardCurrency);
		Assert.Equal(2, Assert.Single(collection.campaigns).NewGamePlus);
		Assert.Equal(new[] { 0 }, collection.general.SaveGameNames.Keys);
	}

	[Fact]
	public void UnpackRejectsBadCollections()
	{
		// Each stream adds one field to the last. A wrong header gives StreamCorrupt. Version 28
		// gives SaveNewerThanGame, while 27 is accepted. The values 5, and then 1 followed by 100,
		// with no bytes behind them, give StreamCorrupt and FileLengthCorrupt.
		Assert.Equal(FileFunctions.FileCollectionException.ErrorCode.StreamCorrupt, UnpackError(w => { w.Write("other game"); }));
		Assert.Equal(FileFunctions.FileCollectionException.ErrorCode.SaveNewerThanGame, UnpackError(w => { w.Write("kopp2 save"); w.Write(28L); }));
		Assert.Equal(FileFunctions.FileCollectionException.ErrorCode.StreamCorrupt, UnpackError(w => { w.Write("kopp2 save"); w.Write(27L); w.Write(5L); }));
		Assert.Equal(FileFunctions.FileCollectionException.ErrorCode.FileLengthCorrupt, UnpackError(w => { w.Write("kopp2 save"); w.Write(27L); w.Write(1L); w.Write(100L); }));
	}

	static FileFunctions.FileCollectionException.ErrorCode UnpackError(Action<BinaryWriter> write)
	{
		var stream = new MemoryStream();
		write(new BinaryWriter(stream));
		// Rewinds the stream, because writing left the position at the end and unpacking would
		// otherwise start reading there.
		stream.Position = 0;
		return Assert.Throws<FileFunctions.FileCollectionException>(() => FileFunctions.UnpackFileCollection(stream)).errorCode;
	}

	[Fact]
	public void AccountsItemsAndConfigRoundTrip()
	{
		TestScene.NewDataFolder();
		TestScene.Start();
		FileFunctions.WriteAccount(new AccountData { AuthToken = "t1" });
		FileFunctions.WriteShadowAccount(new AccountData { AuthToken = "device" });
		new ItemJson { Items = { "{\"id\":\"sword\"}" } }.SaveitemsToDisk();
		new Config { Language = "English" }.SaveConfigToDisk();

		// No new Start follows, and only NewDataFolder changes GAME_DATA_PATH. So the reads below
		// use the same folder the writes used.
		UnityEngine.Engine.Reset();
		Assert.Equal("t1", FileFunctions.ReadAccount().AuthToken);
		Assert.Equal("device", FileFunctions.ReadShadowAccount().AuthToken);
		Assert.Equal("{\"id\":\"sword\"}", Assert.Single(FileFunctions.ReadItemsFromFile<ItemJson>("items.bin").Items));
		Assert.Equal("English", FileFunctions.ReadConfigFromFile<Config>().Language);
	}

	[Fact]
	public void SaveFilesAreDeletedAndReadFromAnotherFolder()
	{
		TestScene.NewDataFolder();
		TestScene.Start();
		var campaign = SaveManager.Instance.CampaignSave;
		campaign.SecretsFound.Add("S1");
		campaign.SaveToDisk();
		var other = Directory.CreateTempSubdirectory().FullName;
		File.Move(FileFunctions.FilePath(campaign.fileName), Path.Combine(other, campaign.fileName));

		// With the file moved away, reading from the usual folder still returns a campaign, just
		// with no secrets found.
		Assert.Empty(FileFunctions.ReadFromFile<Campaign>(campaign.fileName).SecretsFound);
		Assert.Equal("S1", Assert.Single(FileFunctions.ReadFromWrongPath<Campaign>(campaign.fileName, other).SecretsFound));
		FileFunctions.DeleteFileWithPath(campaign.fileName, other);
		Assert.False(File.Exists(Path.Combine(other, campaign.fileName)));
		// Writes the file again so that Delete has something to remove.
		campaign.SaveToDisk();
		campaign.Delete();
		Assert.False(File.Exists(FileFunctions.FilePath(campaign.fileName)));
	}
}
