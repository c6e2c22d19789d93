/*
 * Stores string key/value pairs in the shared save's UnibillStorage dictionary, which implements
 * the IStorage interface. Integers are kept as their decimal strings. Getters return the caller's
 * default when the key is absent. Each setter writes the entry and then calls
 * SaveSharedToDisk(true) right away.
 */
using System;
using Uniject;

public class JalririaUnibillCustomStorage : IStorage
{
	public JalririaUnibillCustomStorage()
	{
	}

	public int GetInt (string key, int defaultValue)
	{
	    var storage = SaveManager.Instance.SharedSave.UnibillStorage;
	    if (storage.ContainsKey(key))
            return Int32.Parse(storage[key]);
	    return defaultValue;
    }
	
	public void SetInt (string key, int value)
	{
        var storage = SaveManager.Instance.SharedSave.UnibillStorage;
        // Checking the key first avoids the exception Dictionary.Add throws on a duplicate key.
        if (storage.ContainsKey(key))
            storage[key] = value.ToString();
        else
            storage.Add(key, value.ToString());
        SaveManager.Instance.SaveSharedToDisk(true);
    }
	
	public string GetString (string key, string defaultValue)
	{
        var storage = SaveManager.Instance.SharedSave.UnibillStorage;
        if (storage.ContainsKey(key))
            return storage[key];
        return defaultValue;
    }
	
	public void SetString (string key, string value)
	{
        var storage = SaveManager.Instance.SharedSave.UnibillStorage;
        if (storage.ContainsKey(key))
            storage[key] = value;
        else
            storage.Add(key, value); 
        SaveManager.Instance.SaveSharedToDisk(true);
	}
}
