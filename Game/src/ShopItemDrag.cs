/// <summary>
/// An item being dragged in a shop; the shop screens name it in IShopScreen.
/// </summary>
public class ShopItemDrag
{
}
