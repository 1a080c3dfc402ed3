/*
 * Entry state of a round: sends a first-time solo player to the tutorial popup, otherwise moves
 * straight to the Start state.
 */
using UnityEngine;

public class GameBeforeStart : GameState
{
    //ゲームの開始前の処理
    public override void StartAction()
    {
        //初回チュートリアルだった場合
        bool tutorialClear = GameInfomationManager.GetStatisticsDataAccess().GetTutorialClear();
        // The tutorial is shown only when it is not yet cleared and the mode is SOLO; other modes
        // always skip it.
        if (tutorialClear == false
            && GameInfomationManager.GameMode == PlayerData.eGameMode.SOLO)
        {
            //チュートリアルポップアップを呼ぶ
            PopupMenuLoader.LoadTutorialPopup(true);
        }
        //初回チュートリアルではない場合
        else
        {
            //3,2,1
            GameStateManager.ChangeGameState(GameStateManager.eState.Start);
        }
    }

    public override void InAction()
    {
    }

    public override void EndAction()
    {
    }
}
