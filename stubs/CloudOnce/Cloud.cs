// Stand-in for the CloudOnce plug-in (Trollpants.CloudOnce: Google Play Games Services / Game Center):
// sign-in, cloud save of the cloud variables, leaderboards and achievements.
// The platform services are not rebuilt. The stand-in starts signed out; a sign-in that the game asks for
// succeeds (as a player who accepts the platform's sign-in). The cloud variables, the saved snapshot, the
// submitted scores and the unlocked achievements are kept in "cloudonce.json" under
// Application.persistentDataPath. Completion callbacks are delivered at once. A new start of the player is a new
// session: signed out again, the listeners gone.
using System;
using UnityEngine.Events;
using Trollpants.CloudOnce.Internal;

namespace Trollpants.CloudOnce
{
	public static class Cloud
	{
		public static event UnityAction OnInitializeComplete;
		public static event UnityAction<bool> OnSignedInChanged;
		public static event UnityAction<bool> OnCloudSaveComplete;
		public static event UnityAction<bool> OnCloudLoadComplete;

		public static bool IsSignedIn => CloudState.Current.signedIn;

		/// <summary>A new start of the player (the engine's reset) has no listeners yet.</summary>
		static Cloud()
		{
			UnityEngine.Runtime.NewStart += () => { OnInitializeComplete = null; OnSignedInChanged = null; OnCloudSaveComplete = null; OnCloudLoadComplete = null; };
		}

		/// <summary>Starts the service; signs in when autoSignIn is asked, then loads the cloud save when autoCloudLoad is asked.</summary>
		public static void Initialize(bool cloudSave, bool autoSignIn, bool autoCloudLoad)
		{
			var s = CloudState.Current;
			s.cloudSaveEnabled = cloudSave;
			CloudState.Log("Initialize (cloudSave=" + cloudSave + ", autoSignIn=" + autoSignIn + ", autoCloudLoad=" + autoCloudLoad + ")");
			if (autoSignIn && !s.signedIn) SignInNow(autoCloudLoad, null);
			s.initialized = true;
			OnInitializeComplete?.Invoke();
		}

		/// <summary>Asks the platform to sign in; the player accepts.</summary>
		public static void SignIn(bool autoCloudLoad, UnityAction<bool> callback)
		{
			SignInNow(autoCloudLoad, callback);
		}

		public static void SignOut()
		{
			var s = CloudState.Current;
			if (!s.signedIn) return;
			s.signedIn = false;
			CloudState.Log("signed out");
			OnSignedInChanged?.Invoke(false);
		}

		static void SignInNow(bool autoCloudLoad, UnityAction<bool> callback)
		{
			var s = CloudState.Current;
			bool changed = !s.signedIn;
			s.signedIn = true;
			if (changed) CloudState.Log("signed in");
			callback?.Invoke(true);
			if (changed) OnSignedInChanged?.Invoke(true);
			if (autoCloudLoad && s.cloudSaveEnabled) Storage.Load();
		}

		/// <summary>Cloud save: a snapshot of every cloud variable.</summary>
		public static class Storage
		{
			/// <summary>Uploads a snapshot of the cloud variables (only while signed in, with cloud save on).</summary>
			public static void Save()
			{
				var s = CloudState.Current;
				bool ok = s.signedIn && s.cloudSaveEnabled;
				if (ok) s.SaveSnapshot();
				CloudState.Log(ok ? "cloud save: snapshot of " + s.data.variables.Count + " variables saved" : "cloud save refused (not signed in or cloud save off)");
				OnCloudSaveComplete?.Invoke(ok);
			}

			/// <summary>Downloads the saved snapshot into the cloud variables (only while signed in, with cloud save on).</summary>
			public static void Load()
			{
				var s = CloudState.Current;
				bool ok = s.signedIn && s.cloudSaveEnabled;
				if (ok) s.LoadSnapshot();
				CloudState.Log(ok ? (s.data.snapshot == null ? "cloud load: no saved snapshot" : "cloud load: snapshot of " + s.data.snapshotTime + " loaded") : "cloud load refused (not signed in or cloud save off)");
				OnCloudLoadComplete?.Invoke(ok);
			}
		}

		public static class Leaderboards
		{
			/// <summary>Records the score on the board while signed in.</summary>
			public static void SubmitScore(string leaderboardId, long score)
			{
				var s = CloudState.Current;
				if (!s.signedIn) { CloudState.Log("leaderboard " + leaderboardId + ": score " + score + " not submitted (not signed in)"); return; }
				s.SubmitScore(leaderboardId, score);
				CloudState.Log("leaderboard " + leaderboardId + ": score " + score + " submitted");
			}

			/// <summary>The platform's leaderboard screen: prints the best recorded score of each board (or of one board).</summary>
			public static void ShowOverlay(string leaderboardId)
			{
				var s = CloudState.Current;
				CloudState.Log("leaderboard overlay" + (string.IsNullOrEmpty(leaderboardId) ? "" : " " + leaderboardId));
				foreach (var kv in s.data.leaderboards)
					if (string.IsNullOrEmpty(leaderboardId) || kv.Key == leaderboardId)
						CloudState.Log("  " + kv.Key + ": best " + (kv.Value.Count == 0 ? 0 : System.Linq.Enumerable.Max(kv.Value)));
			}
		}

		public static class Achievements
		{
			/// <summary>Unlocks the achievement while signed in; the callback gets the result.</summary>
			public static void UnlockAchievement(string achievementId, Action<CloudRequestResult<bool>> onComplete)
			{
				var s = CloudState.Current;
				CloudRequestResult<bool> result;
				if (s.signedIn)
				{
					s.Unlock(achievementId);
					CloudState.Log("achievement " + achievementId + " unlocked");
					result = new CloudRequestResult<bool>(true, null);
				}
				else
				{
					CloudState.Log("achievement " + achievementId + " not unlocked (not signed in)");
					result = new CloudRequestResult<bool>(false, "Not signed in.");
				}
				onComplete?.Invoke(result);
			}

			/// <summary>The platform's achievement screen: prints the unlocked achievements.</summary>
			public static void ShowOverlay()
			{
				var s = CloudState.Current;
				CloudState.Log("achievement overlay: " + (s.data.achievements.Count == 0 ? "(none unlocked)" : string.Join(", ", s.data.achievements)));
			}
		}
	}
}
