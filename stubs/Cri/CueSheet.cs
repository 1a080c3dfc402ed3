// Stand-in for CRI ADX2 (CriWare): cue sheets. CriAtom.AddCueSheet registers a cue sheet by name and
// reads its .acb file, which here is a JSON file (no audio); CriAtomExAcb gives the cue list; RemoveCueSheet disposes and unregisters it.
//
// The .acb format (the .awb file is not used, its path may be null or empty):
// {
//   "cues": [
//     {
//       "id": 0,                  // cue id (Play(int))
//       "name": "bgm",            // cue name (cueName + Play())
//       "userData": "128",        // user data string; the first cue's is the BPM (LuminesBgm.SetCue)
//       "length": 0,              // ms; 0 = plays until stopped; ignored when "blocks" is given
//       "loop": false,            // without blocks: start again at 0 when the length is reached
//       "blocks": [7500, 7500],   // block lengths in ms, back to back from 0 (block-based BGM);
//                                 // a block plays again when it ends unless SetNextBlockIndex chose another
//       "events": [               // sequencer events, time in ms from the start of the cue
//         { "time": 0, "id": 2, "tag": "bg_lv1" }   // id = SoundSequenceHandler.eEventId, tag = text
//       ]
//     }
//   ]
// }
// A relative acb path is read from Application.streamingAssetsPath, as the plug-in reads its base folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

public class CriAtom : MonoBehaviour
{
	static readonly Dictionary<string, CriAtomCueSheet> sheets = new Dictionary<string, CriAtomCueSheet>();

	/// <summary>Reads the acb file and registers it under the name (a second add of a name reads it again). Null if it cannot be read.</summary>
	public static CriAtomCueSheet AddCueSheet(string name, string acbFile, string awbFile, CriFsBinder binder = null)
	{
		var path = Path.IsPathRooted(acbFile) ? acbFile : Path.Combine(Application.streamingAssetsPath, acbFile);
		CriAtomExAcb acb;
		try { acb = new CriAtomExAcb(JsonConvert.DeserializeObject<CriAtomExAcb.Data>(File.ReadAllText(path))); }
		catch (Exception e) { Debug.LogError("CriAtom: cannot read cue sheet " + name + " (" + path + "): " + e.Message); return null; }
		return sheets[name] = new CriAtomCueSheet { name = name, acb = acb };
	}

	public static CriAtomCueSheet GetCueSheet(string name) => name != null && sheets.TryGetValue(name, out var s) ? s : null;

	/// <summary>Disposes the sheet's acb and unregisters its name, as the plug-in does.</summary>
	public static void RemoveCueSheet(string name) { if (name != null && sheets.Remove(name, out var s)) s.acb?.Dispose(); }
}

public class CriAtomCueSheet
{
	public string name;
	public CriAtomExAcb acb;
}

public static class CriAtomEx
{
	public struct CueInfo
	{
		public string userData;
		public int numBlocks;
	}
}

public class CriAtomExAcb
{
	internal class Data { public List<Cue> cues = new List<Cue>(); }
	internal class Cue
	{
		public int id;
		public string name;
		public string userData = "";
		public long length;
		public bool loop;
		public long[] blocks = new long[0];
		public List<Event> events = new List<Event>();
		[JsonIgnore] public int plays;
		internal long BlockStart(int i) => blocks.Take(i).Sum();
	}
	internal class Event { public long time; public int id; public string tag = ""; }

	internal readonly List<Cue> cues;
	internal bool disposed;

	internal CriAtomExAcb(Data data)
	{
		cues = data?.cues ?? new List<Cue>();
		foreach (var c in cues)
		{
			if (c.blocks.Any(b => b <= 0)) throw new InvalidDataException("cue " + c.name + ": a block length must be above 0");
			if (c.blocks.Length > 0) c.length = c.blocks.Sum();
			c.events = c.events.OrderBy(e => e.time).ToList();
		}
	}

	internal Cue Find(int id) => disposed ? null : cues.FirstOrDefault(c => c.id == id);
	internal Cue Find(string name) => disposed ? null : cues.FirstOrDefault(c => c.name == name);

	public CriAtomEx.CueInfo[] GetCueInfoList() =>
		disposed ? new CriAtomEx.CueInfo[0] : cues.Select(c => new CriAtomEx.CueInfo { userData = c.userData, numBlocks = c.blocks.Length }).ToArray();

	/// <summary>The cue's play-type state is its count of plays (a sequential cue's next track); this sets it back to 0.</summary>
	public void ResetCueTypeState(int cueId) { var c = Find(cueId); if (c != null) c.plays = 0; }

	/// <summary>After Dispose the sheet has no cues (it stays registered under its name).</summary>
	public void Dispose() { disposed = true; }
}
