/*
 * End-of-round state: stops the game timer, closes the game data with the clear result, plays the
 * matching sound and effect, then asks GameManager to change to the result scene.
 */
using UnityEngine;

public class GameEnd : GameState
{
    public override void StartAction()
    {
        // The clear flag is read once here and picks every later branch.
        bool gameClearFlag = SingletonMonoBehaviour<GameManager>.Instance.GameClearFlag;

        //ゲーム時間止める
        SingletonMonoBehaviour<Timer>.Instance.TimerStop();

        if (gameClearFlag == true)
        {
            //ゲームデータ終了処理
            GameInfomationManager.EndGame(true);
            //クリアを表示
            PlaySoundManager.PlayInGameSeFast(SeType.eInGameId.clear);
            SingletonMonoBehaviour<StateEffectManager>.Instance.InstantiateGameClearEffect();
        }
        else
        {
            //ゲームデータ終了処理
            GameInfomationManager.EndGame(false);
            //ゲームオーバーを表示
            PlaySoundManager.PlayInGameSeFast(SeType.eInGameId.gameOver);
            SingletonMonoBehaviour<StateEffectManager>.Instance.InstantiateGameOverEffect();
        }

        //　遷移
        SingletonMonoBehaviour<GameManager>.Instance.ChangeScene(SceneChanger.eScene.RESULT, 4.0f);
    }

    public override void InAction()
    {
    }

    public override void EndAction()
    {
    }
}
