/*
 * Downloads the version file with a query appended and closes the progress popup. It then reports
 * through a bool callback whether the download succeeded and whether DownloadAndInitializeStatus
 * found a positive version in it.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// basics version info と downloader の message をダウンロード
///
/// </summary>
public class DownloadVersionAndMessage : SingletonMonoBehaviour<DownloadVersionAndMessage>
{
	/// <summary>
	/// basics version と  message 用ダウンロードプログレスバー
	/// </summary>
	private ProgressPopup progress;
	private UnityAction<bool> callBackDownLoadVersionAndMessage;

	public static void StartDownloadVersionAndMessage(UnityAction<bool> callBack)
	{
		Instance.StartDownLoadVersionAndMessage(callBack);
	}

	private void StartDownLoadVersionAndMessage(UnityAction<bool> callBack)
	{
		callBackDownLoadVersionAndMessage = callBack;
		progress = FileDownloader.LoadProgressBarPopup(ProgressPopup.eStatus.VersionCheck);
		progress.SetMaxDownLoadNum(0);
		// The final true appends FileDownloader's ?q= query, so the request URI changes whenever
		// ClearServerCache renews it. No retry dialog is used, so failures come straight back
		// here.
		FileDownloader.DownLoad(EnvironmentManager.VersionPath, progress.SetValue, CallBackFinishDownLoad, true);
	}

	/// <summary>
	/// ダウンロード完了時のコールバック
	/// </summary>
	/// <param name="success">成功かどうか</param>
	/// <param name="message">成功は保存したパス・失敗はエラーメッセージ</param>
	private void CallBackFinishDownLoad(bool success, string message)
	{
		FileDownloader.CloseProgressBar();
		if (!success)
		{
			// On failure the intro overlay is also closed and false is reported without parsing.
			IntroDownload.EndIntro();
			callBackDownLoadVersionAndMessage(false);
			return;
		}

		string fileText = FileTools.ReadTextFile(message);
		bool resultSuccess = DownloadAndInitializeStatus.SetVersionAndMessage(fileText);
		callBackDownLoadVersionAndMessage(resultSuccess);
	}
}
