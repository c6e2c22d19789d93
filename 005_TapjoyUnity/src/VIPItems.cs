using UnityEngine;

/// <summary>
/// The VIP strip: tokens held against tokens required.
/// </summary>
public class VIPItems : MonoBehaviour
{
	public UILabel tokensLabel;

	public void Setup(int tokens, int required)
	{
		tokensLabel.text = tokens + "/" + required;
	}
}
