/// <summary>
/// A store bundle's contents, with buy and cancel buttons.
/// </summary>
public class PopupItemBundle : PopupChestItem
{
	public static PopupItemBundle Show(BundleOptions options)
	{
		PopupItemBundle popup = Create<PopupItemBundle>("Panel-ItemBundle_Popup");
		popup.Initialize(options);
		return popup;
	}
}
