using UnityEngine;

/// <summary>
/// The shop of goodies (furniture and decorations for the table).
/// </summary>
public class GoodieShopScreen : MonoBehaviour
{
	// Holds the shop's goodie entries.
	public GameObject nest;

	/// <summary>
	/// Drops the listed goodies.
	/// </summary>
	public void ResetWindow()
	{
		nest.transform.DestroyAllChildren();
	}
}
