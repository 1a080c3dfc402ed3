/*
 * Pause state: pauses game data and sound, stops sound effects, shows the pause mask, pauses the
 * avatar and stops the game timer. GameInGame undoes these on resume.
 */
using UnityEngine;

public class GameWait : GameState
{
    public override void StartAction()
    {
        //ゲームデータ一時停止
        GameInfomationManager.PauseGame();
        //音全部停止
        PlaySoundManager.Pause();
        PlaySoundManager.StopSe();
        //マスク表示
        SingletonMonoBehaviour<GameManager>.Instance.PauseTransition(true);

        SingletonMonoBehaviour<GameAvatarManager>.Instance.Pause();

        //ゲーム時間止める
        SingletonMonoBehaviour<Timer>.Instance.TimerStop();
    }

    public override void InAction()
    {

    }

    public override void EndAction()
    {
    }
}
