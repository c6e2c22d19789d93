/// <summary>
/// A shop's look; the shop screens name it in IShopScreen.
/// </summary>
public class ShopCustomization
{
}
