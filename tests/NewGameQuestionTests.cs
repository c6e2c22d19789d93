using UnityEngine;
using Xunit;

public class NewGameQuestionTests
{
	[Fact]
	public void TicksTheKeyQuestsTheChosenSaveCompleted()
	{
		TestScene.NewDataFolder();
		TestScene.Start();
		SaveManager.Instance.CampaignSave.CompletedQuests.Add("E1C7MQ01_Follow");
		SaveManager.Instance.SaveCampaignToDisk();

		var popup = PopupNewGameQuestion.Show(new Popup.NewGameQuestionOptions { title = "New Game+", selectedSave = 0, cancelButton = false });
		Assert.Same(ScreenHelper.Instance.transform, popup.transform.parent);
		Assert.Equal("[icon_symbol_x] The main campaign\n[icon_symbol_tick] The first expansion\n[icon_symbol_x] The end game\n"
			+ "[icon_symbol_x] The second expansion\n[icon_symbol_x] The third expansion", popup._listLabel.text);
		Assert.Equal("[icon_gamepad_a] Yes", popup._buttonOkTextController.text);
		Assert.False(popup._buttonCancel.activeSelf);
		Assert.True(popup.buttonsBG.activeSelf);
		UICamera.Notify(popup._buttonOk, "OnClick", null);
		Assert.True(popup.Result.Value.data.yes);
	}
}
