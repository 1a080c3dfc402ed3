using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// チュートリアルポップアップ（遊びかたをページ送りで見せる）
/// ゲーム中に開かれた場合は、閉じるとゲームを開始する
/// </summary>
public class TutorialPopup : MonoBehaviour
{
	[SerializeField]
	private Text titleText;
	[SerializeField]
	private Text descriptionText;
	[SerializeField]
	private Image image;
	[SerializeField, Tooltip("ページ番号 (1/5)")]
	private Text pageText;
	[SerializeField]
	private GameObject nextButtonObject;
	[SerializeField]
	private GameObject prevButtonObject;

	//! ゲーム中（初回プレイ前）に開かれたか
	private bool isInGame = false;

	//! 閉じたか（二重に閉じない）
	private bool isClosed = false;

	//! 遊びかたのページ
	private List<HowToPlayMaster.HowToPlay> pages = new List<HowToPlayMaster.HowToPlay>();

	//! 表示中のページ
	private int currentPage = 0;

	/// <summary>
	/// ゲーム中に開かれたかを設定する（PopupMenuLoader.LoadTutorialPopupから）
	/// </summary>
	/// <param name="isInGame">true:ゲーム中　閉じたらゲームを開始する</param>
	public void SetInGameFlag(bool isInGame)
	{
		this.isInGame = isInGame;
	}

	void Start()
	{
		//戻るボタン時の挙動
		AndroidBackButton.SetBackButtonAction(OnClose);

		// Without the master asset, pages stays empty: blank page label, both arrows hidden, title
		// and image left as they are.
		HowToPlayMaster howToPlayMaster = Resources.Load<HowToPlayMaster>(Global.resoucesHowToPlayMasterPath);
		if (howToPlayMaster != null) {
			pages = howToPlayMaster.HowToPlayList;
		}

		ShowPage(0);
	}

	/// <summary>
	/// 次のページボタンタップ
	/// </summary>
	public void OnNext()
	{
		// Taps past either end are ignored even if an arrow is still visible.
		if (currentPage + 1 >= pages.Count) {
			return;
		}
		PlaySe(SeType.eOutGameId.Positive);
		ShowPage(currentPage + 1);
	}

	/// <summary>
	/// 前のページボタンタップ
	/// </summary>
	public void OnPrev()
	{
		if (currentPage <= 0) {
			return;
		}
		PlaySe(SeType.eOutGameId.Positive);
		ShowPage(currentPage - 1);
	}

	/// <summary>
	/// 閉じるボタンタップ（ゲーム中ならゲームを開始する）
	/// </summary>
	public void OnClose()
	{
		// Back button and close button both reach here; the flag keeps a second call from closing
		// another menu or starting the game again.
		if (isClosed) {
			return;
		}
		isClosed = true;

		// Play the sound before closing; in game PlaySe stays silent.
		PlaySe(SeType.eOutGameId.Negative);
		PopupMenuLoader.CloseTopMenu();

		if (isInGame) {
			// 閉じた後の戻るボタンでゲームを開始し直さない
			AndroidBackButton.SetBackButtonAction(null);
			//3,2,1
			GameStateManager.ChangeGameState(GameStateManager.eState.Start);
		}
	}

	/// <summary>
	/// ページを表示する
	/// </summary>
	void ShowPage(int page)
	{
		currentPage = page;

		if (prevButtonObject != null) {
			prevButtonObject.SetActive(currentPage > 0);
		}
		if (nextButtonObject != null) {
			nextButtonObject.SetActive(currentPage + 1 < pages.Count);
		}
		if (pageText != null) {
			// The label is 1-based: index 0 of 5 pages shows "1/5".
			pageText.text = pages.Count == 0 ? "" : string.Format("{0}/{1}", currentPage + 1, pages.Count);
		}

		// Only reached with an empty list (page 0 of 0); nothing to show.
		if (currentPage >= pages.Count) {
			return;
		}

		HowToPlayMaster.HowToPlay howToPlay = pages[currentPage];
		if (titleText != null) {
			titleText.text = howToPlay.Title;
		}
		if (descriptionText != null) {
			descriptionText.text = howToPlay.HowToPlayDescription;
		}
		SetImage(howToPlay.ImageName);
	}

	//イメージ
	void SetImage(string name)
	{
		if (image == null) {
			return;
		}
		Sprite sprite = AtlasCache.GetAtlasSprite(Global.howToPlayAtlasImage, name, AtlasCache.eType.HowToPlay);
		// A missing sprite leaves the previous page's image in place.
		if (sprite == null) {
			return;
		}
		image.sprite = sprite;
	}

	/// <summary>
	/// SE再生（ゲーム中はスキンのSEが読み込まれているので鳴らさない）
	/// </summary>
	void PlaySe(SeType.eOutGameId id)
	{
		// In game the skin's sounds are loaded, so out-game sounds are not played.
		if (isInGame) {
			return;
		}
		PlaySoundManager.PlayOutGameSe(id);
	}
}
