/*
 * In-game state, entered both at the start of play and when returning from the pause state.
 */
using UnityEngine;

public class GameInGame : GameState
{
    public override void StartAction()
    {
        // A paused sound manager marks a return from GameWait: resume data, sound, pause mask and
        // avatar rather than starting fresh.
        if (PlaySoundManager.IsPaused() == true)
        {
            GameInfomationManager.ResumeGame();
            PlaySoundManager.Resume();
            SingletonMonoBehaviour<GameManager>.Instance.PauseTransition(false);
            SingletonMonoBehaviour<GameAvatarManager>.Instance.InGame();
        }
        else
        {
            PlaySoundManager.PlayBgm();
            SingletonMonoBehaviour<GameManager>.Instance.ActivePauseButton();
            // First entry starts the BGM, the pause button and the data timer.
            GameInfomationManager.StartTimer();
        }
        //ゲーム時間を進める
        SingletonMonoBehaviour<Timer>.Instance.TimerStart();
    }

    public override void InAction()
    {

    }

    public override void EndAction()
    {

    }
}
