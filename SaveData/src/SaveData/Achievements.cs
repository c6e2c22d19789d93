/*
 * Saved achievement progress: one count per achievement, in protobuf field 1.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace SaveData
{
	[ProtoContract]
	public class Achievements
	{
		[ProtoMember(1)] public Dictionary<AchievementID, int> Progress = new Dictionary<AchievementID, int>();
	}
}
