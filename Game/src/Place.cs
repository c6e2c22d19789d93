using System.Collections.Generic;
using UnityEngine;

public class Place : MonoBehaviour
{
	public string placeName;
	public List<Quest> quests = new List<Quest>();

	/// <summary>
	/// The share of this place's quests completed in the campaign save, from 0 to 1.
	/// </summary>
	public float QuestCompletedPercentage
	{
		get
		{
			if (quests.Count == 0)
				return 0f;
			int done = 0;
			foreach (Quest quest in quests)
				if (GameManager.Instance.IsQuestCompleted(quest.name))
					done++;
			return done / (float)quests.Count;
		}
	}
}
