using UnityEngine;

/// <summary>
/// SE再生の種類
/// </summary>
public class SeType
{
	/// <summary>
	/// インゲーム用のSEの種類
	/// </summary>
	public enum eInGameId
	{
		/// <summary>
		/// Values are numbered from zero in declaration order, so inserting or reordering entries
		/// shifts every later id's number.
		/// </summary>
		lr,			// 左右移動
		rot,		// 回転
		on,			// 設置
		fall,		// 落下
		sp1,		// スキル音１
		sp2,		// スキル音２
		bonus,		// ボーナス時
		dec,		// セル消し
		scale,		// スケール
		lvup,		// LV UP時
		count,		// カウント
		combo1,		// コンボ音1
		combo2,		// コンボ音2
		combo3,		// コンボ音3
		avatar1,	// アバター音1
		avatar2,	// アバター音2
		skillSet,	// スキルセット時の音
		clear,		// クリア時
		gameOver,	//ゲームオーバー時
	};

	/// <summary>
	/// アウトゲーム用のSEの種類
	/// </summary>
	public enum eOutGameId
	{
		Positive,
		Negative,
		Title,
		WelCome,

		WelComeBack,
		LuminesPack,
		Lumi1Pack,
		RezPack,

		Easy,
		Normal,
		Hard,
		PlayStart,

		Congratulation,
		RewardGet,
		LevelUp,
		Ok,
	};
}
