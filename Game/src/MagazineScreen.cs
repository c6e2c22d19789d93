using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The magazines of unlockable content.
/// </summary>
public class MagazineScreen : MonoBehaviour
{
	public List<MagazineInfo> magazines = new List<MagazineInfo>();

	public List<MagazineInfo> GetMagazines()
	{
		return magazines;
	}
}
