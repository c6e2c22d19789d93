/*
 * Describes one step of a dungeon event: its type, reward type, two attribute strings and chats.
 * HasReward is true for any reward type except None. Clone copies the scalar fields and clones
 * each chat into a new list.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class DungeonSubEvent
{
    public DungeonSubEventType dungeonEventType;
    public DungeonRewardType dungeonRewardType;
	public string eventAttribute1;
	public string eventAttribute2;
    public List<Chat> chats = new List<Chat>();

    public bool HasReward
    {
        get
        {
            return dungeonRewardType != DungeonRewardType.None;
        }
    }

    public DungeonSubEvent Clone()
    {
        DungeonSubEvent subEvent = new DungeonSubEvent();
        subEvent.dungeonEventType = dungeonEventType;
        subEvent.dungeonRewardType = dungeonRewardType;
		subEvent.eventAttribute1 = eventAttribute1;
		subEvent.eventAttribute2 = eventAttribute2;
        // Cloning every chat into a new list lets the copy's chats change without affecting the
        // original.
        foreach (Chat chat in chats)
        {
            subEvent.chats.Add(chat.Clone ());
        }
        return subEvent;
    }
}
