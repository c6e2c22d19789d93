/*
 * Serializable record pairing a string id with an integer current amount, set by fields or
 * constructor.
 */
using System;

[Serializable]
public class IapRestoreConversion
{
    public string id;

    public int currentAmount;

    public IapRestoreConversion()
    {
    }

    public IapRestoreConversion(string _id, int _currentAmount)
    {
        this.id = _id;
        this.currentAmount = _currentAmount;
    }
}
