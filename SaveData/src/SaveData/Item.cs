using ProtoBuf;

namespace SaveData
{
	/// <summary>
	/// An item the party holds, by its id, and how many.
	/// </summary>
	[ProtoContract]
	public class Item
	{
		[ProtoMember(1)] public string itemId;
		[ProtoMember(2)] public int Amount;
	}
}
