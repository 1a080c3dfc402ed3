/*
 * Snapshot of one pointer sample (phase, frame time, position and frame delta), fixed once in the
 * constructor.
 */
using UnityEngine;

public class MouseTouch {

	public TouchPhase phase { get; private set; }
	public float deltaTime { get; private set; }
	public Vector2 position { get; private set; }
	public Vector2 deltaPosition { get; private set; }

	public MouseTouch(TouchPhase ph, float dt, Vector2 pos, Vector2 dPos) {
		phase = ph;
		deltaTime = dt;
		position = pos;
		deltaPosition = dPos;
	}
}
