/*
 * Saved goodie state: which goodies are unlocked, which are active, and each one's level, keyed by
 * name.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace SaveData
{
	[ProtoContract]
	public class Goodies
	{
		[ProtoMember(1)] public List<string> UnlockedGoodies = new List<string>();
		[ProtoMember(2)] public List<string> ActiveGoodies = new List<string>();
		[ProtoMember(3)] public Dictionary<string, int> GoodieLevels = new Dictionary<string, int>();
	}
}
