/*
 * Holds skin definitions in a ScriptableObject asset, with ImportCsv appending one Skin per call,
 * so list order follows import order. Each Skin is a read-only record of names, prefab, sound,
 * avatar and atlas references, plus four difficulty-specific detail IDs and a separate list of
 * detail IDs. GetSkinDetailId maps a difficulty to one of the four detail IDs, which SkinManager
 * then resolves against the detail master.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkinMaster: ScriptableObject {

	[SerializeField]
	private List<Skin> skinList= new List<Skin>();
	public List<Skin> SkinList { get { return skinList; } }

	/// <summary>
	/// Appends without checking for an existing ID; because SkinManager.GetSkin uses First, a
	/// duplicate ID resolves to the earliest imported entry.
	/// </summary>
	public void ImportCsv(Skin skin) {
		skinList.Add(skin);
	}

	[System.Serializable]
	public class Skin {
        [SerializeField]
        private int id;
        [SerializeField]
        private string skinName;
        [SerializeField]
        private string displayName;
        [SerializeField]
        private string skinPrefab;
        [SerializeField]
        private int bgmId;
        [SerializeField]
        private int seId;
        [SerializeField]
        private int avatarId;
        [SerializeField]
        private string atlasName;
        [SerializeField]
        private int skinDetailEasy;
        [SerializeField]
        private int skinDetailNormal;
        [SerializeField]
        private int skinDetailHard;
        [SerializeField]
        private int skinDetailExpert;
        /// <summary>
        /// Keeps the list reference passed to the constructor, so later changes to that list show
        /// through SingleSkinDetailList and GetSkinDetailIdList.
        /// </summary>
        [SerializeField]
        private List<int> singleSkinDetaileList;

        [SerializeField]
        private int version;//組立・出荷日

		/// <summary>
		/// Each argument is assigned to its matching field; the list argument is stored as the same
		/// reference.
		/// </summary>
		public Skin(int _id,
                    string _skinName,
                    string _displayName,
                    string _skinPrefab,
                    int    _bgmId,
                    int    _seId,
                    int    _avatarId,
                    string _atlasName,
                    int    _skinDetailEasy,
                    int    _skinDetailNormal,
                    int    _skinDetailHard,
                    int    _skinDetailExpert,
                    List<int> _singleSkinDetaileList) {
			id = _id;
			skinName = _skinName;
			displayName = _displayName;
			skinPrefab = _skinPrefab;
			bgmId = _bgmId;
			seId = _seId;
			avatarId = _avatarId;
			atlasName = _atlasName;
			skinDetailEasy = _skinDetailEasy;
			skinDetailNormal = _skinDetailNormal;
			skinDetailHard = _skinDetailHard;
			skinDetailExpert = _skinDetailExpert;
			singleSkinDetaileList = _singleSkinDetaileList;
		}

		public int Id { get { return id; } }

		public string SkinName { get { return skinName; } }
		public string DisplayName { get { return displayName; } }
		public string SkinPrefab { get { return skinPrefab; } }
		public int BgmId { get { return bgmId; } }
		public int SeId { get { return seId; } }
		public int AvatarId { get { return avatarId; } }
		public string AtlasName { get { return atlasName; } }
		public int SkinDetailEasy { get { return skinDetailEasy; } }
		public int SkinDetailNormal { get { return skinDetailNormal; } }
		public int SkinDetailHard { get { return skinDetailHard; } }
		public int SkinDetailExpert { get { return skinDetailExpert; } }

        public List<int> SingleSkinDetailList { get { return singleSkinDetaileList; } }
        /// <summary>
        /// 難易度から、スキン詳細情報IDを取得します
        /// </summary>
        /// <param name="gameLevel">難易度</param>
        /// <returns> スキン詳細情報ID</returns>
        public int GetSkinDetailId(PlayerData.eGameLevel gameLevel) {
            switch (gameLevel) {
                case PlayerData.eGameLevel.EASY:
                    return skinDetailEasy;
                case PlayerData.eGameLevel.NORMAL:
                    return skinDetailNormal;
                case PlayerData.eGameLevel.HARD:
                    return skinDetailHard;
                // ENDLESS falls through to the EXPERT case, so endless play uses the expert detail
                // ID.
                case PlayerData.eGameLevel.ENDLESS:
                case PlayerData.eGameLevel.EXPERT:
                    return skinDetailExpert;
                // Any other value, including an undefined enum value, falls back to the easy
                // detail ID.
                default:
                    return skinDetailEasy;
            }
        }
        
        /// <summary>
        /// 現在のスキン詳細を取得します。
        /// </summary>
        /// <returns> スキン詳細ＩＤのリスト。</returns>
        public List<int> GetSkinDetailIdList() {
            // Returns the same list reference as SingleSkinDetailList.
            return singleSkinDetaileList;
        }
	}
}
