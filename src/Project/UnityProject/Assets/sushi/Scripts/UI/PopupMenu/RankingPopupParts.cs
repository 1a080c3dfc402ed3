/*
 * Fills one ranking row with the score, clear rate or round count, images, elapsed time and player
 * name. In SOLO mode, levels other than ENDLESS show a clear percentage and ENDLESS shows rounds.
 * The row image is the jacket of the entry's last skin, next to the avatar icon. In SINGLE_SKIN
 * mode the row always shows rounds, puts the avatar icon into the skin image slot and hides the
 * separate avatar image.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankingPopupParts : MonoBehaviour {

	[SerializeField]
	/// <summary>
	/// スキンの画像
	/// </summary>
	private Image skinImage;

	[SerializeField]
	/// <summary>
	/// アバター
	/// </summary>
	private Image avatar;

	[SerializeField]
	/// <summary>
	/// スコア
	/// </summary>
	private Text score;

	[SerializeField]
	/// <summary>
	/// クリア率
	/// </summary>
	private Text clear;

	[SerializeField]
	/// <summary>
	/// ラウンド数
	/// </summary>
	private Text round;

	[SerializeField]
	/// <summary>
	/// タイム
	/// </summary>
	private Text time;

	[SerializeField]
	/// <summary>
	/// プレイヤー名
	/// </summary>
	private Text playerName;

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="data">Data.</param>
	public void Init(int packageId, PlayerData.eGameMode gameMode, ScoreStatistics.Ranking.RankingData data, PlayerData.eGameLevel gameLevel){

		string packName = PackageManager.GetPackage(packageId).PackageName;

		// "#,0" inserts group separators, so 1234567 becomes "1,234,567" under an English culture.
		score.text = string.Format("{0:#,0}", data.score);

		if(gameMode == PlayerData.eGameMode.SOLO){
			if(gameLevel != PlayerData.eGameLevel.ENDLESS){
				clear.text = data.clear + "%";
				clear.gameObject.SetActive(true);
				round.gameObject.SetActive(false);
			}
			else{
				round.text = data.round.ToString();
				round.gameObject.SetActive(true);
				clear.gameObject.SetActive(false);
			}

			SkinMaster.Skin skin = SkinManager.GetSkin(data.lastSkinId);
			skinImage.sprite = AssetBundlePackageResouces.Skin.GetSprite(skin.Id, "IMG_SkinJacket_" + skin.SkinName + "_on",AssetBundleSkin.eAtlasType.Jacket);

			avatar.sprite = AssetBundlePackageResouces.Avatar.GetAvatarSprite(data.avatarId, "Avatar_Icon_on_" + data.avatarId, AssetBundleAvatar.eAtlasType.Icon);
		}
		else if(gameMode == PlayerData.eGameMode.SINGLE_SKIN){

			round.text = data.round.ToString();
			round.gameObject.SetActive(true);
			clear.gameObject.SetActive(false);

			// In single-skin mode the avatar icon goes into skinImage, and avatar is hidden below.
			skinImage.sprite = AssetBundlePackageResouces.Avatar.GetAvatarSprite(data.avatarId, "Avatar_Icon_on_" + data.avatarId, AssetBundleAvatar.eAtlasType.Icon);
			avatar.gameObject.SetActive(false);
		}

		// 時間
		time.text = data.time.Hours.ToString("D2") + ":" + data.time.Minutes.ToString("D2") + ":" + data.time.Seconds.ToString("D2");

		playerName.text = data.name;
	}
}
