/*
 * Runs single-file downloads as coroutines, saves the bytes into the temporary folder, and reports
 * (success, path or error) through a callback. It also owns the one progress popup shared by the
 * other downloaders. In retry mode, a stalled progress value or a request error opens a dialog
 * offering Retry, which restarts the last requested download from the static reTry fields, or
 * Restart. In that case the callback is not called for that attempt. Without retry, the callback
 * runs once the request ends, with the error text on failure. LoadProgressBarPopup and
 * CloseProgressBar must be paired, since only one popup can exist at a time.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;
using System.Collections.Generic;
using UnityEngine.Events;

/// <summary>
/// タイムアウト時にストップした場合にエラーを表示し、リトライするかリスタートさせる
/// </summary>
public class FileDownloader : SingletonMonoBehaviour<FileDownloader>
{
	[SerializeField]
	[Header("プログレスの進行が止まってからのタイムアウト時間[s]")]
	private float timeOutStopProgress;
	[Header("プログレスバーのプレハブ")]
	[SerializeField]
	private GameObject popupProgressBarPref;
	[SerializeField]
	[Header("プログレスを表示するCanvas")]
	private Canvas popupCanvas;

	private GameObject popupProgress;

	private const float intervalUpdateProgress = 0.5f;
	private int countStops = 0;
	private float prevProgress = -1;

	/// <summary>
	/// 直近にダウンロードしようとしたファイルが成功したか
	/// </summary>
	public static bool IsOk
	{
		get;
		private set;
	}

	private void Start()
	{
		IsOk = false;
		if (!File.Exists(Global.temporaryDirPath))
		{
			Directory.CreateDirectory(Global.temporaryDirPath);
		}
	}

	/// <summary>
	/// サーバー上のキャッシュを上書きするクエリを新規作成する
	/// </summary>
	public static void ClearServerCache()
	{
		// Only downloads started with useQuery send this value, as ?q=; renewing it changes their
		// request URI.
		queryString = DateTime.Now.GetHashCode().ToString();
	}

	public static void DownLoad(string uri, UnityAction<float> progress, UnityAction<bool, string> callback, bool useQuery = false)
	{
		Instance.StartCoroutine(Instance.CoDownLoad(uri, progress, false, callback, useQuery));
	}

	public static void DownLoadWithRetry(string uri, UnityAction<float> progress, UnityAction<bool, string> callback)
	{
		Instance.StartCoroutine(Instance.CoDownLoad(uri, progress, true, callback, false));
	}

	/// <summary>
	/// バッファの設定なし
	/// </summary>
	/// <param name="uri"></param>
	/// <param name="progress"></param>
	/// <param name="callback"></param>
	private IEnumerator CoDownLoad(string uri, UnityAction<float> progress, bool doRetry, UnityAction<bool, string> callback, bool useQuery)
	{
		// Every call overwrites these, so a retry repeats the most recently started download.
		reTryUri = uri;
		reTryProgress = progress;
		reTryCallback = callback;

		IsOk = false;
		countStops = 0;
		string resuletMessage = string.Empty;

		var downloadUri = uri;
		if (useQuery)
		{
			downloadUri = uri + "?q=" + queryString;
		}

		using (var www = new WWW(downloadUri))
		{
			while (!www.isDone)
			{
				// Progress is sampled every half second plus a frame, and each sample feeds the
				// stall check.
				yield return new WaitForSeconds(intervalUpdateProgress);

				progress(www.progress);
				if (doRetry && CheckProgressStop(www.progress))
				{
					PopupMenuLoader.LoadSelectTwoButtonDialogPopup(
						LocalizeManager.Text("COMMON_ERROR"),
						LocalizeManager.Text("ERROR_DOWNLOAD_DESC_05"),
						LocalizeManager.Text("COMMON_RETRY"),
						LocalizeManager.Text("COMMON_RESTART"),
						CallbackReTry,
						CallReStart);

					// Stopping here skips the callback; the caller's callback only runs again from
					// a retried download.
					yield break;
				}
				yield return null;
			}

			if (!string.IsNullOrEmpty(www.error))
			{
				IsOk = false;

				if (doRetry)
				{
					PopupMenuLoader.LoadSelectTwoButtonDialogPopup(
						LocalizeManager.Text("COMMON_ERROR"),
						LocalizeManager.Text("ERROR_DOWNLOAD_DESC_06"),
						LocalizeManager.Text("COMMON_RETRY"),
						LocalizeManager.Text("COMMON_RESTART"),
						CallbackReTry,
						CallReStart);

					yield break;
				}
				// Without retry, the error text becomes the message and the callback gets false.
				resuletMessage = www.error;
			}
			else
			{
				// Only the file name of the URI is kept, so two URIs ending in the same name
				// overwrite the same temporary file. For example, a URI ending in /bgm01.zip saves
				// as bgm01.zip in the temporary folder.
				string resultFilePath = Global.temporaryDirPath + "/" + Path.GetFileName(uri);
				resuletMessage = resultFilePath;
				if (File.Exists(resultFilePath))
				{
					File.Delete(resultFilePath);
				}
				File.WriteAllBytes(resultFilePath, www.bytes);
				IsOk = true;
			}
		}
		callback(IsOk, resuletMessage);
	}

	/// <summary>
	/// 成功するまでダウンロード要求
	/// </summary>
	private static void CallbackReTry()
	{
		// Always retries with the stall and error dialogs enabled.
		DownLoadWithRetry(reTryUri, reTryProgress, reTryCallback);
	}

	private static void CallReStart()
	{
		GlobalInitializer.ReStart();
	}

	public static void ClearTmporaryFile()
	{
		FileTools.CleanDirectory(Global.temporaryDirPath);
	}

	/// <summary>
	/// 停止したかどうかチェックする
	/// </summary>
	/// <returns><c>true</c>, if progress stop was checked, <c>false</c> otherwise.</returns>
	/// <param name="progress">Progress.</param>
	private bool CheckProgressStop(float progress)
	{
		// Any change restarts the count at 1. With a 10 s timeout, the check fires on the 21st
		// consecutive sample at the same value, since 0.5 × 21 = 10.5 > 10.
		if (prevProgress != progress)
		{
			countStops = 0;
			prevProgress = progress;
		}

		countStops++;
		return intervalUpdateProgress * countStops > timeOutStopProgress;
	}

	/// <summary>
	/// クエリ文字列
	/// </summary>
	private static string queryString = DateTime.Now.GetHashCode().ToString();


	private static string reTryUri;
	private static UnityAction<float> reTryProgress;
	private static UnityAction<bool, string> reTryCallback;

	public static ProgressPopup LoadProgressBarPopup(ProgressPopup.eStatus status)
	{
		// Any earlier popup must be closed first, because LoadPopupMenu returns null while one
		// exists.
		GameObject progressBar = Instance.LoadPopupMenu(Instance.popupProgressBarPref);
		ProgressPopup progressBarStatus = progressBar.GetComponent<ProgressPopup>();
		progressBarStatus.SetStatus(status);

		return progressBarStatus;
	}

	private GameObject LoadPopupMenu(GameObject pref)
	{
		if (popupProgress != null)
		{
			return null;
		}

		popupProgress = GameObject.Instantiate(pref);
		popupProgress.name = pref.name;
		popupProgress.transform.SetParent(popupCanvas.transform, false);
		popupProgress.transform.localPosition = Vector2.zero;
		popupProgress.transform.localScale = Vector2.one;

		return popupProgress;
	}

	public static void CloseProgressBar()
	{
		// This is a no-op when no popup is open; clearing the field lets the next
		// LoadProgressBarPopup create a new one.
		if (Instance.popupProgress == null) { return; }
		Destroy(Instance.popupProgress);

		Instance.popupProgress = null;
	}
}
