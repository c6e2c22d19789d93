using ProtoBuf;

namespace SaveData
{
	/// <summary>
	/// An online account, kept encrypted in PlayerPrefs.
	/// </summary>
	[ProtoContract]
	public class AccountData
	{
		[ProtoMember(2)] public string AuthToken;
	}
}
