using UnityEngine;

/// <summary>
/// The parts of one ListBox row.
/// </summary>
public class ListBoxButton : MonoBehaviour
{
	public UISprite icon;
	public UILabel label;
	public UILabel progressLabel;
	public UISpriteAnimation iconAnim;
	public UISprite bg;
	public JalririaSimpleButton button;
}
