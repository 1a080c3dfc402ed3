/*
 * Builds the ranking pages: one RankingPopupData per package for each level except EXPERT under
 * packContents, and one per skin under singleContents. It then points the tab and snap at the
 * entry that matches the requested mode and id. LoadRankingPopup calls Init with arguments right
 * after instantiation, before Start runs. Start builds the default view only if Init was never
 * called, and it registers the Android back action.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ランキングポップアップ
/// </summary>
public class RankingPopoup : MonoBehaviour {

	[SerializeField]
	private GameObject rankingPopupDataObject;

	[SerializeField]
	private Transform packContents;
	[SerializeField]
	private Transform singleContents;

	[SerializeField]
	private TabSelector tabSelector;

	[SerializeField]
	private Mobcast.Coffee.UI.ScrollSnap packSnap;
	[SerializeField]
	private Mobcast.Coffee.UI.ScrollSnap singleSnap;

	bool isInit = false;
	AlletraCloud alletraCloud;

	// Use this for initialization
	void Start () {
		AndroidBackButton.SetBackButtonAction(OnBack);
		// Prevents the pages from being built a second time when Init already ran with caller
		// arguments.
		if(!isInit){
			Init();
		}
		if(alletraCloud == null){
			alletraCloud = SingletonMonoBehaviour<AlletraCloud>.Instance;
		}
	}

	public void Init(PlayerData.eGameMode gameMode = PlayerData.eGameMode.SOLO, int id = 0, PlayerData.eGameLevel gameLevel = PlayerData.eGameLevel.EASY){
		isInit = true;

		int preSelectedIndex = 0;

		List<PackageMaster.Package> packageDataList = PackageManager.GetPackageList();

		for (int i = 0; i < packageDataList.Count; i++) {
			// Counts only the levels that are not skipped, because the increment comes after the
			// EXPERT check.
			int kazu = 0;
			foreach (PlayerData.eGameLevel level in System.Enum.GetValues(typeof(PlayerData.eGameLevel)))
			{
				// EXPERTは対象外
				if(level == PlayerData.eGameLevel.EXPERT){
					continue;
				}
				// Each package gets one page per level minus one, for the skipped EXPERT. With
				// four level values that is three pages, so package 2's second page gets index 1 +
				// 2 * 3 = 7.
				RankingPopupData rankingPopupData = Create(packContents, kazu + i * (System.Enum.GetValues(typeof(PlayerData.eGameLevel)).Length - 1));
				rankingPopupData.Init(PlayerData.eGameMode.SOLO, packageDataList[i].Id, level);

				if(gameMode == PlayerData.eGameMode.SOLO && packageDataList[i].Id == id && gameLevel == level){
					preSelectedIndex = kazu + i * (System.Enum.GetValues(typeof(PlayerData.eGameLevel)).Length - 1);
				}

				kazu++;
			}
		}

		List<SkinMaster.Skin> skinDataList = SkinManager.GetSkinList();
		for (int i = 0; i < skinDataList.Count; i++) {
			
			RankingPopupData rankingPopupData = Create( singleContents, i);
			rankingPopupData.Init(PlayerData.eGameMode.SINGLE_SKIN, skinDataList[i].Id);

			// The skin page index is just i, because each skin has one page.
			if(gameMode == PlayerData.eGameMode.SINGLE_SKIN && skinDataList[i].Id == id){
				preSelectedIndex = i;
			}
		}

		// スナップ位置とタブ位置を合わせる
		if(gameMode == PlayerData.eGameMode.SOLO){
			tabSelector.PreSelectedIndex = 0;
			packSnap.snapIndex = preSelectedIndex;
		}
		else if(gameMode == PlayerData.eGameMode.SINGLE_SKIN){
			tabSelector.PreSelectedIndex = 1;
			singleSnap.snapIndex = preSelectedIndex;
		}

		// Runs after PreSelectedIndex is set, so the requested tab opens first.
		tabSelector.Init();
	}

	/// <summary>
	/// ランキングデータオブジェクトを生成
	/// </summary>
	/// <returns>The create.</returns>
	RankingPopupData Create(Transform parent, int index){
		GameObject obj = GameObject.Instantiate(rankingPopupDataObject);
		RankingPopupData dataObject = obj.GetComponent<RankingPopupData>();
		obj.transform.SetParent(parent, false);
		// Pages stack downward 1085 units apart, with the first one centred half a page below the
		// parent's origin. Index 0 sits at -542.5 and index 1 at -1627.5.
		obj.transform.localPosition = new Vector2(0,-542.5f - (1085 * index));
		obj.transform.localScale = Vector2.one;
		// The clone name with the index appended keeps sibling pages distinguishable.
		obj.name = obj.name + index.ToString();
		return dataObject;
	}

	public void OnCloud(){
		alletraCloud.ShowLeaderBoards(null);
	}
	
	public void OnBack()
	{
		PlaySoundManager.PlayOutGameSe(SeType.eOutGameId.Negative);
		PopupMenuLoader.CloseTopMenu();
	}
}
