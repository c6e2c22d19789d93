using TapjoyUnity;

/// <summary>
/// The ad network's store placement: its content is requested, then shown once it has arrived.
/// </summary>
public static class TapjoyManager
{
	public const string StorePlacement = "store";
	static readonly TJPlacement storePlacement = new TJPlacement(StorePlacement);

	public static void GetContentForStorePlacement()
	{
		storePlacement.RequestContent();
	}

	public static void ShowContentForStorePlacement()
	{
		storePlacement.ShowContent();
	}
}
