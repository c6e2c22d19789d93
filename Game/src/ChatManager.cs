using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The chat box: shows the lines of a conversation one by one, and gives random lines by category.
/// </summary>
public class ChatManager : MonoBehaviour
{
	public static ChatManager Instance;

	public GameObject chatBox;
	public UILabel chatLabel;
	// The lines still to come after the one in the chat box.
	public List<string> chats = new List<string>();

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
	/// One of the category's lines ("[Chat]" keys Category1, Category2, ...), or empty when it has none.
	/// </summary>
	public string GetRandomChatString(ChatCategory category)
	{
		List<string> lines = new List<string>();
		for (int i = 1; ; i++)
		{
			string key = category.ToString() + i, line = Language.Get(key, "Chat");
			if (line == key)
				break;
			lines.Add(line);
		}
		return lines.Count == 0 ? string.Empty : lines.GetRandomItem();
	}
}
