/*
 * Top page of the options menu. Each button leads either to a sub-popup through
 * PopupMenuLoader.LoadPopupMenu or to a WebView page from the web page master. The back handler is
 * registered in OnEnable rather than Start, so it is registered again each time this object
 * becomes enabled, not only on first start. The push-notification toggle is synced to PlayerData
 * in Start before its listener is added. Later changes go to the analytics script and to
 * PlayerData.
 */
using Mobcast.Coffee.UI;
using UnityEngine;
using UnityEngine.UI;

public class OptionMenuTopPopup : MonoBehaviour
{

    /// <summary>
    /// 通知切り替えボタン
    /// </summary>
    [SerializeField]
    private CompositeToggle notificationToggle = null;

    /// <summary>
    /// Sub-popups replace the back action with their own in their Start. Registering again here on
    /// every enable restores this page's close action whenever it is enabled anew.
    /// </summary>
    void OnEnable()
    {
        //戻るボタン時の挙動
        AndroidBackButton.SetBackButtonAction(OnCloseButton);
    }

    /// <summary>
    /// 初期化.
    /// </summary>
    void Start()
    {

        // The toggle is assigned only when it differs from the saved flag. The listener is
        // attached afterwards, so this sync does not reach OnNotificationButton.
        if (notificationToggle.booleanValue != PlayerData.GetIsPushNotificationEnabled())
        {
            notificationToggle.booleanValue = PlayerData.GetIsPushNotificationEnabled();
        }

        notificationToggle.onValueChanged.AddListener(OnNotificationButton);
        notificationToggle.enabled = true;
    }

    /// <summary>
    /// 閉じるボタンタップ
    /// </summary>
    public void OnCloseButton()
    {
        PlaySoundManager.PlayOutGameSe(SeType.eOutGameId.Negative);
        PopupMenuLoader.CloseTopMenu();
    }

    /// <summary>
    /// ランキングボタンタップ
    /// </summary>
    public void OnRankingButton()
    {
        PlaySoundManager.PlayOutGameSe(SeType.eOutGameId.Positive);
        PopupMenuLoader.LoadPopupMenu(PopupMenuLoader.ePopupType.Ranking);
    }

    /// <summary>
    /// 設定ボタンタップ
    /// </summary>
    public void OnSettingsButton()
    {
        PlaySoundManager.PlayOutGameSe(SeType.eOutGameId.Positive);
        PopupMenuLoader.LoadPopupMenu(PopupMenuLoader.ePopupType.OptionSettings);
    }

    /// <summary>
    /// プッシュ通知切り替えボタンタップ
    /// </summary>
    public void OnNotificationButton(int isOn)
    {
        PlaySoundManager.PlayOutGameSe(SeType.eOutGameId.Positive);
        // Toggle value 1 means on. The same bool goes to analytics first and then to PlayerData,
        // with no read-back as in the game-data popup.
        MetapsAnalyticsScript.SetPushNotificationEnabled(isOn == 1);
        PlayerData.ChangeIsPushNotificationEnabled(isOn == 1);
    }

    /// <summary>
    /// 言語設定ボタンタップ
    /// </summary>
    public void OnLanguageButton()
    {
        PlaySoundManager.PlayOutGameSe(SeType.eOutGameId.Positive);
        PopupMenuLoader.LoadPopupMenu(PopupMenuLoader.ePopupType.Language);
    }

    /// <summary>
    /// 遊びかたボタンタップ
    /// </summary>
    public void OnHowtoplayButton()
    {
        PlaySoundManager.PlayOutGameSe(SeType.eOutGameId.Positive);
        PopupMenuLoader.LoadPopupMenu(PopupMenuLoader.ePopupType.HowToPlay);
    }

    /// <summary>
    /// スタッフ一覧ボタンタップ
    /// </summary>
    public void OnStaffButton()
    {
        PlaySoundManager.PlayOutGameSe(SeType.eOutGameId.Positive);
        WebView.Instance.Create( AssetBundleResouces.GetWebPageMaster().urlCredit);
    }

    /// <summary>
    /// 評価ボタンタップ
    /// </summary>
    public void OnRateUsButton()
    {
        PlaySoundManager.PlayOutGameSe(SeType.eOutGameId.Positive);
        WebView.Instance.Create(AssetBundleResouces.GetWebPageMaster().urlStore);
    }

    /// <summary>
    /// ゲームデータボタンタップ
    /// </summary>
    public void OnGamedataButton()
    {
        PlaySoundManager.PlayOutGameSe(SeType.eOutGameId.Positive);
        PopupMenuLoader.LoadPopupMenu(PopupMenuLoader.ePopupType.GameData);
    }

    /// <summary>
    /// サポートボタンタップ
    /// </summary>
    public void OnSupportButton()
    {
        PlaySoundManager.PlayOutGameSe(SeType.eOutGameId.Positive);
        PopupMenuLoader.LoadPopupMenu(PopupMenuLoader.ePopupType.Support);
    }
}
