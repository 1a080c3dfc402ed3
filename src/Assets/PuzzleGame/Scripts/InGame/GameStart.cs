/*
 * Passes straight through to the in-game state.
 */
using UnityEngine;

public class GameStart : GameState
{
    public override void StartAction()
    {
        GameStateManager.ChangeGameState(GameStateManager.eState.InGame);
    }

    public override void InAction()
    {

    }

    public override void EndAction()
    {

    }
}
