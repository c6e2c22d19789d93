/// <summary>
/// A store button for an item bundle, with its price before the sale.
/// </summary>
public class GetItemBundleButton : GetGoldButton
{
	public UILabel slashedPrice;
	public UILabel salePrecent;
}
