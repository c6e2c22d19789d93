using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The engine's part: sets the data folder, builds the first scene, runs the frame loop, hands each
/// typed line to the cheat console's code field and presses Accept, prints the text of the popups it
/// opens and closes them, until the end of input.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		if (args.Length > 0)
			Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.GetFullPath(args[0]));
		MainScene.Build();
		Engine.Step();
		ScreenHelper.Instance.Trigger(PanelStates.Cheats);
		var cheats = ScreenHelper.Instance.GetScreen<CheatsScreen>("Panel-Cheats");
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			Debug.Log("input: " + line);
			cheats.codeField.value = line;
			Input.Press(KeyCode.Return);
			Engine.Advance(1f);
			foreach (var popup in UnityEngine.Object.FindObjectsOfType<PopupAlert>())
			{
				foreach (var label in popup.GetComponentsInChildren<UILabel>())
					if (!string.IsNullOrEmpty(label.text))
						Console.WriteLine(label.text);
				popup.Ok();
			}
		}
		Application.Quit();
	}
}
