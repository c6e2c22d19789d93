/*
 * Holds a section's name and content text next to two UILabel references.
 */
using UnityEngine;

public class PHBSection
{
	public string name;
	public string content;
	public UILabel titleLabel;
	public UILabel contentLabel;
	
	public PHBSection()
	{
	}
}
