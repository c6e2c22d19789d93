/*
 * Builds and fills a popup asking about a new game from a chosen campaign save. Show instantiates
 * the prefab under the screen root and runs Initialize, which marks five quest checks with tick or
 * cross icons, sets the texts and button visibility, and picks a background through
 * OnControllerChange. When resizeWindows is set, both backgrounds are hidden afterwards.
 */
using UnityEngine;

public class PopupNewGameQuestion : Popup
{
	public UILabel _titleLabel;
	public UILabel _subtitleLabel;
	public UILabel _textLabel;
	public UILabel _listLabel;
	public GameObject _buttonOk;
	public UILabel _buttonOkText;
	public UILabel _buttonOkTextController;
	public GameObject _buttonCancel;
	public UILabel _buttonCancelText;
	public UILabel _buttonCancelTextController;
	public GameObject controllerBG;
	public GameObject buttonsBG;
	
	public static PopupNewGameQuestion Show(Popup.Options options)
	{
		// The as-cast yields null when the options are any other Popup.Options subtype, and that
		// null is passed to Initialize.
		Popup.NewGameQuestionOptions newOptions = options as Popup.NewGameQuestionOptions;
		GameObject go = null;
		go = (GameObject)Instantiate(Resources.Load("Panel-NewGameQuestion"), Vector3.zero, Quaternion.identity);
		go.transform.SetParentKeepingLocalScale (ScreenHelper.Instance.transform);
		PopupNewGameQuestion popup = go.GetComponent <PopupNewGameQuestion> ();
		popup.Initialize (newOptions);
		return popup;
	}

	public override void OnControllerChange ()
	{
		controllerBG.SetActive (MasterManager.Instance.controllerPanels);
		buttonsBG.SetActive (!MasterManager.Instance.controllerPanels);
	}
	
	public bool _reziseWindows;
	
	protected void Initialize (Popup.NewGameQuestionOptions options)
	{
		base.Initialize (options);
		SaveData.Campaign campaign = SaveManager.Instance.GetCampaignSave (options.selectedSave);

		// Each marker is the tick icon tag when the campaign's CompletedQuests contains that quest
		// ID, and the cross tag otherwise.
		string MQ01 = campaign.CompletedQuests.Contains("C6MQ01_Battle_FollowUp2")?"[icon_symbol_tick]":"[icon_symbol_x]";
		string MQ02 = campaign.CompletedQuests.Contains("E1C7MQ01_Follow")?"[icon_symbol_tick]":"[icon_symbol_x]";
		string MQ03 = campaign.CompletedQuests.Contains("EndGameQ09_Fight")?"[icon_symbol_tick]":"[icon_symbol_x]";
		string MQ04 = campaign.CompletedQuests.Contains("E2C9MQ09")?"[icon_symbol_tick]":"[icon_symbol_x]";
		string MQ05 = campaign.CompletedQuests.Contains("E3C3MQ01")?"[icon_symbol_tick]":"[icon_symbol_x]";

		// Each marker fills one localized list line, and the five lines are joined with newlines
		// and no trailing newline.
		string text = Language.GetWithParams ("GamePlus_Upgrade_Message_New_List1", "Interface", MQ01) + "\n"
						+ Language.GetWithParams ("GamePlus_Upgrade_Message_New_List2", "Interface", MQ02) + "\n"
						+ Language.GetWithParams ("GamePlus_Upgrade_Message_New_List3", "Interface", MQ03) + "\n"
						+ Language.GetWithParams ("GamePlus_Upgrade_Message_New_List4", "Interface", MQ04) + "\n"
						+ Language.GetWithParams ("GamePlus_Upgrade_Message_New_List5", "Interface", MQ05);
		
		_titleLabel.text = options.title;
		_textLabel.text = options.message;
		_subtitleLabel.text = options.subtitle;
		_listLabel.text = text;
		
		// A null or empty override falls back to the localized default.
		string okText = (string.IsNullOrEmpty(options.okButtonText))?Language.Get("Question_Yes"):options.okButtonText;
		string cancelText = (string.IsNullOrEmpty(options.cancelButtonText))?Language.Get("Question_No"):options.cancelButtonText;// No
		
		_buttonOkText.text = okText;
		_buttonCancelText.text = string.Empty;
		_buttonOkTextController.text = "[icon_gamepad_a] " + okText;
		_buttonCancelTextController.text = "[icon_gamepad_b]";
		
		// Each button and its controller label are shown or hidden together, following the
		// okButton and cancelButton flags.
		NGUITools.SetActive(_buttonOkTextController.gameObject, options.okButton);
		NGUITools.SetActive(_buttonCancelTextController.gameObject, options.cancelButton);
		NGUITools.SetActive(_buttonOk.gameObject, options.okButton);
		NGUITools.SetActive(_buttonCancel.gameObject, options.cancelButton);
		
		// Runs before the resizeWindows check so that option can override the background picked
		// here.
		OnControllerChange ();
		
		// When only one button is visible, it is centred at local x 0; if both flags are false,
		// both buttons are moved but stay hidden.
		if(!options.cancelButton)
		{
			_buttonOk.transform.SetLocalX(0);
		}
		if(!options.okButton)
		{
			_buttonCancel.transform.SetLocalX(0);
		}
		
		if(options.resizeWindows)
		{
			controllerBG.SetActive (false);
			buttonsBG.SetActive (false);
		}
		
		_reziseWindows=options.resizeWindows;
	}
}
