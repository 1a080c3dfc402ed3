using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// タブ切り替え（ランキングポップアップ　0:パッケージ 1:1スキン）
/// 選んだタブの中身だけを表示する
/// </summary>
public class TabSelector : MonoBehaviour
{
	[SerializeField, Tooltip("タブのボタン（並び順がタブの番号）")]
	private List<Button> tabButtons = new List<Button>();

	[SerializeField, Tooltip("タブごとに表示する中身（tabButtonsと同じ並び）")]
	private List<GameObject> tabContents = new List<GameObject>();

	//! 初期化時に選ぶタブ
	private int preSelectedIndex = 0;

	//! ボタンのイベント登録済みか
	private bool isRegistered = false;

	/// <summary>
	/// 初期化時に選ぶタブ（Initの前に設定する）
	/// </summary>
	public int PreSelectedIndex
	{
		set { preSelectedIndex = value; }
	}

	/// <summary>
	/// 初期化：タブのボタンにイベントを登録し、PreSelectedIndexのタブを選ぶ
	/// </summary>
	public void Init()
	{
		// Init may run each time the popup opens; this keeps each button from collecting duplicate
		// listeners.
		if (!isRegistered) {
			isRegistered = true;
			for (int i = 0; i < tabButtons.Count; i++) {
				if (tabButtons[i] == null) {
					continue;
				}
				// A fresh local per pass, so each lambda captures its own index rather than the
				// shared loop variable's final value.
				int index = i;
				tabButtons[i].onClick.AddListener(() => OnTab(index));
			}
		}

		Select(preSelectedIndex);
	}

	/// <summary>
	/// タブのタップ
	/// </summary>
	void OnTab(int index)
	{
		PlaySoundManager.PlayOutGameSe(SeType.eOutGameId.Positive);
		Select(index);
	}

	/// <summary>
	/// タブを選ぶ：選んだタブの中身を表示して他を隠す。選んだタブのボタンは選択中（押せない）の画像にする
	/// </summary>
	void Select(int index)
	{
		for (int i = 0; i < tabContents.Count; i++) {
			if (tabContents[i] != null) {
				// An index outside the lists hides every content and leaves every button
				// interactable.
				tabContents[i].SetActive(i == index);
			}
		}
		for (int i = 0; i < tabButtons.Count; i++) {
			if (tabButtons[i] != null) {
				// The selected tab's button cannot be clicked, so tapping it again plays no sound
				// and does not reselect.
				tabButtons[i].interactable = i != index;
			}
		}
	}
}
