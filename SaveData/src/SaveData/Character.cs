using System.Collections.Generic;
using ProtoBuf;

namespace SaveData
{
	/// <summary>
	/// A character seated at the table: its level, health, mana and the levels of its skills in order.
	/// </summary>
	[ProtoContract]
	public class Character
	{
		[ProtoMember(1)] public string Name;
		[ProtoMember(2)] public int Level;
		[ProtoMember(3)] public int HP;
		[ProtoMember(4)] public int MP;
		[ProtoMember(5)] public List<int> SkillLevels = new List<int>();
	}
}
