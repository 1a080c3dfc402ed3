/*
 * Fetches the additional file list for the current data version, with no retry dialogs, and hands
 * the parsed list to a callback, passing null when the download fails. The progress popup is
 * closed in both cases before the callback runs.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

/// <summary>
/// 追加ファイルのリストをダウンロード
/// </summary>
public class DownLoadAdditionalFileList : SingletonMonoBehaviour<DownLoadAdditionalFileList>
{
	/// <summary>
	/// ダウンロードリストのプログレス
	/// </summary>
	private ProgressPopup progress;
	private UnityAction<List<AdditionalFileVersion>> callBackDownLoadAdditionalFile;


	public static void StartDownloadListFile(UnityAction<List<AdditionalFileVersion>> callBack)
	{
		Instance.StartDownLoadAdditionalFile(callBack);
	}

	/// <summary>
	/// サーバーから追加ファイルリストをダウンロード
	/// </summary>
	private void StartDownLoadAdditionalFile(UnityAction<List<AdditionalFileVersion>> callBack)
	{
		callBackDownLoadAdditionalFile = callBack;
		progress = FileDownloader.LoadProgressBarPopup(ProgressPopup.eStatus.FileListCheck);
		FileDownloader.DownLoad(EnvironmentManager.GetDownloadFileListURI(DownloadAndInitializeStatus.Version), progress.SetValue, CallBackFinishDownLoadAdditionalList);
	}

	/// <summary>
	/// 追加ファイルリストダウンロード処理終了後
	/// </summary>
	private void CallBackFinishDownLoadAdditionalList(bool success, string message)
	{
		FileDownloader.CloseProgressBar();
		if (!success)
		{
			IntroDownload.EndIntro();
			// Null is the failure signal, so callers must check for it before using the list.
			callBackDownLoadAdditionalFile(null);

			return;
		}

		string resultText = FileTools.ReadTextFile(message);

		// The returned list is whatever AdditionalFileVersionManager.Update builds from the
		// downloaded text.
		var list = AdditionalFileVersionManager.Update(resultText);

        callBackDownLoadAdditionalFile(list);
	}
}
