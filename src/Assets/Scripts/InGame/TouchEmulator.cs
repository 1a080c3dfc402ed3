using UnityEngine;

/// <summary>
/// Simulate a "TouchInput" with the Mouse instead
/// 
/// With the left mouse button down a "TouchInput" with the "TouchPhase.Moved" is simulated. 
/// 
/// On mouse down event a "TouchPhase.Began" is simulated.
/// 
/// On mouse up event a "TouchPhase.Ended" is simulated.
/// </summary>
public class TouchEmulator
{
	
	/*
	 * The generated "TouchInput" with the specific (adviced) attributes
	 */
	static TouchPhase phase;
	static float deltaTime;
	static Vector2 position;
	static Vector2 deltaPosition;

	public static bool IsUpdated { get; private set; }

	/**
	 * Return simulated input
	 */
	public static MouseTouch UpdateMouseTouch() {
		Update();
		return new MouseTouch(phase, deltaTime, position, deltaPosition);
	}

	/**
	 * get simulated input
	 */
	private static void Update()
	{
		position = Input.mousePosition;
		// The delta is measured from the position saved at the end of the previous call.
		deltaPosition = (Vector2)Input.mousePosition - mousePosition;
		deltaTime = Time.deltaTime;

		bool mouse = false;
		if (Input.GetMouseButton(0))
		{
			mouse = true;
		}
		else
		{
			mouse = false;
		}
		IsUpdated = true;
		// A press edge gives Began and a release edge gives Ended. While the button is held, moves
		// over 5 pixels are Moved, and smaller ones are Stationary with a zero delta. With the
		// button up and no edge, IsUpdated is false and phase keeps its last value.
		if (mouse != mouseButton && mouse != false) {
			phase = TouchPhase.Began;
		} else if (mouse != mouseButton && mouse == false) {
			phase = TouchPhase.Ended;
		} else if (mouse && deltaPosition.magnitude > 5) {
			phase = TouchPhase.Moved;
		} else if (mouse && deltaPosition.magnitude <= 5) {
			phase = TouchPhase.Stationary;
			deltaPosition = Vector2.zero;
		} else {
			IsUpdated = false;
		}
		// Saved last so the next call compares against this call's state.
		mousePosition = Input.mousePosition;
		mouseButton = mouse;

	}

	#region "PRIVATE_ATTRIBUTES"

	private static bool mouseButton = false;
	private static Vector2 mousePosition = new Vector2();

	#endregion "PRIVATE_ATTRIBUTES"
}
