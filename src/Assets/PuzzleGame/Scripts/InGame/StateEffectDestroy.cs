/*
 * Destroys its own state effect object; a Start effect first switches the game to InGame.
 */
using UnityEngine;

public class StateEffectDestroy : MonoBehaviour
{

    enum eStateEffectType
    {
        Start,
        BlockWin,
        BlockLose,
        HpWin,
        HpLose,
        TimeUp
    }

    [SerializeField]
    eStateEffectType type;
    
    public void DestroyStateEffect()
    {
        // Only Start changes the game state; every type ends in Destroy.
        switch (type)
        {
            case eStateEffectType.Start:
                GameStateManager.ChangeGameState(GameStateManager.eState.InGame);
                break;


            case eStateEffectType.BlockWin:
                break;

            case eStateEffectType.BlockLose:
                break;

            case eStateEffectType.HpWin:
                break;

            case eStateEffectType.HpLose:
                break;


            case eStateEffectType.TimeUp:
                break;


            default:
                break;
        }

        Destroy(gameObject);
    }
}
