/*
 * A quest's prerequisites and neighbouring quests; Startup reports the quest's start to
 * StatsCenter.
 */
using System.Collections.Generic;
using UnityEngine;

public class Quest : MonoBehaviour
{
	public bool isCampaignQuest;
	public List<Quest> preRequisites = new List<Quest>();
	public Quest previousQuest;
	public Quest followUp;

	public void Startup()
	{
		StatsCenter.StartedQuest(this);
	}
}
