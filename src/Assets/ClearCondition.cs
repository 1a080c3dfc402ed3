/*
 * Tracks progress toward clearing a skin. Progress is squares counted against the sum of
 * per-sequence targets, and the current sequence's target is chosen by the current BGM block. At
 * each wave end (TimeLine event), UpdateClearCondition adds newly counted squares, capped at the
 * sequence target. It then refreshes the gauge, text and enemy avatar, and advances the BGM block
 * once the target is met. When a sequence starts (PlaySoundManager event), UpdateSequenceClear
 * loads the next target, resets the sequence counters and triggers the skin transition at the last
 * block. Initialize must run before SetClearNum, because SetClearNum adds to skinClearNum.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ClearCondition : MonoBehaviour {

    [SerializeField]
    private Image clearGage;
    [SerializeField]
    private Text clearPersentage;

    private int skinClearNum = 0;
    private int sequenceClearNum = 0;
    private int squareNum = 0;
    private int sequenceSquareNum = 0;

    private bool isClear = false;

    private List<int> sequenceClearList = new List<int>();

    // Use this for initialization
    void Start() {
        TimeLine.AddEvEndOneWave(UpdateClearCondition);
        PlaySoundManager.AddSequenceStart(UpdateSequenceClear);
    }

    public void Initialize() {
        clearGage.fillAmount = 0;
        clearPersentage.text = "0";

        skinClearNum = 0;
        sequenceClearNum = 0;
        sequenceSquareNum = 0;
        squareNum = 0;
        isClear = false;
    }

    public void SetClearNum(List<int> clearNumList) {
        foreach(var num in clearNumList)
        {
            skinClearNum += num;
        }
        // The caller's list is kept as is. Its element count also sets which BGM block counts as
        // the last one.
        sequenceClearList = clearNumList;

        SetSequenceClearNum();
    }

    private void SetSequenceClearNum()
    {
        // A block index outside the list falls back to the first target. An empty list throws
        // here.
        if (PlaySoundManager.GetCurrentBgmBlock() >= 0 && PlaySoundManager.GetCurrentBgmBlock() < sequenceClearList.Count)
        {
            sequenceClearNum = sequenceClearList[PlaySoundManager.GetCurrentBgmBlock()];
        }
        else
        {
            sequenceClearNum = sequenceClearList[0];
        }
    }

    private void NextSequence() {
        PlaySoundManager.NextBgmBlock();
    }

    private void NextSkin() {
        //一連の流れをまとめるコード
        SingletonMonoBehaviour<GameManager>.Instance.TransitionSkin();
    }

    public void UpdateClearCondition() {
        CalcSquareNum();

        SetClearNum();

        if (IsSequenceClear()) {
            NextSequence();
        }
    }

    private void CalcSquareNum() {
        // Once the sequence target has been reached, later squares in the same sequence no longer
        // add to progress.
        if (sequenceSquareNum >= sequenceClearNum) return;

        int num = 0;

        // With target 10, 6 already counted and OneSequenceSquareNum 13, num is 4 and the counted
        // value caps at 10. With 8 instead of 13, num is 2 and the counted value becomes 8.
        if (SingletonMonoBehaviour<OneGameInfo>.Instance.OneSequenceSquareNum > sequenceClearNum) {
            num = sequenceClearNum - sequenceSquareNum;
            sequenceSquareNum = sequenceClearNum;
        } else {
            num = SingletonMonoBehaviour<OneGameInfo>.Instance.OneSequenceSquareNum - sequenceSquareNum;
            sequenceSquareNum = SingletonMonoBehaviour<OneGameInfo>.Instance.OneSequenceSquareNum;
        }

        squareNum += num;
    }

    private void SetClearNum() {
        // For 30 squares out of a 40 total, the value is 0.75, so the gauge is three quarters full
        // and the text reads "75".
        float persentage = (float)squareNum / (float)skinClearNum;
        // The displayed number is capped at 100, while fillAmount gets the raw ratio.
        int num = (int)(persentage * 100 >= 100 ? 100 : persentage * 100);

        clearGage.fillAmount = persentage;
        clearPersentage.text = num.ToString();
        GameAvatarManager.SetNextEnemyAvatar(num);
    }

    public void UpdateSequenceClear() {
        if (IsSequenceClear()) {
            SetSequenceClearNum();
            // Resets the shared sequence counter so the new sequence starts counting from zero.
            SingletonMonoBehaviour<OneGameInfo>.Instance.ResetOneSequenceSquare();
            sequenceSquareNum = 0;
        }

        // isClear makes the skin transition fire at most once until Initialize runs again.
        if(IsSkinClear() && isClear == false)
        {
            isClear = true;
            NextSkin();
        }
    }

    private bool IsSequenceClear() {
        if (SingletonMonoBehaviour<OneGameInfo>.Instance.OneSequenceSquareNum >= sequenceClearNum) {
            return true;
        }
        return false;
    }

    private bool IsSkinClear()
    {
        // The last block is index Count - 1. Reaching it, or going past it, counts as a skin
        // clear.
        if (PlaySoundManager.GetCurrentBgmBlock() >= sequenceClearList.Count - 1)
        {
            return true;
        }
        return false;
    }

    public void TestForceSkinMove()
    {
        PlaySoundManager.MoveLastBlock();
    }
}
