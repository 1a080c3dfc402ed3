using UnityEngine;

/// <summary>
/// サポート用WebページのURLマスタ（master.labのアセット"WebPageMaster"）
/// </summary>
public class WebPageMaster : ScriptableObject
{
	/// <summary>
	/// 公式サイト
	/// </summary>
	public string urlOfficial = "";

	/// <summary>
	/// 利用規約
	/// </summary>
	public string urlTermsOfService = "";

	/// <summary>
	/// お問い合わせ
	/// </summary>
	public string urlContactUS = "";

	/// <summary>
	/// 特定商取引法に基づく表記
	/// </summary>
	public string urlCommercialTransactionsLaw = "";

	/// <summary>
	/// スタッフ一覧（クレジット）
	/// </summary>
	public string urlCredit = "";

	/// <summary>
	/// ストア（評価）
	/// </summary>
	public string urlStore = "";
}
