/*
 * Shows the selected avatar's experience gain after a game and saves it. Init works out the new
 * total experience from the score and mode bonuses and finds every level-table row that was
 * crossed. It then saves the result through UpdateAvatar before any animation plays. IEUpdateUI
 * fills the gauge level by level, running the level-up and skill-reward sequences for each crossed
 * level, and then fills the leftover toward the next level. OnTouch leaves for the reward,
 * mode-select or single-skin scene, and stops recording first when recording is on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ResultAvatarLevelUp : MonoBehaviour
{
	//-------------------------------------------------------------------------
	//	Prefab変数
	//-------------------------------------------------------------------------

	/// <summary>
	/// ゲージイメージ
	/// </summary>
	[SerializeField]
	Image
		expGauge;

	/// <summary>
	/// 名前テキスト
	/// </summary>
	[SerializeField]
	Text
		nameText;

	/// <summary>
	/// 名前アウトライン
	/// </summary>
	[SerializeField]
	Outline
		nameOutline;

	/// <summary>
	/// レベルテキスト
	/// </summary>
	[SerializeField]
	Text
		levelText;

	/// <summary>
	/// レベルアウトライン
	/// </summary>
	[SerializeField]
	Outline
		levelOutline;

	/// <summary>
	/// スコアテキスト
	/// </summary>
	[SerializeField]
	Text
		scoreText;

	/// <summary>
	/// スコアアウトライン
	/// </summary>
	[SerializeField]
	Outline
		scoreOutline;

	/// <summary>
	/// レベルアップロゴ
	/// </summary>
	[SerializeField]
	Image
		levelUpImage;

	/// <summary>
	/// アバター成長アニメーター
	/// </summary>
	[SerializeField]
	Animator
		avatarGrowthAnimator;

	/// <summary>
	/// アバターイメージ
	/// </summary>
	[SerializeField]
	Image
		avatarImage;

    /// <summary>
    /// Panel that IESlideReward shows only while a skill unlock or skill level-up message plays.
    /// </summary>
    [SerializeField]
    private GameObject slideRewardObject;

    [SerializeField]
    private Animator slideRewardAnimator;

    [SerializeField]
    private Image slideRewardImage;

    [SerializeField]
    private Text slideRewardLevelText;

    [SerializeField]
    private Text slideRewardText;

	//-------------------------------------------------------------------------
	//	定数定義
	//-------------------------------------------------------------------------

	/// <summary>
	/// 数値スピード
	/// </summary>
	[SerializeField]
	float
		gaugeSpeed = 0.5f;

	//-------------------------------------------------------------------------
	//	メンバー変数
	//-------------------------------------------------------------------------

	/// <summary>
	/// アバター成長ステータス
	/// </summary>
	PlayerData.AvatarStatus
		avatarStatus;

	/// <summary>
	/// アバター成長マスタ
	/// </summary>
	AvatarLevelTableMaster
		levelMaster;

	/// <summary>
	/// アバターマスタ
	/// </summary>
	AvatarMaster
		avatarMaster;

	/// <summary>
	/// アバター情報
	/// </summary>
	AvatarMaster.Avatar
		avatar;

	/// <summary>
	/// 現在アバター成長テーブル
	/// </summary>
	AvatarLevelTableMaster.AvatarLevelTable
		nowLevelTable;

	/// <summary>
	/// 次回アバター成長テーブル
	/// </summary>
	AvatarLevelTableMaster.AvatarLevelTable
		nextLevelTable;

	/// <summary>
	/// レベルアップテーブルリスト
	/// </summary>
	List<AvatarLevelTableMaster.AvatarLevelTable>
		levelUpTableList;

	/// <summary>
	/// 経験値
	/// </summary>
	int
		exp;

	/// <summary>
	/// トータル経験値
	/// </summary>
	int
		totalExp;

	/// <summary>
	/// レベル
	/// </summary>
	int
		level;

	/// <summary>
	/// スコア
	/// </summary>
	int
		score;

	//-------------------------------------------------------------------------
	//	メンバー関数
	//-------------------------------------------------------------------------

	/// <summary>
	/// 初期化処理
	/// </summary>
	public void Init ()
	{
		//各属性初期化
		avatarStatus = PlayerData.GetAvatarStatus (PlayerData.GetSelectAvatarId ());
		levelMaster = AssetBundleResouces.GetAvatarLevelTableMaster ();
		avatarMaster = AvatarManager.GetAvatarMaster ();
		avatar = avatarMaster.GetAvatar (PlayerData.GetSelectAvatarId ());

		//ステータスが存在しない場合は新規作成
		if (avatarStatus == null) {
			// A missing status is registered at the avatar's minimum level with 0 experience, then
			// read again so the later steps have a status.
			PlayerData.RegisterAvatar (avatar.AvatarId, avatar.MinLevel, 0, true);
			avatarStatus = PlayerData.GetAvatarStatus (PlayerData.GetSelectAvatarId ());
		}

		//現在、次回アバター成長テーブル取得
		nowLevelTable = levelMaster.GetAvatarLevelTableData (avatar.AvatarLevelTableId, avatarStatus.Level);
		// Null when the current level is the last row. In that case experience is pinned to the
		// current row's value below.
		nextLevelTable = levelMaster.GetAvatarLevelTableData (avatar.AvatarLevelTableId, avatarStatus.Level + 1);

		//プレイ前の経験値
		exp = avatarStatus.Exp;
		//プレイ後の計算経験値
		totalExp = avatarStatus.Exp + GameInfomationManager.GetScore () / nowLevelTable.ScoreValue;
		//ソロ出会った場合ボーナス
		switch (GameInfomationManager.GameMode) {
		// A cleared solo run adds a flat bonus by difficulty: EASY 100, NORMAL 200, HARD 300,
		// EXPERT 500. ENDLESS adds 500 per round whether or not the run was cleared, and
		// SINGLE_SKIN adds 10 per round. Example: exp 40, score 1200 and ScoreValue 100 on a
		// cleared NORMAL run give 40 + 1200/100 + 200 = 252.
		case PlayerData.eGameMode.SOLO:
			switch (GameInfomationManager.GameLevel) {
			case PlayerData.eGameLevel.EASY:
				totalExp = GameInfomationManager.GameClear == false ? totalExp : totalExp + 100;
				break;
			
			case PlayerData.eGameLevel.NORMAL:
				totalExp = GameInfomationManager.GameClear == false ? totalExp : totalExp + 200;
				break;
			
			case PlayerData.eGameLevel.HARD:
				totalExp = GameInfomationManager.GameClear == false ? totalExp : totalExp + 300;
				break;
			
			case PlayerData.eGameLevel.EXPERT:
				totalExp = GameInfomationManager.GameClear == false ? totalExp : totalExp + 500;
				break;
			
			case PlayerData.eGameLevel.ENDLESS:
				totalExp += 500 * GameInfomationManager.RoundNum;
				break;
			}
			break;

		case PlayerData.eGameMode.SINGLE_SKIN:
			totalExp += 10 * GameInfomationManager.RoundNum;
			break;
		
		}
		//最大レベルの場合は経験値を据え置く
		if (nextLevelTable == null) {
			// At the maximum level the gain is dropped and the total is held at the row's
			// experience, so the gauge shows full.
			totalExp = nowLevelTable.Exp;
		}
		//Atnimationで使用する為のレベル
		level = avatarStatus.Level;

		//レベルアップしているテーブルリスト
		levelUpTableList = levelMaster.GetNextAvatarLevelTableList (avatar.AvatarLevelTableId, avatarStatus.Level, totalExp);

		//スコア
		score = nowLevelTable.ScoreValue;

		//UI初期化処理
		InitUI ();
		//Avatarデータ更新
		UpdateAvatar ();
		//UI更新
		UpdateUI ();
	}

	/// <summary>
	/// UI初期化処理
	/// </summary>
	void InitUI ()
	{
		gameObject.SetActive (true);

		// The gauge shows progress within the current level: (exp - row start) / (next row start -
		// row start). Example: a row at 100, next row at 300 and exp 150 give 50/200 = 0.25.
		float from = exp - nowLevelTable.Exp;
		float to = nextLevelTable == null ? from : nextLevelTable.Exp - nowLevelTable.Exp;
		expGauge.fillAmount = nextLevelTable == null ? 1f : from / to;
		nameText.text = avatar.DisplayName;
		nameOutline.enabled = false;
		levelText.text = "Lv." + level;
		levelOutline.enabled = false;
		scoreText.text = "Score " + nowLevelTable.ScoreValue;
		scoreOutline.enabled = false;
		levelUpImage.enabled = false;
        slideRewardObject.SetActive(false);
		avatarImage.sprite = AssetBundlePackageResouces.Avatar.GetAvatarSprite (PlayerData.GetSelectAvatarId (), "Avatar_" + avatar.AvatarName + "_L", AssetBundleAvatar.eAtlasType.Full);
	}

	/// <summary>
	/// UI更新処理
	/// </summary>
	void UpdateUI ()
	{
		StartCoroutine (IEUpdateUI ());
	}

	/// <summary>
	/// UI更新コルーチン
	/// </summary>
	IEnumerator IEUpdateUI ()
	{
		yield return new WaitForSeconds (0.5f);

		//レベルアップした場合
		if (levelUpTableList.Count > 0) {

			//アバターレベル件数分ループ
			foreach (AvatarLevelTableMaster.AvatarLevelTable l in levelUpTableList) {
				//プレイ前の差分-現在のレベルMAX値へのゲージ
				float from = exp - nowLevelTable.Exp;
				//プレイ後の差分-現在のレベルMAX値へのゲージ
				float to = l.Exp - nowLevelTable.Exp;

				// This local totalExp hides the field. Here the target is the crossed level's full
				// span, so the gauge runs to full.
				float totalExp = to;
				// Each frame adds a hundredth of the span times gaugeSpeed, so at 0.5 a level
				// filled from empty takes about 200 frames whatever its size. The last step is
				// clamped to the target.
				float speed = (to / 100) * gaugeSpeed;
				while (from < totalExp) {
					expGauge.fillAmount = from / to;
					from = (from + speed > totalExp) ? totalExp : from + speed;
					yield return null;
				}
                
				// レベルアップ
				yield return StartCoroutine (IELevelUp (l));

				//Levelを進める
				nowLevelTable = l;
				// After each crossed level, exp becomes the new row's start, so the next level's
				// gauge begins empty.
				exp = nowLevelTable.Exp;

				yield return new WaitForSeconds (0.5f);
			}

			// Looked up again from the last crossed row. Null means the top level was reached,
			// which skips the leftover fill.
			nextLevelTable = levelMaster.GetAvatarLevelTableData (avatar.AvatarLevelTableId, nowLevelTable.Level + 1);
		}

		//ゲージ
		if (nextLevelTable != null) {
			float from = exp - nowLevelTable.Exp;
			float to = nextLevelTable == null ? from : nextLevelTable.Exp - nowLevelTable.Exp;
			// Fills up to the experience left past the last crossed threshold, using the totalExp
			// field. Example: a row at 300, next row at 600 and total 450 fill to 150/300 = 0.5.
			float total = totalExp - nowLevelTable.Exp;
			float speed = (to / 100) * gaugeSpeed;
			while (from < total) {
				expGauge.fillAmount = from / to;
				from = (from + speed > total) ? total : from + speed;
				yield return null;
			}
		}
	}

	/// <summary>
	/// レベルアップアニメーション
	/// </summary>
	IEnumerator IELevelUp (AvatarLevelTableMaster.AvatarLevelTable nextLevelTable)
	{

		// The gauge is left full at the last level and reset to empty otherwise, ready for the
		// next fill.
		expGauge.fillAmount = levelMaster.IsLast (avatar.AvatarLevelTableId, nextLevelTable.Level) ? 1f : 0f;
		nameOutline.enabled = true;
		levelText.text = "Lv." + level + " → " + "Lv." + nextLevelTable.Level;
		levelOutline.enabled = true;
		// The arrow text appears only when the two rows' ScoreValue differs. Otherwise the earlier
		// text stays.
		scoreText.text = (nowLevelTable.ScoreValue != nextLevelTable.ScoreValue) ? "Score " + score + " → " + nextLevelTable.ScoreValue : scoreText.text;
		scoreOutline.enabled = true;
		levelUpImage.enabled = true;
		avatarGrowthAnimator.Play ("Avatargrowth_levelup");
		PlaySoundManager.PlayOutGameSe (SeType.eOutGameId.LevelUp);

        // IEUpdateUI advances nowLevelTable only after this coroutine returns, so here it is still
        // the row being left. The two skill slots are shown one after the other.
        yield return StartCoroutine(IESlideReward(nowLevelTable.SkillId1, nextLevelTable.SkillId1));
        yield return StartCoroutine(IESlideReward(nowLevelTable.SkillId2, nextLevelTable.SkillId2));
	}
    
    // スキルスライドリワードを順番に処理していく
	IEnumerator IESlideReward (int nowSkillId, int nextSkillId)
	{
		// Nothing is shown when the skill ID is unchanged. An old ID of 0 is treated as an unlock
		// rather than a level-up.
		if (nowSkillId != nextSkillId) {
			slideRewardObject.SetActive (true);
			SkillMaster.Skill skill = SkillManager.GetSkill (nextSkillId);
			if(nowSkillId == 0)
			{
				slideRewardLevelText.text = "SKILL UNLOCK";
                slideRewardText.text = skill.SkillName + "が解放されました";
			}
			else
			{
                slideRewardLevelText.text = "SKILL LEVEL UP";
				slideRewardText.text = skill.SkillName + "にレベルアップしました";
			}
			string imageName = string.Format ("IMG_Common_SkillIcon_on_{0}", (int)skill.Type);
			slideRewardImage.sprite = AtlasCache.GetAtlasSprite (Global.iconSkillPath, imageName, AtlasCache.eType.Result);
			AnimatorStateInfo state = slideRewardAnimator.GetCurrentAnimatorStateInfo (0);
			// Waits for the length of the animator's current layer-0 state, then hides the panel.
			yield return new WaitForSeconds (state.length);
			slideRewardObject.SetActive (false);
		}
	}

    // アバターの経験値・レベルを更新する 
	void UpdateAvatar ()
	{
		//レベルアップしていないテーブルリスト
		if (levelUpTableList.Count == 0) {

			// With no level-up only the experience changes. This save runs inside Init, before the
			// gauge animation starts.
			PlayerData.RegisterAvatar (PlayerData.GetSelectAvatarId (), avatarStatus.Level, totalExp, avatarStatus.IsNew);

		} else {
			// The last crossed row is the new level, and its Lumi reward drives the analytics
			// check below.
			AvatarLevelTableMaster.AvatarLevelTable table = levelUpTableList [levelUpTableList.Count - 1];
			// アバター成長データ更新
			PlayerData.RegisterAvatar (PlayerData.GetSelectAvatarId (), table.Level, totalExp, avatarStatus.IsNew);
            // アバター報酬のルミで所持数が10単位を超える場合は分析イベントを送信
            if (table.Lumi > 0)
            {
				StatisticsDataAccess data = GameInfomationManager.GetStatisticsDataAccess ();

				// The event is sent only when the reward pushes the count past a multiple of 10,
				// and it reports the total rounded down. Example: 27 owned plus 5 gives 7 + 5 =
				// 12, which is at least 10, so 32 rounds to 30 and Lumi_30 is sent.
				if ((data.GetAllLumi () % 10) + table.Lumi >= 10) {
					int lumi = data.GetAllLumi () + table.Lumi;
					int mod = lumi % 10;
					lumi -= mod;
					TotalAnalytics.CustomEvent ("UT_Own_Lumi", "lumi", "Lumi_" + lumi, TotalAnalytics.eType.Unity);
				}
            }
		}

	}

    // プレイ結果確認ボタンを押したときの処理
    // 押された場合はフェードアウトして、遷移準備に入る
	public void OnTouch ()
	{
		// A clear barrier is shown before any scene change starts.
		OutGameScene.ShowBarrier ();
		PlaySoundManager.PlayOutGameSe (SeType.eOutGameId.Positive);


		// Pending achievements take priority over the return to a mode menu.
		if (AchievementManager.GetLastAchivedIdList ().Count > 0) {
			SceneChanger.ChangeScene (SceneChanger.eScene.REWARD);
		} else {
			if (PlayerData.GetRecordingType () == PlayerData.eRecordingType.Off) {
				if (GameInfomationManager.GameMode == PlayerData.eGameMode.SOLO) {
					SceneChanger.ChangeScene (SceneChanger.eScene.SELECTMODE);
				} else {
					SceneChanger.ChangeScene (SceneChanger.eScene.SINGLESKIN);
				}

			} else {
				// With recording on, the scene change happens in the coroutine only after
				// recording has been stopped.
				StartCoroutine (IEStopRecording ());
			}
		}
	}

    // 録画を停止の処理
    // フルオンモードの場合は、顔フキンxを停止(暗転あり)してからレコーディングマネージャーを停止させている
    // そうしないと、こちらのダイアログのスキンが映る前に暗転しちゃう
	IEnumerator IEStopRecording ()
	{
		if (PlayerData.GetRecordingType () == PlayerData.eRecordingType.FullOn) {
			Everyplay.FaceCamStopSession ();
			yield return null;
		}

		Everyplay.StopRecording();

		if (GameInfomationManager.GameMode == PlayerData.eGameMode.SOLO) {
			SceneChanger.ChangeScene (SceneChanger.eScene.SELECTMODE);
		} else {
			SceneChanger.ChangeScene (SceneChanger.eScene.SINGLESKIN);
		}
	}
}
