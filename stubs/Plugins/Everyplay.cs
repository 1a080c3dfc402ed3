// Stand-in for the Everyplay plug-in (game-play video recording and sharing, with a face camera).
// Recording and the video player are not rebuilt: calls are recorded (Everyplay.Calls) and printed; the
// state they set is kept. The face-camera permission asked for is granted (the player accepts). The video
// player opened by PlayLastRecording is closed by the player at the next frame (WasClosed is raised then).
using System;
using System.Collections.Generic;

public static class Everyplay
{
	/// <summary>Every call made, in order.</summary>
	public static readonly List<string> Calls = new List<string>();

	/// <summary>Raised when the player closes the video player.</summary>
	public static event Action WasClosed;

	static bool recording, paused, hasRecording, faceCamPermission, faceCamSession, closePending;

	static Everyplay()
	{
		UnityEngine.Runtime.FrameTick += OnFrame;
	}

	static void Record(string call)
	{
		Calls.Add(call);
		Console.WriteLine("[Everyplay] " + call);
	}

	static void OnFrame()
	{
		if (!closePending) return;
		closePending = false;
		Record("player closed");
		WasClosed?.Invoke();
	}

	public static void StartRecording()
	{
		recording = true;
		paused = false;
		Record("StartRecording");
	}

	public static void StopRecording()
	{
		if (recording) hasRecording = true;
		recording = false;
		paused = false;
		Record("StopRecording");
	}

	public static void PauseRecording()
	{
		if (recording) paused = true;
		Record("PauseRecording");
	}

	public static void ResumeRecording()
	{
		paused = false;
		Record("ResumeRecording");
	}

	public static void PlayLastRecording()
	{
		Record("PlayLastRecording" + (hasRecording ? "" : " (no recording)"));
		closePending = true;
	}

	public static void FaceCamRequestRecordingPermission()
	{
		faceCamPermission = true;
		Record("FaceCamRequestRecordingPermission: granted");
	}

	public static bool FaceCamIsRecordingPermissionGranted() => faceCamPermission;

	public static void FaceCamStartSession()
	{
		faceCamSession = faceCamPermission;
		Record("FaceCamStartSession" + (faceCamPermission ? "" : " (no permission)"));
	}

	public static bool FaceCamIsSessionRunning() => faceCamSession;

	public static void FaceCamStopSession()
	{
		faceCamSession = false;
		Record("FaceCamStopSession");
	}
}
