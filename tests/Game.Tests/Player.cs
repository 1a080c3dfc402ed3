using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

/// <summary>Starts the game as the host does, on an emptied persistent-data folder, with the patch server stand-in running.</summary>
public static class Player
{
	// Global keeps the folder's paths in static fields, as on a device: one folder for every test, emptied at each start
	public static readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + System.Environment.ProcessId);

	public static string Start()
	{
		// The patch server is started once a process and kept for every later start.
		if (Program.Server == null) Program.StartPatchServer(true);
		// The whole folder is deleted, so each start is a first launch.
		if (Directory.Exists(DataDir)) Directory.Delete(DataDir, true);
		Launch();
		return DataDir;
	}

	/// <summary>Starts the program on the folder as it is: the device's next launch.</summary>
	public static void Launch()
	{
		// GlobalInitializer runs its start once a process (as its own ReStart does, the flag is cleared for a new launch)
		typeof(GlobalInitializer).GetField("done", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		// The folder is not emptied here, so what the last run saved is read back.
		Program.Start(DataDir);
	}

	public static bool Loaded(string scene) => SceneManager.GetSceneByName(scene).isLoaded;
}
