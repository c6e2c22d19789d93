using System;

/// <summary>
/// One chat line of an event; events copy their chats so edits never reach the originals.
/// </summary>
[Serializable]
public class Chat
{
	public Chat Clone()
	{
		return (Chat)MemberwiseClone();
	}
}
