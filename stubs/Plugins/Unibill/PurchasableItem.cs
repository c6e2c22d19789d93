// Stand-in for the Unibill billing plug-in: a product of its catalogue.
public class PurchasableItem
{
	public string Id;
	public PurchaseType PurchaseType;
	public decimal priceInLocalCurrency;
	public string localizedPriceString;
	public bool AvailableToPurchase = true;
}
