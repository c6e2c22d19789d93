/*
 * The shared save, which protobuf-net writes by the numbered ProtoMember tags. As a SaveFile
 * subclass, it also carries the base class's file name and version. Its collections start out
 * empty, so a freshly created save can be read without null checks.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace SaveData
{
	/// <summary>
	/// The shared save: what every campaign of the player shares.
	/// </summary>
	[ProtoContract]
	public class General : SaveFile
	{
		/// <summary>
		/// Maps a campaign slot number to that campaign's file name. SaveManager looks a slot up
		/// here to load its save, and a missing key means the slot is free.
		/// </summary>
		[ProtoMember(1)] public Dictionary<int, string> SaveGameNames = new Dictionary<int, string>();
		[ProtoMember(2)] public int Gold;
		[ProtoMember(3)] public int HardCurrency;
		[ProtoMember(4)] public List<string> Limits = new List<string>();
		[ProtoMember(5)] public List<string> MagazineContentUnlocked = new List<string>();
		[ProtoMember(6)] public Achievements Achievements = new Achievements();
		[ProtoMember(7)] public Goodies Goodies = new Goodies();
		[ProtoMember(8)] public ParadoxAccount ParadoxAccount = new ParadoxAccount();
		[ProtoMember(9)] public Dictionary<string, string> UnibillStorage = new Dictionary<string, string>();
		List<DailyChallenge> activeDailyChallenges;
		// Set to null to clear it; read again, it is a new empty list.
		[ProtoMember(10)] public List<DailyChallenge> ActiveDailyChallenges
		{
			get { return activeDailyChallenges ?? (activeDailyChallenges = new List<DailyChallenge>()); }
			set { activeDailyChallenges = value; }
		}
		[ProtoMember(11)] public DateTime FirstDailyChallengeCheck = DateTime.MinValue;
		[ProtoMember(12)] public DateTime LastDailyChallengeCheck = DateTime.MinValue;
		[ProtoMember(13)] public bool FTUEFunnelCompleted;
		[ProtoMember(14)] public bool IsAccountReset;
	}
}
