using ProtoBuf;

namespace SaveData
{
	/// <summary>
	/// A file of its own on disk; FileFunctions writes the runtime type, so the subclasses are included.
	/// </summary>
	[ProtoContract]
	[ProtoInclude(100, typeof(General))]
	[ProtoInclude(101, typeof(Campaign))]
	public class SaveFile
	{
		[ProtoMember(1)] public string fileName;
		[ProtoMember(2)] public int CompabilityVersion;
	}
}
