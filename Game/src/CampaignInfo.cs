using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's campaign definition: its places and the quest that ends it.
/// </summary>
public class CampaignInfo : MonoBehaviour
{
	public List<Place> places = new List<Place>();
	public Quest endQuest;
}
