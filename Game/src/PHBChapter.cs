/*
 * Holds a chapter's name, its sections and their buttons, a panel string, scene object and size.
 */
using UnityEngine;
using System.Collections.Generic;

public class PHBChapter
{
	public string name;
	public List<PHBSection> sections;
	public List<GameObject> sectionButtons;
	public string panel;
	public GameObject chapterGameObject;
	public Vector3 size;
	
	public PHBChapter()
	{
		
	}
}
