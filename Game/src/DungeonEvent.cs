/*
 * Holds one dungeon event: its type, sub-events, chats, option strings and per-sub-event counts.
 * Clone builds a copy whose lists are new instances. Sub-events and chats are copied through their
 * own Clone methods. Strings and counts are copied into fresh lists, and the remaining fields are
 * assigned directly. battleChats is left at its null default in the copy.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class DungeonEvent
{
    public DungeonEventType dungeonEventType;
    /// <summary>
    /// -1 is the default when no identifier has been set.
    /// </summary>
    public int DECID = -1;
    public List<DungeonSubEvent> dungeonEvents = new List<DungeonSubEvent>();
    public List<Chat> eventChats = new List<Chat>();
	public List<List<Chat>> randomizedEventChats = new List<List<Chat>>();
    public List<string> eventOptions = new List<string>();
    public List<int> subEventCounts = new List<int>();
    public DRESource source;
    public string stacked = null;
    public List<List<Chat>> battleChats = null;
	public bool HasChat
    {
        get
        {
            // A null or empty eventChats list counts as no chat; randomizedEventChats is not
            // considered.
            return eventChats != null && eventChats.Count > 0;
        }
    }

    public DungeonEvent Clone()
    {
        DungeonEvent newEvent = new DungeonEvent();
        newEvent.dungeonEventType = dungeonEventType;
        
        foreach (DungeonSubEvent subEvent in dungeonEvents)
        {
            newEvent.dungeonEvents.Add(subEvent.Clone());
        }

        foreach (Chat chat in eventChats)
        {
            newEvent.eventChats.Add(chat.Clone());
        }

        // Each inner list is rebuilt with cloned chats, so editing a copy's chat group leaves the
        // original untouched.
        randomizedEventChats.ForEach((obj) =>
        {
            List<Chat> chats = new List<Chat>();
            foreach (Chat chat in obj)
            {
                chats.Add(chat.Clone());
            }
            newEvent.randomizedEventChats.Add(chats);
        });

        // Strings are immutable, so adding the same references is enough for an independent list.
        foreach (string option in eventOptions)
        {
            newEvent.eventOptions.Add(option);
        }

        foreach (int count in subEventCounts)
        {
            newEvent.subEventCounts.Add(count);
        }

        newEvent.DECID = this.DECID;
        newEvent.source = source;
        newEvent.stacked = stacked;

        return newEvent;
    }
}
