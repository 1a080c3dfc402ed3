/*
 * Fills one ranking page. It shows the pack or the single-skin section with its jacket, titles and
 * logo. It then gathers saved ranking entries that match the mode and key, adds the default
 * entries, and sorts everything by descending score. The top entries go into the row parts in
 * order, and unused parts are hidden. The first entry is remembered so the SNS buttons work only
 * when the page has data.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using static ScoreStatistics;

/// <summary>
/// ランキングポップアップデータ
/// </summary>
public class RankingPopupData : MonoBehaviour {

	/// <summary>
	/// パッケージ情報
	/// </summary>
	[SerializeField]
	private GameObject packObject;

	/// <summary>
	/// シングル情報
	/// </summary>
	[SerializeField]
	private GameObject singleObject;

	/// <summary>
	/// ジャケット絵（Pack/背景）
	/// </summary>
	[SerializeField]
	private Image packageJacket;

	/// <summary>
	/// ジャケット絵（Single/スキン）
	/// </summary>
	[SerializeField]
	private Image singleJacket;

	/// <summary>
	/// ロゴ(Pack)
	/// </summary>
	[SerializeField]
	private Image logo;

	/// <summary>
	/// チャレンジ(Pack)
	/// </summary>
	[SerializeField]
	private Text challenge;

	/// <summary>
	/// スキン名(Skin)
	/// </summary>
	[SerializeField]
	private Text skinTitle;

	/// <summary>
	/// 楽曲名(Skin)
	/// </summary>
	[SerializeField]
	private Text musicTitle;

	/// <summary>
	/// 楽曲作曲者(Skin)
	/// </summary>
	[SerializeField]
	private Text musicComposer;

	[SerializeField]
	private List<RankingPopupParts> parts;

	/// <summary>
	/// Stays null when the page has no entries, which disables OnSNSClick.
	/// </summary>
	ScoreStatistics.Ranking.RankingData oneRankingData = null;

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="gameMode">Game mode.</param>
	/// <param name="id">Identifier.</param>
	/// <param name="gameLevel">Game level.</param>
	public void Init(PlayerData.eGameMode gameMode = PlayerData.eGameMode.SOLO, int id = 0, PlayerData.eGameLevel gameLevel = PlayerData.eGameLevel.EASY){

		// Defaults used for whichever mode is not active. They also serve as the fallback when a
		// lookup gives no package.
		int packId = 1;
		int skinId = 1;

		if(gameMode ==PlayerData.eGameMode.SOLO){
			packId = id;
			packObject.SetActive(true);
			singleObject.SetActive(false);

			packageJacket.sprite = AssetBundlePackageResouces.GetPreLoadResources(packId).CoverImage;
			challenge.text = "Challenge(" + gameLevel.ToString() + ")";
		}
		else if(gameMode == PlayerData.eGameMode.SINGLE_SKIN){
			skinId = id;
			singleObject.SetActive(true);
			packObject.SetActive(false);

			SkinMaster.Skin skin= SkinManager.GetSkin(skinId);
			
			// ジャケット絵
			singleJacket.sprite = AssetBundlePackageResouces.Skin.GetSprite(skin.Id, "IMG_SkinJacket_" + skin.SkinName + "_on", AssetBundleSkin.eAtlasType.Jacket);
			
			skinTitle.text = "「" + skin.DisplayName +"」";
			
			// The BGM detail is split on '/': the first part is the title and the second is the
			// composer. It needs at least one '/' or sounds[1] is out of range.
			string[] sounds = SoundManager.GetSound(skin.BgmId).Detail.Split('/');
			
			musicTitle.text = "♪" + sounds[0];
			musicComposer.text = "/" + sounds[1];
			
			// In skin mode, the logo comes from the package that owns the skin, if one exists.
			PackageMaster.Package uniPack = PackageManager.GetPackageBySkinId(skinId);
			if(uniPack != null){
				packId = uniPack.Id;
			}
		}

		// Non-positive ids are raised to 1, so the default id 0 resolves to package or skin 1.
		if(packId <= 0){
			packId = 1;
		}
		if(skinId <= 0){
			skinId = 1;
		}

		logo.sprite = AssetBundlePackageResouces.GetPreLoadResources(packId).LogoImage;

		Dictionary<PackageDetailKey, ScoreStatistics.Ranking> rankingData = GameInfomationManager.GetStatisticsDataAccess().GetRankingDictionary();

		List<ScoreStatistics.Ranking.RankingData> rankingDatas = new List<ScoreStatistics.Ranking.RankingData>();

		foreach (KeyValuePair<PackageDetailKey, ScoreStatistics.Ranking> kvp in rankingData){
			if (kvp.Value.gameMode == gameMode) {
				// && binds tighter than ||. The test is (SOLO with matching package and level) or
				// (SINGLE_SKIN with matching skin).
				if(gameMode == PlayerData.eGameMode.SOLO && kvp.Value.packageId == packId && kvp.Value.gameLevel == gameLevel 
				   || gameMode == PlayerData.eGameMode.SINGLE_SKIN && kvp.Value.skinId == skinId){
					rankingDatas.AddRange(kvp.Value.dataList);
				}
				
			}
		}

		// デフォルトランキングをいれる
		List<DefaultRankingMaster.DefultRankingData> data = DefaultRankingManager.GetDefaultRankingData(id, gameMode, gameLevel);
		for (int i = 0; i < data.Count; i++) {

			ScoreStatistics.Ranking.RankingData dr = new ScoreStatistics.Ranking.RankingData(data[i].Score, data[i].Clear, data[i].Round, data[i].Timespan, data[i].AvatarId, data[i].PlayerName, data[i].SkinId);

			rankingDatas.Add(dr);
		}

		// ソート
		rankingDatas.Sort((x, y) => y.score - x.score);

		// ここでパーツにセットする
		for (int i = 0; i < parts.Count; i++) {
			if(rankingDatas.Count <= i){
				parts[i].gameObject.SetActive(false);
				continue;
			}

			parts[i].Init(packId, gameMode, rankingDatas[i], gameLevel);

			if(i == 0){
				oneRankingData = rankingDatas[i];
			}
		}
	}

	/// <summary>
	/// SNS転送
	/// </summary>
	/// <param name="type">Type.</param>
	public void OnSNSClick(int type){
		if(oneRankingData == null){
			return;
		}

		// The int is cast to SocialManager.Type. Facebook and Twitter each log their own analytics
		// label, and every other value shares the default one.
		SingletonMonoBehaviour<SocialManager>.Instance.OnClickFeedImage(type);

		// Analytics
		switch((SocialManager.Type)type){
		case SocialManager.Type.Facebook:
			TotalAnalytics.CustomEvent("UT_Client_SNS", "sns", "SNS_41", TotalAnalytics.eType.All);
			break;
		case SocialManager.Type.Twitter: 
			TotalAnalytics.CustomEvent("UT_Client_SNS", "sns", "SNS_42", TotalAnalytics.eType.All);
			break;
		default:
			TotalAnalytics.CustomEvent("UT_Client_SNS", "sns", "SNS_43", TotalAnalytics.eType.All);
			break;
		}

	}
}
