/*
 * Holds the rarity colours as public fields, which other code reads through the static Instance
 * once the component has woken. Each rarity has four colours, and each is a step lighter than the
 * one before it.
 */
using UnityEngine;

/// <summary>
/// The item rarity colours: slot background, selected background (clear means the plain highlight
/// sprite) and the two colours the selection highlight blinks between.
/// </summary>
public class ColorStorage : MonoBehaviour
{
	/// <summary>
	/// Only Awake sets this, so it stays null until a ColorStorage has woken, and the last one to
	/// wake replaces any earlier one.
	/// </summary>
	public static ColorStorage Instance;

	/// <summary>
	/// Unity serialises public fields, so colours set on the component in a scene replace these
	/// initial values.
	/// </summary>
	public Color Item_Unique_Background = new Color(0.9f, 0.6f, 0.1f), Item_Unique_Background_Highlight = new Color(1f, 0.7f, 0.2f), Item_Unique_Highlight = new Color(1f, 0.8f, 0.3f), Item_Unique_Highlight_2 = new Color(1f, 0.9f, 0.6f);
	public Color Item_Instrument_Background = new Color(0.2f, 0.6f, 0.9f), Item_Instrument_Background_Highlight = new Color(0.3f, 0.7f, 1f), Item_Instrument_Highlight = new Color(0.4f, 0.8f, 1f), Item_Instrument_Highlight_2 = new Color(0.7f, 0.9f, 1f);
	public Color Item_Rare_Background = new Color(0.2f, 0.3f, 0.9f), Item_Rare_Background_Highlight = new Color(0.3f, 0.4f, 1f), Item_Rare_Highlight = new Color(0.4f, 0.5f, 1f), Item_Rare_Highlight_2 = new Color(0.6f, 0.7f, 1f);
	public Color Item_Legendary_Background = new Color(0.6f, 0.2f, 0.8f), Item_Legendary_Background_Highlight = new Color(0.7f, 0.3f, 0.9f), Item_Legendary_Highlight = new Color(0.8f, 0.4f, 1f), Item_Legendary_Highlight_2 = new Color(0.9f, 0.7f, 1f);
	public Color Item_Premium_Background = new Color(0.2f, 0.7f, 0.2f), Item_Premium_Background_Highlight = new Color(0.3f, 0.8f, 0.3f), Item_Premium_Highlight = new Color(0.4f, 0.9f, 0.4f), Item_Premium_Highlight_2 = new Color(0.7f, 1f, 0.7f);
	public Color Item_Crafted_Background = new Color(0.6f, 0.4f, 0.2f), Item_Crafted_Background_Highlight = new Color(0.7f, 0.5f, 0.3f), Item_Crafted_Highlight = new Color(0.8f, 0.6f, 0.4f), Item_Crafted_Highlight_2 = new Color(0.9f, 0.8f, 0.6f);
	/// <summary>
	/// Common is the one rarity with a clear selected background and with white as its second
	/// highlight colour.
	/// </summary>
	public Color Item_Common_Background = new Color(0.5f, 0.5f, 0.5f), Item_Common_Background_Highlight = Color.clear, Item_Common_Highlight = new Color(0.8f, 0.8f, 0.8f), Item_Common_Highlight_2 = Color.white;

	void Awake()
	{
		Instance = this;
	}
}
