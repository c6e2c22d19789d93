using System;
using System.Collections.Generic;

/// <summary>
/// A store bundle: diamonds, gold, items (by itemId, with counts) and furniture ids.
/// </summary>
[Serializable]
public class ItemBundle
{
	[Serializable]
	public class BundledItem
	{
		public string itemId;
		public int howMany;
	}

	public string itemBundleID;
	public int diamondAmount;
	public int goldAmount;
	public List<BundledItem> items = new List<BundledItem>();
	public List<string> furnitures = new List<string>();
}
