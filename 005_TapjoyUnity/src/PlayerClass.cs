using UnityEngine;

/// <summary>
/// A character class the party can take; it is unlocked by the magazine content named like its object.
/// </summary>
public class PlayerClass : MonoBehaviour
{
	public string className;

	public bool IsUnlocked
	{
		get { return GameManager.Instance.IsMagazineContentUnlocked(name); }
	}
}
