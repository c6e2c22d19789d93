using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The engine's part: sets the data folder, builds the first scene, runs the frame loop, shows the open
/// account panel and hands it each typed line (a button's label clicks it, "Field=text" fills a field);
/// once the account panels are closed, hands each typed line to the cheat console's code field and
/// presses Accept; prints the text of the popups the lines open and closes them, until the end of input.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		if (args.Length > 0)
			Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.GetFullPath(args[0]));
		MainScene.Build();
		Engine.Step(2);
		ScreenHelper.Instance.Trigger(PanelStates.Cheats);
		var cheats = ScreenHelper.Instance.GetScreen<CheatsScreen>("Panel-Cheats");
		var account = UnityEngine.Object.FindObjectOfType<AccountHelper>();
		GameObject[] accountPanels = { account.register, account.login, account.loginOptions, account.privacy };
		var panel = ShowAccountPanel(accountPanels);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			Debug.Log("input: " + line);
			if (panel != null)
			{
				var button = Array.Find(panel.GetComponentsInChildren<JalririaSimpleButton>(), x => x.Label.text == line);
				var field = Array.Find(panel.GetComponentsInChildren<UIInput>(), x => line.StartsWith(x.name + "="));
				if (button != null)
					UICamera.Notify(button.gameObject, "OnClick", null);
				else if (field != null)
					field.value = line.Substring(field.name.Length + 1);
			}
			else
			{
				cheats.codeField.value = line;
				Input.Press(KeyCode.Return);
			}
			Engine.Advance(1f);
			foreach (var popup in UnityEngine.Object.FindObjectsOfType<PopupAlert>())
			{
				foreach (var label in popup.GetComponentsInChildren<UILabel>())
					if (!string.IsNullOrEmpty(label.text))
						Console.WriteLine(label.text);
				popup.Ok();
			}
			panel = ShowAccountPanel(accountPanels);
		}
		Application.Quit();
	}

	// Prints the open account panel's texts, its fields and its buttons in brackets, and returns it.
	static GameObject ShowAccountPanel(GameObject[] panels)
	{
		var panel = Array.Find(panels, x => x.activeInHierarchy);
		if (panel == null)
			return null;
		foreach (var label in panel.GetComponentsInChildren<UILabel>())
			if (label.transform.parent == panel.transform)
				Console.WriteLine(label.text);
		foreach (var field in panel.GetComponentsInChildren<UIInput>())
			Console.WriteLine(field.name + "=" + field.value);
		foreach (var button in panel.GetComponentsInChildren<JalririaSimpleButton>())
			Console.WriteLine("[" + button.Label.text + "]");
		return panel;
	}
}
