/*
 * Turns a Campaign object into a protobuf-net stream by hand, through a TypeModel subclass split
 * across partial files. Write emits each Campaign property under a fixed field number, in
 * ascending order from 1 to 34. Zero ints, false bools and null strings, objects or lists are
 * skipped. Each list element gets its own header. Nested objects are wrapped in
 * StartSubItem/EndSubItem and handed to other Write overloads of this class. The static
 * constructor fills knownTypes, which maps each supported type to an integer; Campaign, General
 * and SaveFile share the value 2.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using ProtoBuf.Meta;
using SaveData;
using UnityEngine;

public sealed partial class SaveDataSerializer : TypeModel
{
	/// <summary>
	/// The instance must be non-null, because GetType on null throws NullReferenceException before
	/// anything is written. Fields left at their default produce no bytes, so a reader has to treat
	/// an absent field as the default value.
	/// </summary>
	private static void Write(Campaign instance, ProtoBuf.ProtoWriter dest)
	{
		// The type must match Campaign exactly. A subclass is rejected rather than written,
		// because the layout below only knows Campaign's own members, and any extra subclass data
		// would be silently dropped.
		Type type = instance.GetType();
		if (type != typeof(Campaign))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(Campaign), type);
		}
		// Example: SlotNumber 0 writes nothing for field 1, while SlotNumber 3 writes a header
		// followed by the varint 3.
		if (instance.SlotNumber != 0)
		{
			ProtoBuf.ProtoWriter.WriteFieldHeader(1, WireType.Variant, dest);
			ProtoBuf.ProtoWriter.WriteInt32(instance.SlotNumber, dest);
		}
		// LastSaved is the only field written unconditionally, since a DateTime is a value type
		// with no null or default check here. BclHelpers encodes it as a length-delimited value,
		// which is why the header uses WireType.String.
		DateTime lastSaved = instance.LastSaved;
		ProtoBuf.ProtoWriter.WriteFieldHeader(2, WireType.String, dest);
		BclHelpers.WriteDateTime(lastSaved, dest);
		// A null list and an empty list both write nothing, so the two cannot be told apart after
		// a round trip. Otherwise each Item is emitted as a separate field-3 entry rather than as
		// one packed block.
		List<Item> inventory = instance.Inventory;
		if (inventory != null)
		{
			using (List<Item>.Enumerator enumerator = inventory.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					Item item = enumerator.Current;
					ProtoBuf.ProtoWriter.WriteFieldHeader(3, WireType.String, dest);
					// The token returned by StartSubItem must be passed to EndSubItem after the
					// nested Write finishes, so that the sub-message's length prefix matches its
					// content. Calls must nest in this order.
					ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem(item, dest);
					SaveDataSerializer.Write(item, dest);
					ProtoBuf.ProtoWriter.EndSubItem(token, dest);
				}
			}
		}
		// Stash uses the same Item writer as Inventory. Only field number 4, versus 3, keeps the
		// two lists apart on the wire.
		List<Item> stash = instance.Stash;
		if (stash != null)
		{
			using (List<Item>.Enumerator enumerator = stash.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					Item item = enumerator.Current;
					ProtoBuf.ProtoWriter.WriteFieldHeader(4, WireType.String, dest);
					ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem(item, dest);
					SaveDataSerializer.Write(item, dest);
					ProtoBuf.ProtoWriter.EndSubItem(token, dest);
				}
			}
		}
		// TableCharacters and TavernCharacters (field 15) share the Character writer and are
		// distinguished solely by field number.
		List<Character> tableCharacters = instance.TableCharacters;
		if (tableCharacters != null)
		{
			using (List<Character>.Enumerator enumerator = tableCharacters.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					Character character = enumerator.Current;
					ProtoBuf.ProtoWriter.WriteFieldHeader(5, WireType.String, dest);
					ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem(character, dest);
					SaveDataSerializer.Write(character, dest);
					ProtoBuf.ProtoWriter.EndSubItem(token, dest);
				}
			}
		}
		// Booleans are written only when true, so a false flag leaves no trace in the output.
		bool introShown = instance.IntroShown;
		if (introShown)
		{
			ProtoBuf.ProtoWriter.WriteFieldHeader(6, WireType.Variant, dest);
			ProtoBuf.ProtoWriter.WriteBoolean(introShown, dest);
		}
		bool tutorialShown = instance.TutorialShown;
		if (tutorialShown)
		{
			ProtoBuf.ProtoWriter.WriteFieldHeader(7, WireType.Variant, dest);
			ProtoBuf.ProtoWriter.WriteBoolean(tutorialShown, dest);
		}
		// Only null is skipped. An empty string is still written as a header with a zero-length
		// payload.
		string place = instance.Place;
		if (place != null)
		{
			ProtoBuf.ProtoWriter.WriteFieldHeader(8, WireType.String, dest);
			ProtoBuf.ProtoWriter.WriteString(place, dest);
		}
		Quest currentQuest = instance.CurrentQuest;
		if (currentQuest != null)
		{
			ProtoBuf.ProtoWriter.WriteFieldHeader(9, WireType.String, dest);
			ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem(currentQuest, dest);
			SaveDataSerializer.Write(currentQuest, dest);
			ProtoBuf.ProtoWriter.EndSubItem(token, dest);
		}
		// Each quest name is written as its own field-10 string, in list order, so duplicates in
		// the list are preserved.
		List<string> completedQuests = instance.CompletedQuests;
		if (completedQuests != null)
		{
			using (List<string>.Enumerator enumerator = completedQuests.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					string value = enumerator.Current;
					ProtoBuf.ProtoWriter.WriteFieldHeader(10, WireType.String, dest);
					ProtoBuf.ProtoWriter.WriteString(value, dest);
				}
			}
		}
		// A null CampaingName is omitted entirely from field 11.
		string campaingName = instance.CampaingName;
		if (campaingName != null)
		{
			ProtoBuf.ProtoWriter.WriteFieldHeader(11, WireType.String, dest);
			ProtoBuf.ProtoWriter.WriteString(campaingName, dest);
		}
		int campaingDuration = instance.CampaingDuration;
		if (campaingDuration != 0)
		{
			ProtoBuf.ProtoWriter.WriteFieldHeader(12, WireType.Variant, dest);
			ProtoBuf.ProtoWriter.WriteInt32(campaingDuration, dest);
		}
		// CurrentDungeon and CurrentSecretEncounter are single optional sub-messages, written only
		// when non-null.
		Dungeon currentDungeon = instance.CurrentDungeon;
		if (currentDungeon != null)
		{
			ProtoBuf.ProtoWriter.WriteFieldHeader(13, WireType.String, dest);
			ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem(currentDungeon, dest);
			SaveDataSerializer.Write(currentDungeon, dest);
			ProtoBuf.ProtoWriter.EndSubItem(token, dest);
		}
		SecretEncounter currentSecretEncounter = instance.CurrentSecretEncounter;
		if (currentSecretEncounter != null)
		{
			ProtoBuf.ProtoWriter.WriteFieldHeader(14, WireType.String, dest);
			ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem(currentSecretEncounter, dest);
			SaveDataSerializer.Write(currentSecretEncounter, dest);
			ProtoBuf.ProtoWriter.EndSubItem(token, dest);
		}
		// These are Character entries again, this time under field 15, in the list's order.
		List<Character> tavernCharacters = instance.TavernCharacters;
		if (tavernCharacters != null)
		{
			using (List<Character>.Enumerator enumerator = tavernCharacters.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					Character character = enumerator.Current;
					ProtoBuf.ProtoWriter.WriteFieldHeader(15, WireType.String, dest);
					ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem(character, dest);
					SaveDataSerializer.Write(character, dest);
					ProtoBuf.ProtoWriter.EndSubItem(token, dest);
				}
			}
		}
		// InitialQuestCompleted appears as field 16 only when true.
		bool initialQuestCompleted = instance.InitialQuestCompleted;
		if (initialQuestCompleted)
		{
			ProtoBuf.ProtoWriter.WriteFieldHeader(16, WireType.Variant, dest);
			ProtoBuf.ProtoWriter.WriteBoolean(initialQuestCompleted, dest);
		}
		// Each dictionary entry is written as a KeyValuePair<string, int> sub-message under field
		// 17. The order on the wire follows the dictionary's enumeration order.
		Dictionary<string, int> placesVisited = instance.PlacesVisited;
		if (placesVisited != null)
		{
			using (Dictionary<string, int>.Enumerator enumerator = placesVisited.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					KeyValuePair<string, int> entry = enumerator.Current;
					ProtoBuf.ProtoWriter.WriteFieldHeader(17, WireType.String, dest);
					// The instance passed to StartSubItem is null because the entry is a struct
					// rather than an object reference. The entry itself is passed to Write on the
					// next line.
					ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem(null, dest);
					SaveDataSerializer.Write(entry, dest);
					ProtoBuf.ProtoWriter.EndSubItem(token, dest);
				}
			}
		}
		// CluesFound uses the same entry layout as PlacesVisited, under field 18.
		Dictionary<string, int> cluesFound = instance.CluesFound;
		if (cluesFound != null)
		{
			using (Dictionary<string, int>.Enumerator enumerator = cluesFound.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					KeyValuePair<string, int> entry = enumerator.Current;
					ProtoBuf.ProtoWriter.WriteFieldHeader(18, WireType.String, dest);
					ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem(null, dest);
					SaveDataSerializer.Write(entry, dest);
					ProtoBuf.ProtoWriter.EndSubItem(token, dest);
				}
			}
		}
		// Fields 19 through 22 are plain repeated strings that follow the same null-list rule as
		// CompletedQuests.
		List<string> secretsFound = instance.SecretsFound;
		if (secretsFound != null)
		{
			using (List<string>.Enumerator enumerator = secretsFound.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					string value = enumerator.Current;
					ProtoBuf.ProtoWriter.WriteFieldHeader(19, WireType.String, dest);
					ProtoBuf.ProtoWriter.WriteString(value, dest);
				}
			}
		}
		// UnlockedRecipes writes one field-20 string per entry.
		List<string> unlockedRecipes = instance.UnlockedRecipes;
		if (unlockedRecipes != null)
		{
			using (List<string>.Enumerator enumerator = unlockedRecipes.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					string value = enumerator.Current;
					ProtoBuf.ProtoWriter.WriteFieldHeader(20, WireType.String, dest);
					ProtoBuf.ProtoWriter.WriteString(value, dest);
				}
			}
		}
		// SecretEncountersCompleted writes one field-21 string per entry.
		List<string> secretEncountersCompleted = instance.SecretEncountersCompleted;
		if (secretEncountersCompleted != null)
		{
			using (List<string>.Enumerator enumerator = secretEncountersCompleted.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					string value = enumerator.Current;
					ProtoBuf.ProtoWriter.WriteFieldHeader(21, WireType.String, dest);
					ProtoBuf.ProtoWriter.WriteString(value, dest);
				}
			}
		}
		// MagazineContentProvisioned writes one field-22 string per entry.
		List<string> magazineContentProvisioned = instance.MagazineContentProvisioned;
		if (magazineContentProvisioned != null)
		{
			using (List<string>.Enumerator enumerator = magazineContentProvisioned.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					string value = enumerator.Current;
					ProtoBuf.ProtoWriter.WriteFieldHeader(22, WireType.String, dest);
					ProtoBuf.ProtoWriter.WriteString(value, dest);
				}
			}
		}
		// NewGamePlusAvailable (bool, field 23) is separate from the NewGamePlus count (int, field
		// 25), and each is skipped at its own default.
		bool newGamePlusAvailable = instance.NewGamePlusAvailable;
		if (newGamePlusAvailable)
		{
			ProtoBuf.ProtoWriter.WriteFieldHeader(23, WireType.Variant, dest);
			ProtoBuf.ProtoWriter.WriteBoolean(newGamePlusAvailable, dest);
		}
		// Each MonsterEntry becomes its own field-24 sub-message.
		List<MonsterEntry> monsterManualEntries = instance.MonsterManualEntries;
		if (monsterManualEntries != null)
		{
			using (List<MonsterEntry>.Enumerator enumerator = monsterManualEntries.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					MonsterEntry monsterEntry = enumerator.Current;
					ProtoBuf.ProtoWriter.WriteFieldHeader(24, WireType.String, dest);
					ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem(monsterEntry, dest);
					SaveDataSerializer.Write(monsterEntry, dest);
					ProtoBuf.ProtoWriter.EndSubItem(token, dest);
				}
			}
		}
		// A NewGamePlus value of 0 is omitted, so a reader must default it to 0.
		int newGamePlus = instance.NewGamePlus;
		if (newGamePlus != 0)
		{
			ProtoBuf.ProtoWriter.WriteFieldHeader(25, WireType.Variant, dest);
			ProtoBuf.ProtoWriter.WriteInt32(newGamePlus, dest);
		}
		// IsMasterEnabled appears as field 26 only when true.
		bool isMasterEnabled = instance.IsMasterEnabled;
		if (isMasterEnabled)
		{
			ProtoBuf.ProtoWriter.WriteFieldHeader(26, WireType.Variant, dest);
			ProtoBuf.ProtoWriter.WriteBoolean(isMasterEnabled, dest);
		}
		// NumPartyChanges is omitted when 0. Negative values are still written, and WriteInt32
		// encodes them as a long varint.
		int numPartyChanges = instance.NumPartyChanges;
		if (numPartyChanges != 0)
		{
			ProtoBuf.ProtoWriter.WriteFieldHeader(27, WireType.Variant, dest);
			ProtoBuf.ProtoWriter.WriteInt32(numPartyChanges, dest);
		}
		// Achievements is a single optional sub-message under field 28.
		Achievements achievements = instance.Achievements;
		if (achievements != null)
		{
			ProtoBuf.ProtoWriter.WriteFieldHeader(28, WireType.String, dest);
			ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem(achievements, dest);
			SaveDataSerializer.Write(achievements, dest);
			ProtoBuf.ProtoWriter.EndSubItem(token, dest);
		}
		// PinkTroglodytes appears as field 29 only when true.
		bool pinkTroglodytes = instance.PinkTroglodytes;
		if (pinkTroglodytes)
		{
			ProtoBuf.ProtoWriter.WriteFieldHeader(29, WireType.Variant, dest);
			ProtoBuf.ProtoWriter.WriteBoolean(pinkTroglodytes, dest);
		}
		// playthrough_id is read as it stands from the instance and skipped when null.
		string playthrough_id = instance.playthrough_id;
		if (playthrough_id != null)
		{
			ProtoBuf.ProtoWriter.WriteFieldHeader(30, WireType.String, dest);
			ProtoBuf.ProtoWriter.WriteString(playthrough_id, dest);
		}
		// LastFunnelStage is written to field 31 only when non-null.
		string lastFunnelStage = instance.LastFunnelStage;
		if (lastFunnelStage != null)
		{
			ProtoBuf.ProtoWriter.WriteFieldHeader(31, WireType.String, dest);
			ProtoBuf.ProtoWriter.WriteString(lastFunnelStage, dest);
		}
		// DungeonReward is a single optional sub-message under field 32.
		DailyDungeonReward dungeonReward = instance.DungeonReward;
		if (dungeonReward != null)
		{
			ProtoBuf.ProtoWriter.WriteFieldHeader(32, WireType.String, dest);
			ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem(dungeonReward, dest);
			SaveDataSerializer.Write(dungeonReward, dest);
			ProtoBuf.ProtoWriter.EndSubItem(token, dest);
		}
		// ItemBundles writes one field-33 string per entry.
		List<string> itemBundles = instance.ItemBundles;
		if (itemBundles != null)
		{
			using (List<string>.Enumerator enumerator = itemBundles.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					string value = enumerator.Current;
					ProtoBuf.ProtoWriter.WriteFieldHeader(33, WireType.String, dest);
					ProtoBuf.ProtoWriter.WriteString(value, dest);
				}
			}
		}
		// TimedBuffs is the last field, 34. Any new Campaign member needs a number not used above.
		List<TimedBuffSave> timedBuffs = instance.TimedBuffs;
		if (timedBuffs != null)
		{
			using (List<TimedBuffSave>.Enumerator enumerator = timedBuffs.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					TimedBuffSave timedBuffSave = enumerator.Current;
					ProtoBuf.ProtoWriter.WriteFieldHeader(34, WireType.String, dest);
					ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem(timedBuffSave, dest);
					SaveDataSerializer.Write(timedBuffSave, dest);
					ProtoBuf.ProtoWriter.EndSubItem(token, dest);
				}
			}
		}
	}

	/// <summary>
	/// This runs once, before the class is first used. Dictionary.Add throws on a repeated key, so
	/// each type can be registered only once, although several types may map to the same integer.
	/// </summary>
	static SaveDataSerializer()
	{
		SaveDataSerializer.knownTypes.Add(typeof(Campaign), 2);
		SaveDataSerializer.knownTypes.Add(typeof(General), 2);
		SaveDataSerializer.knownTypes.Add(typeof(SaveFile), 2);
		SaveDataSerializer.knownTypes.Add(typeof(ItemJson), 3);
		SaveDataSerializer.knownTypes.Add(typeof(AccountData), 4);
		SaveDataSerializer.knownTypes.Add(typeof(Config), 5);
		SaveDataSerializer.knownTypes.Add(typeof(Vector3), 6);
		SaveDataSerializer.knownTypes.Add(typeof(Item), 7);
		SaveDataSerializer.knownTypes.Add(typeof(Character), 8);
		SaveDataSerializer.knownTypes.Add(typeof(Quest), 9);
		SaveDataSerializer.knownTypes.Add(typeof(Dungeon), 10);
		SaveDataSerializer.knownTypes.Add(typeof(SecretEncounter), 11);
		SaveDataSerializer.knownTypes.Add(typeof(KeyValuePair<string, int>), 12);
		SaveDataSerializer.knownTypes.Add(typeof(MonsterEntry), 13);
		SaveDataSerializer.knownTypes.Add(typeof(Achievements), 14);
		SaveDataSerializer.knownTypes.Add(typeof(DailyDungeonReward), 15);
		SaveDataSerializer.knownTypes.Add(typeof(TimedBuffSave), 16);
		SaveDataSerializer.knownTypes.Add(typeof(KeyValuePair<int, string>), 17);
		SaveDataSerializer.knownTypes.Add(typeof(DailyChallenge), 18);
		SaveDataSerializer.knownTypes.Add(typeof(KeyValuePair<string, string>), 19);
		SaveDataSerializer.knownTypes.Add(typeof(Goodies), 20);
		SaveDataSerializer.knownTypes.Add(typeof(ParadoxAccount), 21);
		SaveDataSerializer.knownTypes.Add(typeof(General.InputKey), 22);
		SaveDataSerializer.knownTypes.Add(typeof(OldDLCState), 23);
		SaveDataSerializer.knownTypes.Add(typeof(IosOldState), 24);
		SaveDataSerializer.knownTypes.Add(typeof(JsonItem), 25);
		SaveDataSerializer.knownTypes.Add(typeof(QuestState), 26);
		SaveDataSerializer.knownTypes.Add(typeof(DungeonFloor), 27);
		SaveDataSerializer.knownTypes.Add(typeof(SecretEncounterState), 28);
		SaveDataSerializer.knownTypes.Add(typeof(SubEncounterState), 29);
		SaveDataSerializer.knownTypes.Add(typeof(KeyValuePair<AchievementID, int>), 30);
		SaveDataSerializer.knownTypes.Add(typeof(GlobalBuffType), 31);
		SaveDataSerializer.knownTypes.Add(typeof(DailyChallenge.ChallengeType), 32);
		SaveDataSerializer.knownTypes.Add(typeof(DailyChallenge.RewardType), 33);
		SaveDataSerializer.knownTypes.Add(typeof(KeyValuePair<GoodieSlot, string>), 34);
		SaveDataSerializer.knownTypes.Add(typeof(DungeonRoom), 35);
		SaveDataSerializer.knownTypes.Add(typeof(AchievementID), 36);
		SaveDataSerializer.knownTypes.Add(typeof(GoodieSlot), 37);
		SaveDataSerializer.knownTypes.Add(typeof(DungeonEvent), 38);
		SaveDataSerializer.knownTypes.Add(typeof(Cell), 39);
	}

	/// <summary>
	/// The static field initializer runs before the static constructor body, even though it appears
	/// after it in the source. This ensures knownTypes exists before the Add calls. The capacity of
	/// 40 equals the 40 registrations above, so the dictionary never resizes during setup.
	/// </summary>
	private static readonly Dictionary<Type, int> knownTypes = new Dictionary<Type, int>(40);
}
