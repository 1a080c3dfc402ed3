// Stand-in for CRI ADX2 (CriWare): playing cues without audio output. CriAtomSource plays a cue of its
// cue sheet through its CriAtomExPlayer; a playback's time (ms) follows the engine's Time.time (paused
// time not counted). Once a frame (Runtime.FrameTick) each playback moves on: sequencer events whose
// time has passed reach CriAtomExSequencer's callback, a block that ends plays again or goes on at the
// block chosen by SetNextBlockIndex, a cue that reaches its length ends.
// Set CriAtomSource.PrintPlays to print a line for each cue played.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CriAtomSource : MonoBehaviour
{
	/// <summary>When set, each play prints "[CRI] play sheet/cue (id N, play #n)".</summary>
	public static bool PrintPlays;

	public string cueSheet;
	public string cueName;
	public float volume = 1f;
	public bool androidUseLowLatencyVoicePool;
	readonly CriAtomExPlayer playerObj = new CriAtomExPlayer();
	public CriAtomExPlayer player => playerObj;

	public CriAtomExPlayback Play() => Play(CriAtom.GetCueSheet(cueSheet)?.acb?.Find(cueName), cueName);
	public CriAtomExPlayback Play(int cueId) => Play(CriAtom.GetCueSheet(cueSheet)?.acb?.Find(cueId), "id " + cueId);

	CriAtomExPlayback Play(CriAtomExAcb.Cue cue, string what)
	{
		if (cue == null) { Debug.LogWarning("CriAtomSource: no cue " + what + " in cue sheet " + cueSheet); return default; }
		cue.plays++;
		if (PrintPlays) Console.WriteLine("[CRI] play " + cueSheet + "/" + cue.name + " (id " + cue.id + ", play #" + cue.plays + ")");
		return player.Start(cue);
	}

	public void Stop() => player.Stop();
	public void Pause(bool sw) => player.Pause(sw);
	public bool IsPaused() => player.paused;

	void OnDestroy() => player.Stop();
}

public class CriAtomExPlayer
{
	public enum Status { Stop, Playing, PlayEnd }

	static readonly List<CriAtomExPlayer> active = new List<CriAtomExPlayer>();
	static uint lastId;
	static float lastTick;

	internal readonly List<CriAtomExPlayback.Voice> voices = new List<CriAtomExPlayback.Voice>();
	internal bool paused;
	bool ended;

	static CriAtomExPlayer() { Runtime.FrameTick += Tick; }

	internal CriAtomExPlayback Start(CriAtomExAcb.Cue cue)
	{
		CheckClock();
		var v = new CriAtomExPlayback.Voice(++lastId, this, cue);
		voices.Add(v);
		if (!active.Contains(this)) active.Add(this);
		return new CriAtomExPlayback(v);
	}

	internal void Remove(CriAtomExPlayback.Voice v, bool end)
	{
		if (!voices.Remove(v)) return;
		ended = end;
		if (voices.Count == 0) active.Remove(this);
	}

	/// <summary>Stopping keeps a pause (a playback started while paused starts paused).</summary>
	public void Stop() { foreach (var v in voices.ToList()) v.Stop(); ended = false; }

	public Status GetStatus() => voices.Count > 0 ? Status.Playing : ended ? Status.PlayEnd : Status.Stop;

	/// <summary>The player keeps no parameters of its own here (the volume lives on the source): nothing to reset.</summary>
	public void ResetParameters() { }

	internal void Pause(bool sw)
	{
		foreach (var v in voices) v.Now();
		paused = sw;
	}

	/// <summary>Time going back means the engine was started anew (Runtime.Reset): what played before is gone.</summary>
	static void CheckClock()
	{
		if (Time.time < lastTick) foreach (var p in active.ToList()) p.Stop();
		lastTick = Time.time;
	}

	static void Tick()
	{
		CheckClock();
		foreach (var p in active.ToList())
			foreach (var v in p.voices.ToList()) v.Advance();
	}
}

public struct CriAtomExPlayback
{
	public readonly uint id;
	readonly Voice voice;

	internal CriAtomExPlayback(Voice v) { voice = v; id = v.id; }

	Voice Live => voice != null && !voice.done ? voice : null;

	/// <summary>Play time in ms since the start (pauses not counted); -1 when not playing.</summary>
	public long GetTime() => Live == null ? -1 : (long)Live.Now();

	/// <summary>Index of the block being played; -1 when not playing or the cue has no blocks.</summary>
	public int GetCurrentBlockIndex() => Live == null || Live.cue.blocks.Length == 0 ? -1 : Live.block;

	/// <summary>The block to play when the current one ends (instead of the current one again).</summary>
	public void SetNextBlockIndex(int index) { if (Live != null && index >= 0 && index < Live.cue.blocks.Length) Live.next = index; }

	public void Stop() => Live?.Stop();

	internal sealed class Voice
	{
		internal readonly uint id;
		internal readonly CriAtomExAcb.Cue cue;
		readonly CriAtomExPlayer player;
		internal int block, next = -1;
		internal bool done;
		double elapsed, processed, pos;
		float lastTime;

		internal Voice(uint id, CriAtomExPlayer player, CriAtomExAcb.Cue cue) { this.id = id; this.player = player; this.cue = cue; lastTime = Time.time; }

		/// <summary>Play time in ms up to the engine's present time.</summary>
		internal double Now()
		{
			if (!player.paused && Time.time > lastTime) elapsed += (Time.time - lastTime) * 1000.0;
			lastTime = Time.time;
			return elapsed;
		}

		internal void Stop() { done = true; player.Remove(this, false); }

		/// <summary>Moves the position in the cue on by the time played since the last frame.</summary>
		internal void Advance()
		{
			double delta = Now() - processed;
			processed = elapsed;
			bool blocks = cue.blocks.Length > 0;
			while (delta > 0 && !done)
			{
				double end = blocks ? cue.BlockStart(block) + cue.blocks[block] : cue.length > 0 ? cue.length : double.PositiveInfinity;
				double step = Math.Min(delta, end - pos);
				Fire(pos, pos + step);
				pos += step; delta -= step;
				if (done || pos < end) continue;
				if (blocks) { if (next >= 0) block = next; next = -1; pos = cue.BlockStart(block); }
				else if (cue.loop) pos = 0;
				else { done = true; player.Remove(this, true); }
			}
		}

		void Fire(double from, double to)
		{
			foreach (var e in cue.events.Where(e => e.time >= from && e.time < to).ToList())
			{
				if (done) return;
				CriAtomExSequencer.Deliver(e.time, e.id, id, cue.id, e.tag);
			}
		}
	}
}

public static class CriAtomExSequencer
{
	public delegate void EventCbFunc(string eventParamsString);

	static EventCbFunc callback;
	static string separator = "\t";

	/// <summary>Sets the one callback of sequencer events. Its string holds, split by the separator:
	/// event time (ms in the cue), event id, playback id, cue id, the event's tag.</summary>
	public static void SetEventCallback(EventCbFunc func, string separator = "\t")
	{
		callback = func;
		CriAtomExSequencer.separator = separator;
	}

	internal static void Deliver(long time, int eventId, uint playbackId, int cueId, string tag)
	{
		if (callback == null) return;
		try { callback(string.Join(separator, time, eventId, playbackId, cueId, tag)); }
		catch (Exception e) { Runtime.OnException(e); }
	}
}
