using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The chat box: shows the lines of a conversation one by one, and gives random lines by category.
/// </summary>
public class ChatManager : MonoBehaviour
{
	[Serializable]
	public class ChatLines
	{
		public ChatCategory category;
		public List<string> lines = new List<string>();
	}

	public static ChatManager Instance;

	public GameObject chatBox;
	public UILabel chatLabel;
	// The lines still to come after the one in the chat box.
	public List<string> chats = new List<string>();
	public List<ChatLines> randomChats = new List<ChatLines>();

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Shows the next line, or closes the chat box after the last.
	/// </summary>
	public void GoToNextChat()
	{
		if (chats.Count == 0)
		{
			chatBox.SetActive(false);
			return;
		}
		chatLabel.text = chats[0];
		chats.RemoveAt(0);
	}

	/// <summary>
	/// A random line of the category, or an empty string when it has none.
	/// </summary>
	public string GetRandomChatString(ChatCategory category)
	{
		ChatLines chat = randomChats.Find(X => X.category == category);
		return chat == null || chat.lines.Count == 0 ? string.Empty : chat.lines.GetRandomItem();
	}
}
