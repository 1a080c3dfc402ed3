/*
 * Base of the game states; GameStateManager calls StartAction on entering a state.
 */
using UnityEngine;

public abstract class GameState
{
    public abstract void StartAction();
    public abstract void InAction();
    public abstract void EndAction();
}
