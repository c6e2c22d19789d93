using System;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// A fresh engine, its own data folder and the game's first scene, as the host builds it.
/// </summary>
public static class TestScene
{
	static string folder;

	public static string NewDataFolder()
	{
		Engine.Reset();
		if (Directory.Exists(folder))
			Directory.Delete(folder, true);
		folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", folder);
		return folder;
	}

	public static GameObject Start()
	{
		Engine.Reset();
		// A fresh process would hold no handler of an earlier scene's objects.
		foreach (var field in typeof(StatsCenter).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
			if (field.GetValue(null) is Delegate handlers)
				foreach (var handler in handlers.GetInvocationList())
					if (handler.Target is UnityEngine.Object owner && owner == null)
						field.SetValue(null, Delegate.Remove((Delegate)field.GetValue(null), handler));
		var scene = MainScene.Build();
		Engine.Step();
		return scene;
	}
}
