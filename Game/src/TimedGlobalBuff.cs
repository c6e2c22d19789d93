using System;

/// <summary>
/// A buff for the whole party that lasts some minutes.
/// </summary>
[Serializable]
public class TimedGlobalBuff
{
	public string id;
	public string spriteName;
	public int minutes;
}
