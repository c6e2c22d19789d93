using System;
using System.IO;
using UnityEngine;

/// <summary>
/// A fresh engine, its own data folder and the game's first scene, as the host builds it.
/// </summary>
public static class TestScene
{
	public static string NewDataFolder()
	{
		Engine.Reset();
		var folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", folder);
		return folder;
	}

	public static GameObject Start()
	{
		Engine.Reset();
		var scene = MainScene.Build();
		Engine.Step();
		return scene;
	}
}
