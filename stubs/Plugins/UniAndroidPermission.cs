// Stand-in for the UniAndroidPermission plug-in (Android runtime permissions): the device is not rebuilt;
// every permission asked for is granted (the player accepts), recorded and printed.
using System;
using System.Collections.Generic;

public enum AndroidPermission
{
	READ_PHONE_STATE,
}

public static class UniAndroidPermission
{
	/// <summary>The permissions asked for, in order.</summary>
	public static readonly List<AndroidPermission> Requested = new List<AndroidPermission>();

	public static void RequestPremission(AndroidPermission permission, Action onAllow, Action onDeny)
	{
		Requested.Add(permission);
		Console.WriteLine("[AndroidPermission] " + permission + " granted");
		if (onAllow != null) onAllow();
	}
}
