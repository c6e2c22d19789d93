/*
 * Serializable record holding a source id, an item id and an amount, set by fields or constructor.
 */
using System;

[Serializable]
public class OldGameItems
{
    public string sourceId;

    public string itemId;

    public int amount;

    public OldGameItems()
    {
    }

    public OldGameItems(string _sourceId, string _itemId, int _amount)
    {
        this.sourceId = _sourceId;
        this.itemId = _itemId;
        this.amount = _amount;
    }
}
