/// <summary>
/// Analytics record of a gold or diamond change; a negative goldAmount is spending.
/// </summary>
public class GoldEventData
{
	public int goldAmount;
	public string source;
	public string sourceId;
	public string productId;
	public string transactionId;

	public GoldEventData(int goldAmount, string source, string sourceId, string productId, string transactionId)
	{
		this.goldAmount = goldAmount;
		this.source = source;
		this.sourceId = sourceId;
		this.productId = productId;
		this.transactionId = transactionId;
	}
}
