/// <summary>
/// A yes or no question; Result tells which button answered it.
/// </summary>
public class PopupQuestion : Popup
{
	public UILabel _titleLabel;
	public UILabel _textLabel;
	public UILabel _buttonOkText;
	public UILabel _buttonCancelText;

	/// <summary>
	/// Loads the "Panel-Question" asset that GameResources registers and fills it in. The popup is
	/// returned so the caller can wait on its Result.
	/// </summary>
	public static PopupQuestion Show(QuestionOptions options)
	{
		PopupQuestion popup = Create<PopupQuestion>("Panel-Question");
		popup.Initialize(options);
		return popup;
	}

	protected void Initialize(QuestionOptions options)
	{
		base.Initialize(options);
		_titleLabel.text = options.title;
		_textLabel.text = options.message;
		// A null or empty text falls back to the localised "Question_Yes" and "Question_No" texts.
		_buttonOkText.text = string.IsNullOrEmpty(options.okButtonText) ? Language.Get("Question_Yes") : options.okButtonText;
		_buttonCancelText.text = string.IsNullOrEmpty(options.cancelButtonText) ? Language.Get("Question_No") : options.cancelButtonText;
	}
}
