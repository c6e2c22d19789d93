using System.Collections.Generic;
using UnityEngine;

public class ChatManager : MonoBehaviour
{
	public static ChatManager Instance;

	void Awake()
	{
		Instance = this;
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
