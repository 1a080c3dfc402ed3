using System.IO;
using UnityEngine.SceneManagement;

/// <summary>Starts the game as the host does, on an emptied persistent-data folder.</summary>
public static class Player
{
	// Global keeps the folder's paths in static fields, as on a device: one folder for every test, emptied at each start
	public static readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + System.Environment.ProcessId);

	public static string Start()
	{
		if (Directory.Exists(DataDir)) Directory.Delete(DataDir, true);
		Program.Start(DataDir);
		return DataDir;
	}

	public static bool Loaded(string scene) => SceneManager.GetSceneByName(scene).isLoaded;
}
