/*
 * Turns the InputScreen state into static touch, downward-flick and horizontal-swipe events while
 * the game is in the InGame state. Other code subscribes through the Add methods; Update raises
 * the events each frame and clears the flick and swipe flags on InputScreen; OnDestroy drops every
 * handler.
 */
using System;
using UnityEngine;


[RequireComponent(typeof(InputScreen))]
public class InputEvent : MonoBehaviour
{

    public enum Direction
    {
        Right,
        Left
    }

    [SerializeField]
    private InputScreen inputScreen = null;

    private bool isFirst = true;

    /// <summary>
    /// Static events outlive this component; OnDestroy clears them.
    /// </summary>
    private static event System.Action EvTouch;

    private static event System.Action EvUnderFlick;

    private static event System.Action<Direction> EvHorizontalSwipe;
	public static void AddTouchEvent(System.Action callBack)
	{
		EvTouch += callBack;
	}

	public static void AddUnderFlick(System.Action callBack)
	{
		EvUnderFlick += callBack;
	}

	public static void AddHorizontalSwipe(System.Action<Direction> callBack)
	{
        EvHorizontalSwipe += callBack;
	}

    private void Awake()
    {
        inputScreen = GetComponent<InputScreen>();
    }

    private void Update()
    {
        // Input is ignored outside InGame, including during pause.
        if (GameStateManager.IsInGame())
        {
            if (isFirst)
            {
                // On the first in-game frame, stored taps are cleared so input made before play is
                // not delivered.
                isFirst = false;
                this.inputScreen.ClearTapInfo();
            }

            if (this.inputScreen.IsTouch)
            {
                // Each raised event needs at least one handler, since raising an event with none
                // throws.
                EvTouch();
            }

            if (this.inputScreen.IsUnderFlick)
            {
                // The flick flag is cleared before the handlers run; the swipe flag below is
                // cleared after.
                this.inputScreen.UnderFlickEnd();
                EvUnderFlick();
            }
            if (this.inputScreen.IsSwipe)
            {
                EvHorizontalSwipe(this.inputScreen.SwipeDirection);
                this.inputScreen.SwipeEnd();
            }

            if (this.inputScreen.IsEnded)
            {
            }
        };
    }

    void OnDestroy()
    {
        // Drops all handlers so a new instance does not call ones added for this one.
        EvTouch = null;
        EvUnderFlick = null;
        EvHorizontalSwipe = null;
    }
}
