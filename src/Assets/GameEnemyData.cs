/*
 * Sets up the enemy panel. It picks a skin detail, by skin id in SOLO mode or by GameSkinManager's
 * current detail id otherwise, then resets ClearCondition and hands it that detail's per-sequence
 * clear targets.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class GameEnemyData : MonoBehaviour {

    [SerializeField]
    private Text nameText;
    [SerializeField]
    private Image charaImage;
    [SerializeField]
    private ClearCondition clearCondition;

    public void Initialize(int skinId)
    {
        SetSkinData(skinId);
    }

    public void SetSkinData(int skinId)
    {
        SkinDetailMaster.SkinDetail data = null;
        if (GameInfomationManager.GameMode == PlayerData.eGameMode.SOLO)
        {
            var skinData = SkinManager.GetSkin(skinId);
            data = SkinManager.GetSkinDetailBySkinId(skinId);
        }
        else
        {
            data = SkinManager.GetSkinDetail(SingletonMonoBehaviour<GameSkinManager>.Instance.CurrentSkinDetailId);
        }
        // Initialize must come first, because SetClearNum adds to the running total.
        clearCondition.Initialize();
        clearCondition.SetClearNum(data.SequenceClearNumList);
    }

    public void SetPlayerName(string name)
    {
        nameText.text = name;
    }

    public void SetPlayerChara(int charaId)
    {
    }

    IEnumerator IESetPlayerChara(int charaId)
    {
        // Loads "Chara/chara" plus the id from Resources. Callers must start this with
        // StartCoroutine.
        ResourceRequest request = Resources.LoadAsync<Sprite>("Chara/chara" + charaId);
        // Polls once per frame until the load finishes.
        yield return new WaitWhile(() => request.isDone == false);
        
        // If the asset is missing or not a Sprite, the image gets null.
        charaImage.sprite = request.asset as Sprite;
    }
}
