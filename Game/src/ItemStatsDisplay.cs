/*
 * Fills one display's icon, name and description. Each of the three Show methods turns its source
 * into three strings and passes them to ShowSpecialInfo.
 */
using UnityEngine;

/// <summary>
/// Shows one item, or a special reward, with its icon, name and description.
/// </summary>
public class ItemStatsDisplay : MonoBehaviour
{
	public UISprite icon;
	public UILabel itemName;
	public UILabel description;

	public void ShowItem(Item item)
	{
		string stats = string.Empty;
		// Each attribute becomes a "type value" line. Heal 50 and Resurrect 50 give "Heal
		// 50\nResurrect 50" once the trailing newline is trimmed, and an item with no attributes
		// gets an empty description.
		foreach (ItemAttribute attribute in item.Attributes)
			stats += attribute.type + " " + attribute.value + "\n";
		ShowSpecialInfo(item.SpriteName, item.ItemName(), stats.TrimEnd('\n'));
	}

	public void ShowFurniture(Goodie furniture)
	{
		ShowSpecialInfo(furniture.name, Language.Get(furniture.name, "Goodies"), Language.Get("Furniture", "Interface"));
	}

	public void ShowBuff(TimedGlobalBuff buff, bool showDuration)
	{
		ShowSpecialInfo(buff.spriteName, Language.Get(buff.id, "Buffs"), showDuration ? Language.GetWithParams("Buff_Duration", "Interface", buff.minutes) : string.Empty);
	}

	public void ShowSpecialInfo(string spriteName, string title, string text)
	{
		icon.spriteName = spriteName;
		itemName.text = title;
		description.text = text;
	}
}
