using System;
using System.IO;
using UnityEngine;

/// <summary>Starts the game as the host does, on a fresh persistent-data folder.</summary>
public static class Player
{
	public static string Start()
	{
		var dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Program.Start(dir);
		return dir;
	}

	public static bool Loaded(string scene) => UnityEngine.SceneManagement.SceneManager.GetSceneByName(scene).isLoaded;
}
