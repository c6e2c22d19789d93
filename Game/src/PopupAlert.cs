/// <summary>
/// A message with an optional item icon and one ok button.
/// </summary>
public class PopupAlert : Popup
{
	public UILabel _titleLabel;
	public UILabel _textLabel;
	public UISprite _itemSprite;

	public static PopupAlert Show(AlertOptions options)
	{
		PopupAlert popup = Create<PopupAlert>("Panel-Alert");
		popup.Initialize(options);
		return popup;
	}

	protected void Initialize(AlertOptions options)
	{
		base.Initialize(options);
		_titleLabel.text = options.title;
		_textLabel.text = options.message;
		_itemSprite.spriteName = options.itemSpriteName;
		_itemSprite.gameObject.SetActive(!string.IsNullOrEmpty(options.itemSpriteName));
	}
}
