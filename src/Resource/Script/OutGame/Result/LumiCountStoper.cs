using UnityEngine;

/// <summary>
/// リザルトのルミ数をアニメーションイベントでカウントするクラス
/// </summary>
public class  LumiCountStoper : MonoBehaviour
{
	private Animator ani;		//! 自分のアニメーター
	private int stopLoc;		// カウントする数

	private int cnt = -1;		//! 現在のタイミング
	private readonly int maxLumi = 5;		//! ルミの最大数

	/// <summary>
	/// 初期化
	/// </summary>
	void Awake ()
	{
		ani = GetComponent<Animator> ();
	}

	/// <summary>
	/// ルミ数設定
	/// </summary>
	public void SetStopLoc (int lumiNum)
	{
		stopLoc = lumiNum;
		// Capped at maxLumi, e.g. 7 becomes 5.
		if (stopLoc >= maxLumi) {
			stopLoc = maxLumi;
		}
		ani.Play ("StarArray", 0, 0.0f);
	}

	/// <summary>
	/// イベント
	/// </summary>
	public void OnAnimationEvent ()
	{
		// cnt starts at -1, so the first event counts 0. With stopLoc 3, it stops on the fourth
		// event.
		cnt++;
		if (stopLoc <= cnt) {
			ani.Stop ();
		}
	}

}
