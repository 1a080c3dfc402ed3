/*
 * Keeps the current game state in static fields so any class can switch it with ChangeGameState.
 * Each call stores the enum, maps it to one of five shared state objects, then runs that object's
 * StartAction, which may itself call ChangeGameState again: BeforeStart goes on to Start and Start
 * to InGame. On Start, the component also begins screen recording as the player's recording
 * setting allows.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameStateManager : MonoBehaviour
{
    [SerializeField]
    static eState currentGameState = eState.BeforeStart;


    [SerializeField]
    static GameState gameState;

    #region State Vriables
    /// <summary>
    /// One shared instance per state, created once with the type, so states hold no per-round data
    /// of their own.
    /// </summary>
    static GameStart gameStart = new GameStart();
    static GameBeforeStart gameBeforeStart = new GameBeforeStart();
    static GameInGame gameInGame = new GameInGame();
    static GameWait gameWait = new GameWait();
    static GameEnd gameEnd = new GameEnd();
    #endregion


    public static void ChangeGameState(eState state)
    {
        // Order matters: the enum is set before the class lookup, which switches on it, and the
        // lookup before StateAction runs the new state.
        currentGameState = state;
        ChangeStateClass();
        StateAction();
    }

    static void ChangeStateClass()
    {
        switch (currentGameState)
        {
            case eState.BeforeStart: gameState = gameBeforeStart; break;
            case eState.Start: gameState = gameStart; break;
            case eState.InGame: gameState = gameInGame; break;
            case eState.Wait: gameState = gameWait; break;
            case eState.End: gameState = gameEnd; break;
        }
    }

    /// <summary>
    /// Read each frame by InputEvent, so input is only processed in the InGame state.
    /// </summary>
    public static bool IsInGame()
    {
        if (currentGameState == eState.InGame)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Expects ChangeGameState to have run once, since gameState starts null.
    /// </summary>
    public static void StateAction()
    {
        gameState.StartAction();
    }

    void Start()
    {
        StartCoroutine(IEEveryplayStart());
    }

    IEnumerator IEEveryplayStart()
    {
        // With recording on at any level, recording starts; only FullOn with a granted camera
        // permission first opens a face-cam session and waits until it runs.
        if (PlayerData.GetRecordingType() != PlayerData.eRecordingType.Off)
        {
            if (PlayerData.GetRecordingType() == PlayerData.eRecordingType.FullOn
                && Everyplay.FaceCamIsRecordingPermissionGranted())
            {
                Everyplay.FaceCamStartSession();
                yield return new WaitWhile(() => !Everyplay.FaceCamIsSessionRunning());
            }
            Everyplay.StartRecording();
        }
    }

    #region State Enum
    public enum eState
    {
        BeforeStart,
        Start,
        InGame,
        Wait,
        End,
    }
    #endregion

}
