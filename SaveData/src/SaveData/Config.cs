using ProtoBuf;

namespace SaveData
{
	/// <summary>
	/// The config file: settings kept apart from the saves.
	/// </summary>
	[ProtoContract]
	public class Config
	{
		[ProtoMember(1)] public string Language;
	}
}
