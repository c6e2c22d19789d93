using UnityEngine;

/// <summary>
/// One row of the use-item list: the item's icon, name and count.
/// </summary>
public class UseItemListPrefab : MonoBehaviour
{
	public UISprite icon;
	public UILabel label;
	public Item item;

	public void SetItem(Item item)
	{
		this.item = item;
		icon.spriteName = item.SpriteName;
		label.text = item.ItemName() + " x" + GameManager.Instance.itemInventory[item];
	}

	public void DisableSprite()
	{
		icon.color = Color.gray;
		label.color = Color.gray;
	}
}
