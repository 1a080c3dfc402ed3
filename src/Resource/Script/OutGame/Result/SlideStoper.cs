using UnityEngine;
using System;

/// <summary>
/// スライドを行うクラス
/// </summary>
public class SlideStoper : MonoBehaviour
{
	private Animator ani;		//! 自分のアニメーター
	private int stopLoc;		// カウントする数

	private int cnt = -1;		//! 現在のタイミング


	private Action<int> EvSyncClear;

	[SerializeField]
	private GameObject[] backGroundObj = new GameObject[8];

	public void AddSyncEvent (Action<int> callBack)
	{
		EvSyncClear += callBack;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	void Awake ()
	{
		ani = GetComponent<Animator> ();
	}

	/// <summary>
	/// リザルトのBGの表示
	/// </summary>
	/// <param name="skinNum">Skin number.</param>
	public void DisplaySkinObject (int skinNum)
	{
		for (int i = 0; i < backGroundObj.Length; i++) {
			backGroundObj [i].SetActive (false);
		}
		// skinNum must not exceed backGroundObj.Length. All objects are hidden before the first
		// skinNum are shown.
		for (int i = 0; i < skinNum; i++) {
			backGroundObj [i].SetActive (true);
		}
	}

	/// <summary>
	/// リザルト達成スキン
	/// </summary>
	/// <param name="clearNum">Clear number.</param>
	public void SetClearSkinNum (int clearNum)
	{
		stopLoc = clearNum;
		ani.Play ("ClearSliderAnime", 0, 0.0f);
	}

	/// <summary>
	/// イベント
	/// </summary>
	public void OnAnimationEvent ()
	{
		cnt++;
		// A callback must be registered before the first event. It receives 0, 1, 2 and so on.
		EvSyncClear (cnt);
		// A clearNum of 0 stops on the first event.
		if (stopLoc <= cnt) {
			ani.Stop ();
		}
	}

}
