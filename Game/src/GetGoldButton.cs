using UnityEngine;

/// <summary>
/// A store button for a gold pack or an expansion.
/// </summary>
public class GetGoldButton : MonoBehaviour
{
	public UISprite background;
	public UISprite icon;
	public UILabel productName;
	public UILabel productPrice;
	public GameObject moreinfo;
	public GameObject vipTokens;
	public UILabel vipTokensLabel;
}
