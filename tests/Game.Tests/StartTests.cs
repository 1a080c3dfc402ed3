/*
 * The start is checked against the patch server: what the first online start installs and saves,
 * the title's wait for it, offline starts and their error dialogs, and a clean restart. The
 * version list's parsing, its diff and filters, the health check and package downloads are checked
 * on their own. Reachability is static, so each test that turns it off restores it in a finally.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
	/// <summary>
	/// Fetches the served version list synchronously through .Result, for comparing installed state
	/// with it.
	/// </summary>
	static string ServedList() => new HttpClient().GetStringAsync(Program.Server.Url + "/DATA/1/a/version_list.dat").Result;

	static void OnlineStart()
	{
		Player.Start();
		// 30 s lets the first start finish its downloads.
		Program.Wait(30f);
	}

	[Fact]
	public void OnlineStartInstallsTheListedFilesAndSavesTheList()
	{
		OnlineStart();

		var listed = AdditionalFileVersion.CreateList(ServedList());
		// Zip entries are left out of the size check.
		foreach (var file in listed.Where(f => f.type != AdditionalFileVersion.eFileType.zip))
			Assert.Equal(file.fileSize, new FileInfo(AdditionalFileVersionManager.FilePath(file)).Length);
		var saved = FileSaver.Load<List<AdditionalFileVersion>>(Global.downloadVersionFilePath);
		Assert.Equal(listed.Select(f => f.name), saved.Select(f => f.name));
		Assert.Equal(2, PackageManager.GetPackageList().Count);
		Assert.NotNull(AssetBundlePackageResouces.GetPreLoadResources(2).BackGround);
		Assert.NotNull(CriAtom.GetCueSheet("BgmSkin005"));
		// No SceneBarrier and a TapOKText shown: the start has ended on the title.
		Assert.Null(GameObject.Find("SceneBarrier"));
		Assert.NotNull(GameObject.Find("TapOKText"));
	}

	[Fact]
	public void TheTitleTakesNoTapUntilTheStartIsDoneThenGoesToAFullHome()
	{
		OnlineStart();
		PlayerData.RegisterPlayer("Player");
		GlobalInitializer.ReStart();
		Program.Run(1);
		InGame.Until(() => Player.Loaded("UITitleScene"), 15f);
		Assert.NotNull(Object.FindObjectOfType<ProgressPopup>());

		// The first tap falls while the ProgressPopup is up and leaves the title; the second,
		// after the start ends, reaches home.
		Program.Tap(new Vector2(540, 300));
		Program.Wait(2f);
		Assert.False(Player.Loaded("UIHomeScene"));
		Program.Tap(new Vector2(540, 300));
		Program.Wait(2f);
		Assert.True(Player.Loaded("UIHomeScene"));
		Assert.Equal(2, Object.FindObjectsOfType<HomePackage>().Length);
	}

	[Fact]
	public void OfflineStartWithNothingDownloadedShowsTheErrorDialogAndRestartsInTheSavedLanguage()
	{
		Player.Start();
		Application.internetReachability = NetworkReachability.NotReachable;
		try
		{
			Program.Wait(8f);
			var message = GameObject.Find("Message").GetComponent<Text>();
			Assert.Equal(LocalizeManager.Text("ERROR_DOWNLOAD_DESC_03"), message.text);

			// English is loaded before No, so the restarted start's message must come in English,
			// read from the resource with its escaped "\n" turned into line breaks.
			LocalizeManager.LoadDictionary(SystemLanguage.English);
			Program.Click("NoButton");
			Program.Run(2);
			Assert.True(Player.Loaded("SplashScene"));

			Program.Wait(8f);
			var english = Resources.Load<LangDictionary>("Common/LocalizeData/English").CreateDictionary();
			Assert.Equal(english["ERROR_DOWNLOAD_DESC_03"].Replace("\\n", "\n"), GameObject.Find("Message").GetComponent<Text>().text);
		}
		finally { Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; }
	}

	[Fact]
	public void CleanRestartEmptiesThePackageAndSoundFoldersAndGoesBackToTheSplash()
	{
		OnlineStart();

		GlobalInitializer.CleanAndReStart();
		Program.Run(1);
		Assert.Empty(Directory.GetFileSystemEntries(Global.PackageDirPath));
		Assert.Empty(Directory.GetFileSystemEntries(Global.soundBaseDir));
		Assert.True(Player.Loaded("SplashScene"));
	}

	[Fact]
	public void TheListSkipsCommentsAndBadRowsAndGivesZipChildrenTheirZipButNoVersion()
	{
		// Lines starting with # and blank lines are skipped, \r\n is accepted, and broken.lab,
		// with five of the seven fields, is dropped.
		var list = AdditionalFileVersion.CreateList("# name, version, zip, package, type, crc, size\n"
			+ "master.lab, 3, , 0, asset, 1A2B, 100\r\n\n"
			+ "sound.zip, 2, , 1, zip, 0, 50\n"
			+ "Bgm.acb, 2, sound.zip, 1, bgm, FFFF, 20\n"
			+ "broken.lab, 1, , 0, asset\n");

		Assert.Equal(new[] { "master.lab", "sound.zip", "Bgm.acb" }, list.Select(f => f.name));
		// The crc is read as hex (1A2B gives 0x1A2B); an empty zip field gives "", not null.
		Assert.Equal((3, 0x1A2B, 100L, ""), (list[0].version, (int)list[0].Crc, list[0].fileSize, list[0].parentZipFileName));
		// A file inside a zip gets version -1.
		Assert.Equal((-1, "sound.zip", 1, AdditionalFileVersion.eFileType.bgm), (list[2].version, list[2].parentZipFileName, list[2].PackageId, list[2].type));
	}

	[Fact]
	public void TheDiffKeepsNewAndChangedFilesAndTheFiltersPickWhatEachStartNeeds()
	{
		OnlineStart();
		var lines = ServedList().Split('\n').ToList();
		// Updating with the list just installed gives no diff.
		Assert.Empty(AdditionalFileVersionManager.Update(string.Join("\n", lines)));

		int i = lines.FindIndex(l => l.StartsWith("package001.lab"));
		// package001.lab's last field, its size, becomes 1 so its row differs; package003.lab is
		// new; only these two come back, in list order.
		lines[i] = lines[i].Substring(0, lines[i].LastIndexOf(',')) + ", 1";
		lines.Add("package003.lab, 1, , 3, asset, 0, 10");
		var diff = AdditionalFileVersionManager.Update(string.Join("\n", lines));

		Assert.Equal(new[] { "package001.lab", "package003.lab" }, diff.Select(f => f.name));
		Assert.All(AdditionalFileVersionManager.GetFirstDownloadTargetFile(), f => Assert.True(f.PackageId <= 0));
		Assert.Equal(new[] { 1 }, AdditionalFileVersionManager.GetDownloadTargetPackageFile().Select(f => f.PackageId).Distinct());
		Assert.Equal(new[] { 0, 1 }, AdditionalFileVersionManager.GetOffLineModeFile().Select(f => f.PackageId).Distinct());
		// Lists the files whose parent zip is sound_pack001.zip.
		Assert.Equal(new[] { "BgmSkin001.acb", "BgmSkin002.acb", "BgmSkin003.acb", "SePack001.acb" }, AdditionalFileVersionManager.GetZipChild("sound_pack001.zip").Select(f => f.name));
	}

	[Fact]
	public void TheHealthCheckReportsResizedOrMissingFilesAndAZipForItsMissingChild()
	{
		OnlineStart();
		var list = AdditionalFileVersionManager.GetOffLineModeFile();
		// A space makes package001.lab one byte longer than listed; master.lab and BgmSkin002.acb
		// are deleted, and the missing child is reported through its zip, sound_pack001.zip.
		File.AppendAllText(AdditionalFileVersionManager.FilePath(list.First(f => f.name == "package001.lab")), " ");
		File.Delete(AdditionalFileVersionManager.FilePath(list.First(f => f.name == "master.lab")));
		File.Delete(AdditionalFileVersionManager.FilePath(list.First(f => f.name == "BgmSkin002.acb")));

		List<AdditionalFileVersion> result = null;
		HealthCheckPackage.HealthCheck(list, r => result = r);
		// The result comes through the callback, so frames are run for it to be called.
		Program.Run(list.Count + 2);

		Assert.Equal(new[] { "master.lab", "package001.lab", "sound_pack001.zip" }, result.Select(f => f.name).OrderBy(n => n));
	}

	/// <summary>A package's download fetches that package's files only; a package with no file list ends at once: its popup closed,
	/// the failure reported.</summary>
	[Fact]
	public void APackageDownloadFetchesOnlyItsOwnFilesAndOneWithNoFileListEndsAtOnce()
	{
		OnlineStart();
		// With package 2 paid as well, the download of 1 must still fetch only package 1's files.
		PackageManager.SetPaied(2);  // as a purchase the store pays does
		// Emptying the temporary folder first means its files afterwards are exactly what this
		// download fetched.
		FileDownloader.ClearTmporaryFile();
		bool? result = null;
		DownLoadAdditionalFile.StartDownloadPackage(1, r => result = r);
		InGame.Until(() => result != null, 30f);

		Assert.True(result);
		Assert.Equal(AdditionalFileVersion.CreateList(ServedList()).Where(f => f.PackageId == 1).Select(f => f.name).OrderBy(n => n),
			Directory.GetFiles(Global.temporaryDirPath).Select(Path.GetFileName).OrderBy(n => n));

		result = null;
		// Package 3 has no files in the served list: after one frame the result is false and no
		// ProgressPopup is left.
		DownLoadAdditionalFile.StartDownloadPackage(3, r => result = r);
		Program.Run(1);
		Assert.False(result);
		Assert.Null(Object.FindObjectOfType<ProgressPopup>());
	}

	/// <summary>The next launch, offline, with one package's preload file gone: the other packages' art is still loaded and the
	/// health check's "files missing" dialog shows.</summary>
	[Fact]
	public void AnOfflineStartWithAPreloadFileMissingLoadsTheOtherPackagesAndShowsTheMissingFilesDialog()
	{
		OnlineStart();
		File.Delete(Global.PackagePreLoadAssetBundlePath(2));
		// Resets the static start state so Launch runs as a new process would; the finally does it
		// again so later tests start fresh.
		NewProcess();
		Application.internetReachability = NetworkReachability.NotReachable;
		try
		{
			Player.Launch();
			Program.Wait(8f);
			Assert.Equal(LocalizeManager.Text("ERROR_DOWNLOAD_DESC_04"), GameObject.Find("Message").GetComponent<Text>().text);
			Assert.NotNull(AssetBundlePackageResouces.GetPreLoadResources(1).BackGround);
		}
		finally { Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; NewProcess(); }
	}

	/// <summary>As in a new process of the program: no initializer has run and no art is preloaded yet.</summary>
	static void NewProcess()
	{
		// A null initStateList stands for no initializer run; preLoadResources is emptied in
		// place.
		typeof(GlobalInitializer).GetField("initStateList", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		((System.Collections.IDictionary)typeof(AssetBundlePackageResouces).GetField("preLoadResources", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
	}
}

