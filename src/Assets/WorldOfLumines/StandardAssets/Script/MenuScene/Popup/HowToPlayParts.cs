/*
 * One row of the how-to-play list: Set shows the entry's localized title and makes the button call
 * the given callback with that entry.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class HowToPlayParts : MonoBehaviour {

    /// <summary>
    /// テキスト
    /// </summary>
    [SerializeField]
    private Text titleText = null;

    /// <summary>
    /// ボタン
    /// </summary>
    [SerializeField]
    private Button button = null;

    /// <summary>
    /// 初期化
    /// </summary>
    public void Set( HowToPlayMaster.HowToPlay howToPlay, UnityAction<HowToPlayMaster.HowToPlay> tapCallBack) {

		titleText.text = howToPlay.Title;

		//タップされたら詳細表示
		button.onClick.AddListener( () => tapCallBack(howToPlay));
	}
}
