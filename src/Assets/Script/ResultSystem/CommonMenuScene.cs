/*
 * Drives the shared out-game header and footer. The instance that woke last is kept in a static
 * field so the static calls Refresh, SetActiveEffect and ChangeButtonImage can reach it, and each
 * of them does nothing while no menu is loaded. Other code sets useHeader and useFooter and then
 * calls Refresh to show or hide each bar. Footer buttons change screen through SceneChanger; they
 * lock every scene button and show the barrier until ChangeButtonImage(true) runs again, as
 * Refresh does. SetActiveEffect fades the whole menu through one CanvasGroup, with at most one
 * fade coroutine at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// アウトゲーム共通メニュー（ヘッダー・フッター）　シーン"UICommonMenuScene"
/// フッター：ホーム・1スキンチャレンジ・アバター選択への画面切り替え
/// ヘッダー：オプション・アチーブメント・ランキングのポップアップ
/// </summary>
public class CommonMenuScene : MonoBehaviour
{
	//------------------------------------------------------------------------
	//	Static変数
	//-------------------------------------------------------------------------

	//! フッターを表示するか（OutGameSceneが表示中のシーンに合わせて設定する）
	public static bool useFooter = true;

	//! ヘッダーを表示するか（OutGameSceneが表示中のシーンに合わせて設定する）
	public static bool useHeader = true;

	//! 読み込まれているメニュー
	private static CommonMenuScene instance = null;

	//------------------------------------------------------------------------
	//	メンバー変数
	//-------------------------------------------------------------------------

	[SerializeField, Tooltip("ヘッダー")]
	private GameObject header;

	[SerializeField, Tooltip("フッター")]
	private GameObject footer;

	[SerializeField, Tooltip("ホームボタン")]
	private Button homeButton;

	[SerializeField, Tooltip("1スキンチャレンジボタン")]
	private Button singleSkinButton;

	[SerializeField, Tooltip("アバター選択ボタン")]
	private Button avatarButton;

	//! メニュー全体の表示切り替え用
	private CanvasGroup canvasGroup;

	//! 実行中の表示切り替え演出
	private Coroutine effectCoroutine;

	//-------------------------------------------------------------------------
	//	Static関数
	//-------------------------------------------------------------------------

	/// <summary>
	/// ヘッダー・フッターの表示とボタンの状態を今の画面に合わせる
	/// </summary>
	public static void Refresh()
	{
		if (instance == null) {
			return;
		}

		if (instance.header != null) {
			instance.header.SetActive(useHeader);
		}
		if (instance.footer != null) {
			instance.footer.SetActive(useFooter);
		}

		// ゲーム開始時に消したメニューは、アウトゲームの画面に戻ったら再び表示する
		if (SceneChanger.CurrentScene != SceneChanger.eScene.Game && instance.effectCoroutine == null) {
			// A fade still running is left to finish. Otherwise a menu hidden at game start gets
			// alpha 1 and touch back.
			instance.EndEffect(true);
		}

		// Re-enables the scene buttons except the one for the screen now shown.
		ChangeButtonImage(true);
	}

	/// <summary>
	/// メニュー全体を演出付きで表示・非表示にする
	/// </summary>
	/// <param name="isActive">true:表示 false:非表示</param>
	/// <param name="time">演出にかける秒数</param>
	public static void SetActiveEffect(bool isActive, float time)
	{
		if (instance == null) {
			return;
		}

		instance.StartEffect(isActive, time);
	}

	/// <summary>
	/// 画面切り替えボタンの画像を切り替える
	/// true:押せる状態（表示中の画面のボタンだけ選択中の画像）　false:すべて押せない状態（画面切り替え中）
	/// </summary>
	public static void ChangeButtonImage(bool isActive)
	{
		if (instance == null) {
			return;
		}

		// SceneButtons builds a new dictionary on each call. Example: on HOME with isActive true,
		// only the home button is not interactable; with isActive false, all three are off.
		foreach (KeyValuePair<SceneChanger.eScene, Button> pair in instance.SceneButtons()) {
			if (pair.Value == null) {
				continue;
			}
			// ボタンの画像は押せる・押せない（選択中）の状態で切り替わる
			pair.Value.interactable = isActive && pair.Key != SceneChanger.CurrentScene;
		}
	}

	//-------------------------------------------------------------------------
	//	ボタンイベント
	//-------------------------------------------------------------------------

	/// <summary>
	/// ホームボタンタップ
	/// </summary>
	public void OnHomeButton()
	{
		ChangeScene(SceneChanger.eScene.HOME);
	}

	/// <summary>
	/// 1スキンチャレンジボタンタップ
	/// </summary>
	public void OnSingleSkinButton()
	{
		ChangeScene(SceneChanger.eScene.SINGLESKIN);
	}

	/// <summary>
	/// アバター選択ボタンタップ
	/// </summary>
	public void OnAvatarButton()
	{
		ChangeScene(SceneChanger.eScene.AVATAR);
	}

	/// <summary>
	/// オプションボタンタップ
	/// </summary>
	public void OnOptionButton()
	{
		// Header buttons are not checked against the current screen; they always play the positive
		// sound and load their popup.
		PlaySoundManager.PlayOutGameSe(SeType.eOutGameId.Positive);
		PopupMenuLoader.LoadPopupMenu(PopupMenuLoader.ePopupType.OptionTop);
	}

	/// <summary>
	/// アチーブメントボタンタップ
	/// </summary>
	public void OnAchievementButton()
	{
		PlaySoundManager.PlayOutGameSe(SeType.eOutGameId.Positive);
		PopupMenuLoader.LoadPopupMenu(PopupMenuLoader.ePopupType.Achievement);
	}

	/// <summary>
	/// ランキングボタンタップ
	/// </summary>
	public void OnRankingButton()
	{
		PlaySoundManager.PlayOutGameSe(SeType.eOutGameId.Positive);
		PopupMenuLoader.LoadPopupMenu(PopupMenuLoader.ePopupType.Ranking);
	}

	//-------------------------------------------------------------------------
	//	メンバー関数
	//-------------------------------------------------------------------------

	/// <summary>
	/// 画面の切り替え（表示中の画面なら何もしない）
	/// </summary>
	private void ChangeScene(SceneChanger.eScene scene)
	{
		// The button of the screen already shown plays no sound and does nothing.
		if (SceneChanger.CurrentScene == scene) {
			return;
		}

		PlaySoundManager.PlayOutGameSe(SeType.eOutGameId.Positive);

		// 切り替えが終わるまでボタンを押せなくする
		ChangeButtonImage(false);
		// The buttons are locked and the barrier shown before the change starts, so a second tap
		// cannot start another change.
		OutGameScene.ShowBarrier();

		SceneChanger.ChangeScene(scene);
	}

	/// <summary>
	/// 画面切り替えボタンと切り替え先の画面
	/// </summary>
	private Dictionary<SceneChanger.eScene, Button> SceneButtons()
	{
		// Only these three screens have buttons, so on any other screen, such as Game, all three
		// are interactable when isActive is true.
		return new Dictionary<SceneChanger.eScene, Button>() {
			{ SceneChanger.eScene.HOME, homeButton },
			{ SceneChanger.eScene.SINGLESKIN, singleSkinButton },
			{ SceneChanger.eScene.AVATAR, avatarButton },
		};
	}

	private void StartEffect(bool isActive, float time)
	{
		// The previous fade is stopped first so only one coroutine writes alpha. The new fade
		// starts from wherever the alpha was left.
		if (effectCoroutine != null) {
			StopCoroutine(effectCoroutine);
			effectCoroutine = null;
		}

		// 消えていくメニューはタッチを受け付けない
		if (!isActive) {
			canvasGroup.interactable = false;
			canvasGroup.blocksRaycasts = false;
		}

		float to = isActive ? 1.0f : 0.0f;

		// A coroutine cannot start on an inactive object, and a time of 0 or less needs no
		// animation, so both cases jump straight to the end state.
		if (time <= 0.0f || !gameObject.activeInHierarchy) {
			EndEffect(isActive);
			return;
		}

		effectCoroutine = StartCoroutine(IEEffect(isActive, to, time));
	}

	private IEnumerator IEEffect(bool isActive, float to, float time)
	{
		// Mathf.Lerp clamps t / time to 1, so a last frame that passes time still ends exactly on
		// to.
		float from = canvasGroup.alpha;
		float t = 0.0f;

		while (t < time) {
			t += Time.deltaTime;
			canvasGroup.alpha = Mathf.Lerp(from, to, t / time);
			yield return null;
		}

		// Cleared so Refresh sees no fade running. A fade-in turns touch back on only here, in
		// EndEffect.
		effectCoroutine = null;
		EndEffect(isActive);
	}

	private void EndEffect(bool isActive)
	{
		canvasGroup.alpha = isActive ? 1.0f : 0.0f;
		canvasGroup.interactable = isActive;
		canvasGroup.blocksRaycasts = isActive;
	}

	//-------------------------------------------------------------------------
	//	Unity上の処理
	//-------------------------------------------------------------------------

	/// <summary>
	/// 初期化処理
	/// </summary>
	private void Awake()
	{
		// A newer menu replaces the static reference; OnDestroy clears it only while it still
		// points here.
		instance = this;

		// A CanvasGroup is added when the object has none, so the fade code can use it without
		// null checks.
		canvasGroup = GetComponent<CanvasGroup>();
		if (canvasGroup == null) {
			canvasGroup = gameObject.AddComponent<CanvasGroup>();
		}
	}

	/// <summary>
	/// 開始処理（読み込まれた時点の設定で表示する）
	/// </summary>
	private void Start()
	{
		// Shows the menu with whatever useHeader and useFooter held when it loaded.
		Refresh();
	}

	/// <summary>
	/// 破棄
	/// </summary>
	private void OnDestroy()
	{
		if (instance == this) {
			instance = null;
		}
	}
}
