/*
 * Downloads a queue of additional files one at a time, installs them, and reports the outcome
 * through a single bool callback. A start method resets the shared state (the downloaded-path
 * dictionary, the callback and the progress popup) and fills the queue from a given list or from a
 * package's file list. DownloadAdditionalFile then takes the head of the queue and asks
 * FileDownloader for it, and each completion records the local path and loops back. When the queue
 * is empty, a coroutine puts each downloaded file in place, unzipping zip entries first, then
 * closes the popup and reports true.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

/// <summary>
/// 追加ファイルのダウンロード
/// </summary>
public class DownLoadAdditionalFile : SingletonMonoBehaviour<DownLoadAdditionalFile>
{
	/// <summary>
	/// ダウンロードでステータスバー表示などに使用
	/// </summary>
	private ProgressPopup progress;
	/// <summary>
	/// ダウンロードするファイルのリスト
	/// </summary>
	private List<AdditionalFileVersion> downloadFileList;
	/// <summary>
	/// ダウンロード終了後のコールバック
	/// </summary>
	private UnityAction<bool> fileDownloadCallBack;

	/// <summary>
	/// 現在のダウンロードファイル
	/// </summary>
	private AdditionalFileVersion currentDownloadFile;

	/// <summary>
	/// ダウンロード済みのファイル
	/// </summary>
	private Dictionary<AdditionalFileVersion, string> downloadedFileDic = new Dictionary<AdditionalFileVersion, string>();

	public static void StartDownloadFile(List<AdditionalFileVersion> list, UnityAction<bool> callBack)
	{
		Instance.StartDownLoad(list, callBack);
	}

	public static void StartDownloadPackage(int packageId, UnityAction<bool> callBack)
	{
		Instance.StartDownLoad(packageId, callBack);
	}

	private bool StartDownLoad(List<AdditionalFileVersion> list, UnityAction<bool> callBack)
	{
		// The dictionary is recreated on each run so that entries from an earlier run are not
		// installed again.
		downloadedFileDic = new Dictionary<AdditionalFileVersion, string>();
		this.fileDownloadCallBack = callBack;
		progress = FileDownloader.LoadProgressBarPopup(ProgressPopup.eStatus.Downloads);
		progress.AddMaxDownLoadNum(list.Count);
		// The caller's list itself becomes the queue and is emptied as files are taken from it.
		downloadFileList = list;
		// An empty list goes straight to installation with nothing to copy and reports true.
		DownloadAdditionalFile();

		return true;
	}

	private bool StartDownLoad(int packageId, UnityAction<bool> callBack)
	{
		downloadedFileDic = new Dictionary<AdditionalFileVersion, string>();
		this.fileDownloadCallBack = callBack;
		progress = FileDownloader.LoadProgressBarPopup(ProgressPopup.eStatus.DownloadsPackage);

		downloadFileList = AdditionalFileVersionManager.GetPackageFile(packageId);
		// A null package file list closes the popup and reports false at once, and no download
		// starts.
		if (downloadFileList == null)
		{
			FileDownloader.CloseProgressBar();
			callBack(false);
			return false;
		}

		progress.AddMaxDownLoadNum(downloadFileList.Count);

		DownloadAdditionalFile();

		return true;
	}

	/// <summary>
	/// 追加ファイルのダウンロード処理
	/// </summary>
	private void DownloadAdditionalFile()
	{
		// Each completed download recurses here, so the queue drains front to back, one file at a
		// time.
		if (downloadFileList.Count < 1)
		{
			//全てのダウンロードが終わったら書き込み処理へ
			InstallDownLoadedFile();

			return;
		}

		// The entry is taken before it is removed, which keeps currentDownloadFile as the key
		// under which OnCompleteDownloadAdditionalFile stores the local path.
		currentDownloadFile = downloadFileList[0];
		downloadFileList.RemoveAt(0);

		//ダウンロードURI設定
		string file = currentDownloadFile.name;
		// The URI is the base for the current data version plus the entry name; FileDownloader
		// names the saved temporary file after the last segment of this URI.
		string uriPath = EnvironmentManager.GetDownloadDataBaseUri(DownloadAndInitializeStatus.Version) + "/" + file;

		progress.SetValue(0);

		//ダウンロード
		FileDownloader.DownLoadWithRetry(uriPath, progress.SetValue, OnCompleteDownloadAdditionalFile);
	}

	/// <summary>
	/// 追加ファイルのダウンロード終了後
	/// </summary>
	/// <param name="result">true:成功</param>
	/// <param name="message">成功時はローカルのパス、失敗時はエラーメッセージ</param>
	private void OnCompleteDownloadAdditionalFile(bool result, string message)
	{
		progress.CountUpProgressRate();

		// On failure the popup and intro are removed, no later files are fetched, and the false
		// callback waits until the error dialog is dismissed.
		if (!result)
		{
			FileDownloader.CloseProgressBar();

			//IntroDownloadを削除
			IntroDownload.EndIntro();

			PopupMenuLoader.LoadDialogPopup(LocalizeManager.Text("COMMON_ERROR"),
												"Download Faild:" + message,
												() =>
												{
													fileDownloadCallBack(false);
												});
			return;
		}

		// On success, message is the local path, so the dictionary maps each entry to its
		// downloaded copy.
		downloadedFileDic[currentDownloadFile] = message;

		//次のファイルのダウンロード
		DownloadAdditionalFile();
	}

	/// <summary>
	/// zipの場合解凍して。なければ配置
	/// </summary>
	private void InstallDownLoadedFile()
	{
		StartCoroutine( IESetStatusMessage()  );
	}

	private IEnumerator IESetStatusMessage()
	{
		// The index only drives the bar. With 4 downloaded files, the third gets 2 / 4 = 0.5
		// before it is installed.
		foreach ( var item in downloadedFileDic.Select( (pair, index) => new { pair, index } ) )
		{
			var progressRate = (float)item.index / downloadedFileDic.Count ;
			progress.SetStatusText( item.pair.Key.name );
			progress.SetValue( progressRate );
			// Yields a frame so the status text and bar redraw before the blocking copy or unzip.
			yield return null;

			if ( item.pair.Key.type == AdditionalFileVersion.eFileType.zip )
				InstallSoundFile( item.pair.Key, item.pair.Value );
			else
				FileTools.CopyToUnderDir( item.pair.Value, Path.GetDirectoryName( AdditionalFileVersionManager.FilePath( item.pair.Key ) ) );
		}

		FileDownloader.CloseProgressBar();
		fileDownloadCallBack( true );
	}

	/// <summary>
	/// サウンドファイルをデータベースディレクトリにインストールする
	/// </summary>
	/// <param name="file">File.</param>
	/// <param name="zipFilePath">Zip file path.</param>
	private void InstallSoundFile( AdditionalFileVersion file, string zipFilePath )
	{
		//一時ディレクトリ作成
		if ( !Directory.Exists( Global.unZipTemporary ) )
			Directory.CreateDirectory( Global.unZipTemporary );

		//解凍
		FileTools.UnZip( zipFilePath, Global.unZipTemporary );

		//所属しているファイルの取得
		var list = AdditionalFileVersionManager.GetZipChild( file.name );

		//所属するファイルを配置
		foreach ( var f in list )
		{
			var from = Global.unZipTemporary + "/" + f.name;
			var to = string.Empty;
			switch ( f.type )
			{
				case AdditionalFileVersion.eFileType.bgm: to = Global.soundDataBGMDir; break;
				case AdditionalFileVersion.eFileType.intro: to = Global.soundDataINTRODir; break;
				case AdditionalFileVersion.eFileType.se: to = Global.soundDataSEDir; break;
				// Member types other than bgm, intro and se are skipped and stay in the temporary
				// folder until it is cleaned below.
				default: continue;
			}

			FileTools.CopyToUnderDir( from, to );
		}

		//一時領域を削除
		FileTools.CleanDirectory( Global.unZipTemporary );
		Directory.Delete( Global.unZipTemporary );
	}
}
