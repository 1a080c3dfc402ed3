/*
 * Shows download and install progress as a slider, a "done/total" counter and a status line. The
 * counter value and the total are static, so they outlive any one popup instance, and Start
 * redraws the stored count. SetStatus takes its label from an array indexed by the enum value, so
 * the array order must follow the enum. The counter is visible only in the two downloading states.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Title 操作画面のBackグラウンドとして常時最前面で実行されているポップアップ
/// </summary>
public class ProgressPopup : MonoBehaviour {

	/// <summary>
	/// 状態
	/// </summary>
	public enum eStatus
	{
		VersionCheck = 0,
		FileListCheck,
		FileCheck,
		Downloads,
		DownloadsPackage,
		Install,
	}

	[SerializeField]
	private Slider progressBar;
	[SerializeField]
	private Text	progressRate;
	[SerializeField]
	private Text	statusMessage;

	/// <summary>
	/// Static, so progress counted by one instance carries over to the next one created.
	/// </summary>
	private static int progressRateNum = 0;
	static int maxNum = 1;

	private eStatus currentStatus = eStatus.VersionCheck;

	private string[] statusMessageArray = {
		"Version Check",
		"FileList Check",
		"File Check",
		"Downloading",
		"Package Downloading",
		"Install",
	};

	void Start()
	{
		progressBar.value = 0.0f;
		SetProgressRate(progressRateNum);
	}

	/// <summary>
	/// ゲージの設定
	/// </summary>
	/// <param name="v">V.</param>
	public void SetValue(float v)
	{
		progressBar.value = v;
	}

	/// <summary>
	/// 最大ダウンロード数の設定
	/// </summary>
	/// <param name="num">Number.</param>
	public void SetMaxDownLoadNum(int num)
	{
		maxNum = num;
	}

	/// <summary>
	/// 最大ダウンロード数を追加
	/// </summary>
	/// <param name="num">Number.</param>
	public void AddMaxDownLoadNum(int num)
	{
		maxNum += num;
	}

	/// <summary>
	/// 進捗率の設定
	/// </summary>
	/// <param name="num">Number.</param>
	public void SetProgressRate(int num)
	{
		// A total of zero blanks the counter, and the stored count is left unchanged.
		if(maxNum == 0){
			progressRate.text = string.Empty;
			return;
		}

		// The raw value is stored before clamping. With a total of 5, num 7 is stored as 7 but
		// shown as "5/5", and CountUp continues from 7.
		progressRateNum = num;

		if(num > maxNum){
			num = maxNum;
		}

		progressRate.text = string.Format("{0}/{1}", num, maxNum);
	}

	/// <summary>
	/// 進捗率をカウントアップ
	/// </summary>
	public void CountUpProgressRate()
	{
		int num = progressRateNum + 1;
		SetProgressRate(num);
	}

	/// <summary>
	/// 状態の設定
	/// </summary>
	/// <param name="status">Status.</param>
	public void SetStatus(eStatus status)
	{
		currentStatus = status;
		// The counter shows only for Downloads and DownloadsPackage.
		progressRate.gameObject.SetActive(currentStatus == eStatus.Downloads || currentStatus == eStatus.DownloadsPackage );
		statusMessage.text = statusMessageArray[(int)currentStatus];
	}

	/// <summary>
	/// 状態の文字列を直接設定（インストール中のファイル名など）
	/// </summary>
	public void SetStatusText(string text)
	{
		statusMessage.text = text;
	}
}
