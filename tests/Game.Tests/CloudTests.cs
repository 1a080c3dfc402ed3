using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The cloud (J25) from the options' game data popup: sign-in, backup and restore, the overlays and the achievement queue.</summary>
public class CloudTests
{
	/// <summary>A fresh start to its end, the player registered (as the welcome scene does), the option menu's game data popup open.</summary>
	static void GameData()
	{
		Player.Start();
		Program.Wait(30f);
		PlayerData.RegisterPlayer("Player1");
		PopupMenuLoader.LoadPopupMenu(PopupMenuLoader.ePopupType.OptionTop);
		Program.Run(1);
		Program.Click("GamedataButton");
	}

	static void Click(string name) => Assert.True(Program.Click(name), "no " + name);
	static string Text(string name) => Program.Active<Text>().LastOrDefault(t => t.name == name)?.text;
	static bool Shown(string name) => Program.Active<Transform>().Any(t => t.name == name);
	static bool BarrierUp => GameObject.Find("SceneBarrier") != null;

	/// <summary>What the platform holds (the sign-in service's record under the persistent-data folder).</summary>
	static JObject Platform() => JObject.Parse(File.ReadAllText(Path.Combine(Application.persistentDataPath, "cloudonce.json")));

	[Fact]
	public void ABackupThenARestoreGivesBackTheSavedPlayerDataAfterTheRestart()
	{
		GameData();
		Click("SignInButton");
		Assert.Equal("Sign out", Text("SignOutLabel"));
		Click("CloudSave");
		Program.Wait(1f);
		Assert.Equal(LocalizeManager.Text("OPTION_GAMEDATA_SAVE_DONE"), Text("Message"));
		Assert.False(BarrierUp);
		Click("NoButton");

		// the local data changes while cloud save is off: nothing goes to the cloud
		Click("CloudSave");
		PlayerData.ChangePlayerName("Player2");
		Click("GameDataDownloadButton");
		Assert.Equal(LocalizeManager.Text("RECOVERY_ASK_TITLE"), Text("Title"));
		Assert.Contains("Player1", Text("Message"));
		Click("YesButton");
		Program.Wait(1f);
		Assert.Equal(LocalizeManager.Text("RECOVERY_RESTART_TITLE"), Text("Title"));
		Click("NoButton");
		Program.Wait(30f);

		Assert.True(Player.Loaded("UITitleScene"));
		Assert.Equal("Player1", PlayerData.GetPlayerName());
		Assert.True(PlayerData.GetIsActiveCloudSave());

		// the restart's start has made the cloud ready again: the restore asks
		PopupMenuLoader.LoadPopupMenu(PopupMenuLoader.ePopupType.OptionTop);
		Program.Run(1);
		Click("GamedataButton");
		Click("GameDataDownloadButton");
		Assert.Equal(LocalizeManager.Text("RECOVERY_ASK_TITLE"), Text("Title"));
	}

	[Fact]
	public void APlayerWhoSignedInIsSignedInAgainAtTheNextStartOfTheProgram()
	{
		GameData();
		Click("SignInButton");

		Player.Launch();
		Assert.False(Trollpants.CloudOnce.Cloud.IsSignedIn);
		Program.Wait(30f);
		Assert.True(Trollpants.CloudOnce.Cloud.IsSignedIn);
	}

	[Fact]
	public void AnAchievementUnlockedWhileSignedOutIsQueuedAndSentAfterSignIn()
	{
		GameData();
		AchievementManager.SetAchieve(6);  // as the game end's check reaches it
		Assert.Equal("AchievementId_6", PlayerPrefs.GetString("AchievementQueue"));

		Click("SignInButton");

		Assert.Equal("", PlayerPrefs.GetString("AchievementQueue"));
		Assert.Equal(new[] { "AchievementId_6" }, Platform()["achievements"].Values<string>());
	}

	/// <summary>Once the service is started, an unlock goes to the platform; signed out, the platform refuses it and the refusal queues it.</summary>
	[Fact]
	public void AnUnlockThePlatformRefusesAfterASignOutIsQueuedAndSentAtTheNextSignIn()
	{
		GameData();
		Click("SignInButton");
		Click("SignInButton");
		AchievementManager.SetAchieve(6);
		Assert.Equal("AchievementId_6", PlayerPrefs.GetString("AchievementQueue"));
		Assert.Empty(Platform()["achievements"]);

		Click("SignInButton");

		Assert.Equal("", PlayerPrefs.GetString("AchievementQueue"));
		Assert.Equal(new[] { "AchievementId_6" }, Platform()["achievements"].Values<string>());
	}

	/// <summary>A sign-in loads the cloud's older save into the cloud variables; the backup that follows stores the files as they are now.</summary>
	[Fact]
	public void TheBackupAtASignInStoresTheFilesNotTheCloudsOlderCopy()
	{
		GameData();
		Click("SignInButton");
		Click("CloudSave");
		Program.Wait(1f);
		Click("NoButton");
		Click("SignInButton");
		Assert.Equal("Sign in", Text("SignInLabel"));
		PlayerData.ChangePlayerName("Player2");

		Click("SignInButton");
		Program.Wait(1f);
		Click("NoButton");
		Click("GameDataDownloadButton");

		Assert.Contains("Player2", Text("Message"));
	}

	[Fact]
	public void SignedOutTheOverlaysAndTheRestoreGiveTheNotSignedInDialog()
	{
		GameData();
		Click("SignInButton");  // the service started (the restore needs it), then signed out
		Click("SignInButton");
		Click("GameDataDownloadButton");
		Assert.Equal(LocalizeManager.Text("COMMON_NOT_SIGNIN_TITLE"), Text("Title"));
		Click("NoButton");
		PopupMenuLoader.CloseMenuesAll();

		foreach (var popup in new[] { PopupMenuLoader.ePopupType.Achievement, PopupMenuLoader.ePopupType.Ranking })
		{
			PopupMenuLoader.LoadPopupMenu(popup);
			Program.Wait(1f);
			Click("CloudButton");
			Assert.Equal(LocalizeManager.Text("COMMON_NOT_SIGNIN_DESC"), Text("Message"));
			Click("NoButton");
			PopupMenuLoader.CloseMenuesAll();
		}
	}

	/// <summary>The cloud refuses a save while signed out: the backup asks to retry; yes tries again, no takes the barrier down.</summary>
	[Fact]
	public void ARefusedBackupAsksToRetryAndNoTakesTheBarrierDown()
	{
		GameData();
		Click("CloudSave");
		Program.Wait(1f);
		Assert.Equal(LocalizeManager.Text("OPTION_GAMEDATA_SAVE_RETRY"), Text("Message"));
		Assert.True(BarrierUp);

		Click("YesButton");
		Program.Wait(1f);
		Assert.Equal(LocalizeManager.Text("OPTION_GAMEDATA_SAVE_RETRY"), Text("Message"));
		Click("NoButton");

		Assert.False(BarrierUp);
		Assert.False(Shown("DialogPopup"));
		Assert.Equal(JTokenType.Null, Platform()["snapshot"].Type);
	}

	/// <summary>A saved object of a type that the player's data does not hold; it notes when it is built.</summary>
	[Serializable]
	public class NotAPlayer
	{
		public static bool Built;
		[OnDeserialized] void OnBuilt(StreamingContext context) => Built = true;
	}

	/// <summary>The cloud's player data holds another type: the restore builds none of it and says there is no saved data.</summary>
	[Fact]
	public void ARestoreOfCloudPlayerDataOfAnotherTypeBuildsNothingAndSaysThereIsNoData()
	{
		GameData();
		Click("SignInButton");
		Click("CloudSave");
		Program.Wait(1f);
		Click("NoButton");
		var stream = new MemoryStream();
		new BinaryFormatter().Serialize(stream, new NotAPlayer());
		Trollpants.CloudOnce.CloudVariables.PlayerData = Convert.ToBase64String(stream.ToArray());
		Trollpants.CloudOnce.Cloud.Storage.Save();

		NotAPlayer.Built = false;
		Click("GameDataDownloadButton");

		Assert.False(NotAPlayer.Built);
		Assert.Equal(LocalizeManager.Text("RECOVERY_NO_DATA_ERROR_TITLE"), Text("Title"));
	}
}
