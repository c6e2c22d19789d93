using System.Collections.Generic;
using ProtoBuf;

namespace SaveData
{
	/// <summary>
	/// The items file: each item as its JSON text.
	/// </summary>
	[ProtoContract]
	public class ItemJson
	{
		[ProtoMember(1)] public List<string> Items = new List<string>();
	}
}
