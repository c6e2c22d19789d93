using UnityEngine;

/// <summary>
/// The screen's orientation, from its size.
/// </summary>
public static class JalririaResolutionChange
{
	public static bool IsLandscape()
	{
		return Screen.width >= Screen.height;
	}
}
