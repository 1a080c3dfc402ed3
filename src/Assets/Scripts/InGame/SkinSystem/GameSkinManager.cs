using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameSkinManager : SingletonMonoBehaviour<GameSkinManager>
{
    private int indexer = 0;

    [SerializeField]
    private int currentSkinId;

    [SerializeField]
    private int currentSkinDetailId;

    [SerializeField]
    private int clearNum = 0;

    public int CurrentSkinId { get { return currentSkinId; } }
    public int CurrentSkinDetailId { get { return currentSkinDetailId; } }

    public int ClearNum { get { return clearNum; } }

    private List<int> skinIdList = new List<int>();

    private List<int> skinDetailIdList = new List<int>();

    private List<Sprite> blockASpriteList = null;

    private List<Sprite> blockBSpriteList = null;

    private List<Sprite> blockColorSpriteList = null;

    public List<Sprite> BlockASpriteList { get { return blockASpriteList; } }
    public List<Sprite> BlockBSpriteList { get { return blockBSpriteList; } }
    public List<Sprite> BlockColorSpriteList { get { return blockColorSpriteList; } }

    private readonly string blockSpriteName = "Block";

    private readonly string blockColorName = "Block_Confirm";

    public void Initialize()
    {
        SkinManager.Initialize();

        clearNum = 0;
        SetSoloChallengeId();

    }

    private void SetSoloChallengeId()
    {
       skinIdList = PackageManager.GetPackageSkinIdListByLevel(GameInfomationManager.PackageId,GameInfomationManager.GameLevel);

        currentSkinId = skinIdList[0];
        currentSkinDetailId = SkinManager.GetSkinDetailBySkinId(currentSkinId).SkinDetailId;
    }

    public void SingleSkinInitialize()
    {
        SkinManager.Initialize();
        clearNum = 0;
        SetSingleSkinId();
    }

    private void SetSingleSkinId()
    {
        var skin = SkinManager.GetSkin(GameInfomationManager.SkinId);
        currentSkinId = skin.Id;
        skinDetailIdList = skin.SingleSkinDetailList;
        currentSkinDetailId = skinDetailIdList[0];
    }

    //次のスキンに変更する関数
    public void NextSkin()
    {

        clearNum++;
        if (GameInfomationManager.GameMode == PlayerData.eGameMode.SOLO)
        {
    
            indexer++;
            //スキンが最後にいったときの処理
            if ((skinIdList.Count <= indexer) && !SingletonMonoBehaviour<GameManager>.Instance.GameClearFlag)
            {
                //stageをクリアしたときの処理
                if (GameInfomationManager.GameLevel == PlayerData.eGameLevel.ENDLESS)
                {
                    GameInfomationManager.IncrementRoundNum();
                    indexer = 0;
                    SetSoloChallengeId();
                }
                else
                {
                    SingletonMonoBehaviour<GameManager>.Instance.GameClear();
                }
            }
            else if (indexer < skinIdList.Count)
            {
                //次のスキンIdをセットする
                currentSkinId = skinIdList[indexer];
            }
        }
        else
        {
            var skinDetail = SkinManager.GetSkinDetail(currentSkinDetailId);
            if(skinDetail.RoundTo == 99)
            {
                //終了
                return;
            }
            
            if(skinDetail.RoundTo <= GameInfomationManager.RoundNum)
            {
                indexer++;
                currentSkinDetailId = skinDetailIdList[indexer];
            }
        }
    }

    // CreateBlockからスキンデータセットをこちらの関数に移動
    public void SetSkinBlockSprite()
    {
        blockASpriteList = new List<Sprite>();
        blockBSpriteList = new List<Sprite>();
        blockColorSpriteList = new List<Sprite>();

        var skin = SkinManager.GetSkin(currentSkinId);

        //Resource内のアトラスから対応するブロックスプライトを持ってくる
        //32*32

        for (int i = 1; i <= 2; i++)//ブロック数
        {
            //装飾ブロック
            for (int j = 0; j < 4; j++)
            {
                var blockName = string.Format("{0}{1}_{2}", blockSpriteName, i, j);
                if (i == 1)
                {
                    blockASpriteList.Add
                    (AtlasCache.GetAtlasSprite(skin.AtlasName, blockName, AtlasCache.eType.Game));
                }
                else
                {
                    blockBSpriteList.Add(
                    AtlasCache.GetAtlasSprite(skin.AtlasName, blockName, AtlasCache.eType.Game));
                }
            }
            //色付きブロック
            var blockColorName = string.Format(
                "{0}{1}", this.blockColorName, i);
            blockColorSpriteList.Add(
                AtlasCache.GetAtlasSprite(skin.AtlasName, blockColorName, AtlasCache.eType.Game));
        }
    }

    #region Editor

#if UNITY_EDITOR
    public void TestSetSkin(int skinId)
    {
        currentSkinId = skinId;
    }
#endif

    #endregion
}
