/*
 * Holds a label reference and a private background object, with no behaviour.
 */
using UnityEngine;

public class SystemLargeButton : MonoBehaviour {
	public UILabel text;
	
	private GameObject bg;

}
