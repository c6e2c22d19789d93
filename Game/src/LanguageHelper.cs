/// <summary>
/// Texts put together from several strings.
/// </summary>
public static class LanguageHelper
{
	public static void QuestionUseItem(Item item, out string title, out string question)
	{
		title = Language.Get("UseItem_Title");
		question = Language.GetWithParams("UseItem_Question", new object[] { item.ItemName() });
	}
}
