using UnityEngine;
using Xunit;

public class LanguageSupportTests
{
	static UIFont Font(string name) => GameObject.Find(name).GetComponent<UIFont>();

	[Fact]
	public void TheFontSwapPointsEveryReferenceFontAtTheLanguagesFonts()
	{
		TestScene.NewDataFolder();
		TestScene.Start();
		LanguageSupport.ChangeFont(false);
		Assert.Same(Font("ChinaFont"), Font("PT_boldReference").replacement);
		Assert.Same(Font("ChinaFont"), Font("currencyFontReference").replacement);
		LanguageSupport.ChangeFont(true);
		Assert.Same(Font("PT_bold"), Font("PT_boldReference").replacement);
		Assert.Same(Font("currencyFont"), Font("currencyFontReference").replacement);
	}
}
