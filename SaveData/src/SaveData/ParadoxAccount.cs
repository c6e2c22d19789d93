/*
 * A saved flag telling whether an online account has been set.
 */
using ProtoBuf;

namespace SaveData
{
	[ProtoContract]
	public class ParadoxAccount
	{
		[ProtoMember(1)] public bool AccountSet;
	}
}
