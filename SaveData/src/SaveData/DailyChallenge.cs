/*
 * A saved daily challenge: its kind, its progress toward a required total, and its reward kind
 * with any reward item's id.
 */
using ProtoBuf;

namespace SaveData
{
	[ProtoContract]
	public class DailyChallenge
	{
		/// <summary>
		/// Enums are saved as their numbers, so new members go at the end.
		/// </summary>
		public enum ChallengeType { Spell, Craft, Consume, Travel, Sell, Kill, ExploreRoom }
		public enum RewardType { Gold, Item, Recipe }

		[ProtoMember(1)] public int id;
		[ProtoMember(2)] public ChallengeType type;
		[ProtoMember(3)] public RewardType rewardType;
		[ProtoMember(4)] public int completedSoFar;
		[ProtoMember(5)] public int totalRequired;
		[ProtoMember(6)] public string rewardItemId;
	}
}
