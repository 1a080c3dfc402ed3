/*
 * Drives the game-data popup. Start syncs the cloud-backup toggle to the saved PlayerData flag,
 * and only then subscribes to its changes and enables it. Turning backup on saves the flag, starts
 * a backup right away and logs an upload analytics event. The restore button asks the cloud
 * singleton to restore user data.
 */
using Mobcast.Coffee.UI;
using UnityEngine;
using UnityEngine.UI;

public class OptionMenuGamedataPopup : MonoBehaviour
{
    /// <summary>
    /// クラウドバックアップ切り替えボタン
    /// </summary>
    [SerializeField]
    private CompositeToggle activeCloudSaveToggle = null;

    void Start()
    {
        AndroidBackButton.SetBackButtonAction(OnBack);

        // The toggle is synced before AddListener, so a change event raised by this assignment has
        // no listener from this popup yet.
        if (activeCloudSaveToggle.booleanValue != PlayerData.GetIsActiveCloudSave())
        {
            activeCloudSaveToggle.booleanValue = PlayerData.GetIsActiveCloudSave();
        }

        activeCloudSaveToggle.onValueChanged.AddListener(OnActiveCloudSaveButton);
        activeCloudSaveToggle.enabled = true;
    }

    /// <summary>
    /// 閉じるボタンタップ
    /// </summary>
    public void OnClose()
    {
        PlaySoundManager.PlayOutGameSe(SeType.eOutGameId.Negative);
        PopupMenuLoader.CloseMenuesAll();
    }

    /// <summary>
    /// 戻るボタンタップ
    /// </summary>
    public void OnBack()
    {
        PlaySoundManager.PlayOutGameSe(SeType.eOutGameId.Negative);
        PopupMenuLoader.CloseTopMenu();
    }

    /// <summary>
    /// クラウドバックアップ設定ボタンタップ
    /// </summary>
    public void OnActiveCloudSaveButton(int isOn)
    {
        PlaySoundManager.PlayOutGameSe(SeType.eOutGameId.Positive);
        // The toggle sends an int: only 1 counts as on, and any other value saves false.
        PlayerData.ChangeIsActiveCloudSave(isOn == 1);

        // The stored flag is read back instead of isOn, and nothing more happens when backup was
        // turned off.
        if (PlayerData.GetIsActiveCloudSave())
        {
            SingletonMonoBehaviour<AlletraCloud>.Instance.DataBackUp(ignore: false);

            TotalAnalytics.CustomEvent("UT_Client_DataUpload", "upload", true, TotalAnalytics.eType.All);
        }
    }

    /// <summary>
    /// ゲームデータの復元
    /// </summary>
    public void OnGameDataDownloadButton()
    {
        PlaySoundManager.PlayOutGameSe(SeType.eOutGameId.Positive);
        SingletonMonoBehaviour<AlletraCloud>.Instance.UserDataRestore();
    }
}
