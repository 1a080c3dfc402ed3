// Stand-in for the CloudOnce plug-in (Trollpants.CloudOnce): where the stand-in keeps what the platform
// would keep — the cloud variables on the device, the snapshot saved to the cloud, the submitted scores and
// the unlocked achievements — in "cloudonce.json" under Application.persistentDataPath.
// A new persistent data folder is a new device: the session starts again signed out.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace Trollpants.CloudOnce
{
	internal sealed class CloudState
	{
		internal const string FileName = "cloudonce.json";

		internal sealed class Data
		{
			public Dictionary<string, string> variables = new Dictionary<string, string>();
			public Dictionary<string, string> snapshot;
			public string snapshotTime;
			public Dictionary<string, List<long>> leaderboards = new Dictionary<string, List<long>>();
			public List<string> achievements = new List<string>();
		}

		static CloudState current;

		readonly string path;
		internal readonly Data data;
		internal bool initialized;
		internal bool signedIn;
		internal bool cloudSaveEnabled;

		CloudState(string path)
		{
			this.path = path;
			data = File.Exists(path) ? JsonConvert.DeserializeObject<Data>(File.ReadAllText(path)) ?? new Data() : new Data();
		}

		static string FilePath => Path.Combine(Application.persistentDataPath, FileName);

		internal static CloudState Current
		{
			get
			{
				if (current == null || current.path != FilePath) current = new CloudState(FilePath);
				return current;
			}
		}

		/// <summary>A new start of the player (the engine's reset) reads the state again from the file, signed out.</summary>
		static CloudState() { Runtime.NewStart += () => current = null; }

		internal static void Log(string message) { Console.WriteLine("[CloudOnce] " + message); }

		void Write()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, JsonConvert.SerializeObject(data, Formatting.Indented));
		}

		internal string Get(string key) => data.variables.TryGetValue(key, out var v) ? v : null;

		internal void Set(string key, string value)
		{
			if (data.variables.TryGetValue(key, out var old) && old == value) return;
			data.variables[key] = value;
			Write();
		}

		internal void SaveSnapshot()
		{
			data.snapshot = new Dictionary<string, string>(data.variables);
			data.snapshotTime = DateTime.Now.ToString("o");
			Write();
		}

		internal void LoadSnapshot()
		{
			if (data.snapshot == null) return;
			foreach (var kv in data.snapshot) data.variables[kv.Key] = kv.Value;
			Write();
		}

		internal void SubmitScore(string id, long score)
		{
			if (!data.leaderboards.TryGetValue(id, out var list)) data.leaderboards[id] = list = new List<long>();
			// Every submitted score is kept here, not only the player's best as a platform
			// leaderboard keeps.
			list.Add(score);
			Write();
		}

		internal void Unlock(string id)
		{
			if (data.achievements.Contains(id)) return;
			data.achievements.Add(id);
			Write();
		}
	}
}
