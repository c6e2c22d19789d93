/*
 * One campaign's saved progress, kept as a protobuf contract. Member numbers, not names, identify
 * each value in the stored data, so a number must never move to another member or be reused.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace SaveData
{
	/// <summary>
	/// One campaign's save; fields 1 to 33 keep the numbers of the saved files, later ones are new.
	/// </summary>
	[ProtoContract]
	public class Campaign : SaveFile
	{
		/// <summary>
		/// The collections and Achievements start out empty, so a campaign made with new holds no
		/// null lists.
		/// </summary>
		[ProtoMember(1)] public int SlotNumber;
		[ProtoMember(3)] public List<Item> Inventory = new List<Item>();
		[ProtoMember(5)] public List<Character> TableCharacters = new List<Character>();
		[ProtoMember(10)] public List<string> CompletedQuests = new List<string>();
		[ProtoMember(17)] public Dictionary<string, int> PlacesVisited = new Dictionary<string, int>();
		[ProtoMember(18)] public Dictionary<string, int> CluesFound = new Dictionary<string, int>();
		[ProtoMember(19)] public List<string> SecretsFound = new List<string>();
		[ProtoMember(20)] public List<string> UnlockedRecipes = new List<string>();
		[ProtoMember(21)] public List<string> SecretEncountersCompleted = new List<string>();
		[ProtoMember(22)] public List<string> MagazineContentProvisioned = new List<string>();
		[ProtoMember(23)] public bool NewGamePlusAvailable;
		[ProtoMember(25)] public int NewGamePlus;
		[ProtoMember(28)] public Achievements Achievements = new Achievements();
		[ProtoMember(31)] public string LastFunnelStage;
		[ProtoMember(33)] public List<string> ItemBundles = new List<string>();
		[ProtoMember(36)] public Dictionary<string, int> MonsterKills = new Dictionary<string, int>();
	}
}
