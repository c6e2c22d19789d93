using UnityEngine;

/// <summary>
/// The VIP strip and panel: tokens held against tokens required.
/// </summary>
public class VIPItems : MonoBehaviour
{
	public UILabel tokensLabel;

	void OnEnable()
	{
		Setup(VIPLocalCache.Count, VIPLocalCache.Required);
	}

	public void Setup(int tokens, int required)
	{
		tokensLabel.text = tokens + "/" + required;
	}
}
