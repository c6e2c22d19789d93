using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The engine's part: sets the data folder, builds the first scene, runs the frame loop, hands each
/// typed line to the game and prints the text of the active labels, until the end of input.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", args.Length > 0 ? Path.GetFullPath(args[0]) : Path.Combine(Path.GetTempPath(), "game-data"));
		MainScene.Build();
		Engine.Step();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			Debug.Log("input: " + line);
			Engine.Advance(1f);
			foreach (var label in UnityEngine.Object.FindObjectsOfType<UILabel>())
				if (!string.IsNullOrEmpty(label.text))
					Console.WriteLine(label.text);
		}
	}
}
