/*
 * Turns the first touch into three polled signals: tap, downward flick and horizontal grid-step
 * swipe. Update dispatches on the touch phase. Positions are converted into the root canvas's
 * local space, and thresholds are scaled by grid.unitSize and a settings set chosen by screen
 * width. Began ignores touches that start over UI and records the start point. Moved marks the
 * touch as moved once it leaves the touch area and checks for a fast downward flick. If no flick
 * is found, it converts horizontal travel into whole grid steps queued in remainingMoveTotalGridX.
 * IESwipePosition publishes those steps one at a time through IsSwipe and SwipeDirection, and
 * waits for the consumer to call SwipeEnd.
 */
using UnityEngine;
using System.Collections;

public class InputScreen : MonoBehaviour {

[SerializeField]
	[Header("editor用パラメータ")]
	private InputScreenSettings editorParam;

	[SerializeField]
	[Header("Full-HD android用パラメータ")]
	private InputScreenSettings androidParamFullHD;

	[SerializeField]
	[Header("HD android用パラメータ")]
	private InputScreenSettings androidParamHD;

	[SerializeField]
	[Header("WVGA android用パラメータ")]
	private InputScreenSettings androidParamWVGA;

	[SerializeField]
	[Header("iPhone用パラメータ")]
	private InputScreenSettings iPhoneParam;

	[SerializeField]
	[Header("ipad用パラメータ")]
	private InputScreenSettings ipadParam;

	[System.Serializable]
	public class InputScreenSettings {
		[Header("下フリックスピード条件(入力値 > 直前に動かしたスピード)")]
		public float underFlickSpeed = 250;
		[Header("スワイプ移動時の1グリッドに対する感度(低い程感度がよくなる)")]
		public float swipeSensivity = 1;
		[Header("タッチ条件X(入力値 > タッチした位置から動かした値)")]
		public float touchAreaX = 0.1f;
		[Header("タッチ条件Y(入力値 > タッチした位置から動かした値)")]
		public float touchAreaY = 0.1f;
		[Header("下フリックX(入力値 > 直前に動かした値)")]
		public float underFlickX = 1;
		[Header("下フリックY(入力値 < 直前に動かした値)")]
		public float underFlickY = 0.2f;
	}

	/// <summary>
	/// Chosen by Screen.width alone: 1080 and wider uses FullHD, 720 to 1079 uses HD, and anything
	/// narrower uses WVGA.
	/// </summary>
	private InputScreenSettings inputScreenSettings {
		get {
			if (Screen.width >= 1080) {
				return androidParamFullHD;
			} else if (Screen.width >= 720) {
				return androidParamHD;
			}
			return androidParamWVGA;
		}
	}

	[SerializeField]
	private Grid grid;
	private Touch touch;
	private RectTransform m_RootCanvasRect;
	/// <summary>
	/// Walks every ancestor of the grid's parent and keeps the last Canvas found, so the outermost
	/// canvas wins. A Canvas must exist among those ancestors. The rect and camera are cached
	/// together.
	/// </summary>
	public RectTransform rootCanvasRect {
		get {
			if (m_RootCanvasRect == null) {
				Canvas rootCanvas = null;
				for (Transform t = this.grid.transform.parent; t != null; t = t.parent) {
					Canvas _canvas = t.GetComponent<Canvas> ();
					if (_canvas) {
						rootCanvas = _canvas;
					}
				}
				m_RootCanvasRect = rootCanvas.transform as RectTransform;
				m_RootCanvasCamera = rootCanvas.worldCamera;
			}
			return m_RootCanvasRect;
		}
	}
	private Camera m_RootCanvasCamera;
	public Camera rootCanvasCamera {
		get {
			// A null cached camera is looked up again from the root canvas on each access.
			if (m_RootCanvasCamera == null) {
				m_RootCanvasCamera = rootCanvasRect.GetComponent<Canvas> ().worldCamera;
			}
			return m_RootCanvasCamera;
		}
	}
	private bool isTouch = false;
	/// <summary>
	/// Read-once: the getter returns the flag and clears it, so a tap is reported to only the first
	/// reader.
	/// </summary>
	public bool IsTouch {
		get{
			bool bufferTouch = isTouch;
			isTouch = false;
			return bufferTouch;
		}
		private set{ isTouch = value; }
	}

	public bool IsUnderFlick{ get; private set; }

	public bool IsSwipe{ get; private set; }
	public bool IsEnded{ get; private set; }

	public InputEvent.Direction SwipeDirection{ get; private set; }


	/// <summary>
	/// touchPosition is the gesture's start point, positionInCanvas the current point and
	/// lastPositionInCanvas the previous frame's point, all in root canvas space.
	/// </summary>
	Vector2 touchPosition = new Vector2 ();
	Vector2 positionInCanvas;
	Vector2 lastPositionInCanvas;
	//総移動量
	int moveTotalGridX;
	/// <summary>
	/// moveTotalGridX counts steps already queued since the start point; remainingMoveTotalGridX
	/// counts steps not yet handed out by IESwipePosition.
	/// </summary>
	int remainingMoveTotalGridX;

	void Start() {
		ClearTapInfo();
	}

	/// <summary>
	/// Set when the touch began over a UI object; the rest of that gesture is ignored.
	/// </summary>
	private bool isTarget = false;
	/// <summary>
	/// Once a flick is seen this stays true, and Moved does nothing until ClearTapInfo runs on the
	/// next Began.
	/// </summary>
	bool isUnderFlickEnd = false;
	/// <summary>
	/// Any movement past the touch area, or a flick, stops Ended from counting the gesture as a
	/// tap.
	/// </summary>
	bool isMove = false;

	void Update() {
		//タッチがされているか
		if (Input.touchCount <= 0)
		{
			return;
		}
		touch = Input.touches[0];

		switch (touch.phase)
		{
		case TouchPhase.Began:
			Began ();
			break;

		case TouchPhase.Moved:
		// Stationary frames also go through Moved, so flick and swipe checks run every frame the
		// finger is down.
		case TouchPhase.Stationary:
			Moved ();
			break;

		case TouchPhase.Ended:
		case TouchPhase.Canceled:
			Ended ();
			break;

		default:
			break;
		}
	}
	private void Began() {
		if (null != UnityEngine.EventSystems.EventSystem.current && 0 < Input.touchCount) {
			// Returns before ClearTapInfo, so only isTarget changes for a touch that starts on UI.
			if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId)) {
				isTarget = true;
				return;
			}
		}
		this.ClearTapInfo();
		RectTransformUtility.ScreenPointToLocalPointInRectangle(rootCanvasRect,touch.position,rootCanvasCamera,out touchPosition);
		positionInCanvas = touchPosition;
	}

	public void ClearTapInfo() {
		isTarget = false;
		this.IsTouch = false;
		this.IsUnderFlick = false;
		isUnderFlickEnd = false;
		isMove = false;
		this.IsSwipe = false;
		this.IsEnded = false;
		moveTotalGridX = 0;
		remainingMoveTotalGridX = 0;
	}

	private void Moved() {
		if (isTarget) {
			return;
		}
		//下フリック時はまだスワイプをしない
		if (isUnderFlickEnd) {
			return;
		}
		lastPositionInCanvas = positionInCanvas;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(rootCanvasRect,touch.position,rootCanvasCamera,out positionInCanvas);
		// dx and dy are measured from the start point, not from the previous frame.
		var dx = touchPosition.x - positionInCanvas.x;
		var dy = touchPosition.y - positionInCanvas.y;

		var absX = Mathf.Abs(dx);
		var absY = Mathf.Abs(dy);
		// 最初にタッチしたところから離れるならタッチ無効
		if (absX > touchAreaX || absY > touchAreaY) {
			isMove = true;
		}

		// The flick test uses only this frame's movement.
		SetUnderFlick(Time.deltaTime, positionInCanvas - lastPositionInCanvas);

		//スワイプを行っていない時ににスワイプの状態にさせる。
		if (!IsUnderFlick)
			SetNowSwipePosition (positionInCanvas);
	}

	private float underFlickSpeed {
	    get { return inputScreenSettings.underFlickSpeed; }
	}
	private float swipeSensivity {
	    get { return inputScreenSettings.swipeSensivity; }
	}

	private float touchAreaX {
	    get { return grid.unitSize * inputScreenSettings.touchAreaX; }
	}
	private float touchAreaY {
	    get { return grid.unitSize * inputScreenSettings.touchAreaY; }
    }


	private float underFlickX {
	    get { return grid.unitSize * inputScreenSettings.underFlickX; }
	}
	private float underFlickY {
	    // Negated so a downward move gives a negative limit: with unitSize 100 and setting 0.2,
	    // the frame must move below -20.
	    get { return grid.unitSize * -inputScreenSettings.underFlickY; }
    }



	/// <summary>
	/// All three conditions must hold. For example, with unitSize 100, a delta of (5, -30) over
	/// 0.033 s gives about 920 units/s. That is below -20, above the speed of 250 and less than 100
	/// sideways, so it counts as a flick.
	/// </summary>
	private void SetUnderFlick(float deltaTime, Vector2 deltaPosition) {
		if (deltaPosition.y < underFlickY
		    &&	deltaPosition.magnitude / deltaTime > underFlickSpeed
		    &&	Mathf.Abs (deltaPosition.x) < underFlickX) {
			IsUnderFlick = true;
			//下フリック入ったら以降タッチ判定は無効
			isUnderFlickEnd = true;
			//Movedに間に合わせる
			isMove = true;
		}
	}


	/// <summary>
	/// Re-bases the start point on the current touch and clears flick and swipe output. It leaves
	/// isUnderFlickEnd set, so Moved stays idle until the next Began.
	/// </summary>
	public void UnderFlickEnd() {
		isTouch = false;
		IsUnderFlick = false;
		IsSwipe = false;
		IsEnded = false;
		moveTotalGridX = 0;
		remainingMoveTotalGridX = 0;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(rootCanvasRect,touch.position,rootCanvasCamera,out touchPosition);
		positionInCanvas = touchPosition;
	}

	private void SetNowSwipePosition(Vector2 nowPosition){
		// 何グリッド動かしたか
		var dx = nowPosition.x - touchPosition.x;
		var unit = grid.unitSize * swipeSensivity;
		// The cast truncates toward zero: with unit 100, dx 250 gives 2 and dx -150 gives -1.
		int moveGridX = (int)(dx / unit);
		//動かさないくらいなら処理を行わない
		int moveGrid = moveGridX - moveTotalGridX;
		if (moveGrid != 0) {
			moveTotalGridX += moveGrid;
			remainingMoveTotalGridX += moveGrid;
			//スワイプの状態になっていないならば、全てのレーンを動かす
			if (!IsSwipe) {
				StartCoroutine(IESwipePosition());
			}
			PlaySoundManager.PlayInGameSe(SeType.eInGameId.lr, Beat.Type.Beat16);
		}
	}

	//スワイプを行った時の動作
	private IEnumerator IESwipePosition() {
		isMove = true;
		while (remainingMoveTotalGridX != 0) {
			// Negative remaining means Left. Each pass moves it one step toward zero: -2 becomes
			// -1, then 0, publishing Left twice.
			var direction = remainingMoveTotalGridX < 0 ? InputEvent.Direction.Left : InputEvent.Direction.Right;

			SwipeDirection = direction;
			//スワイプ状態にする
			IsSwipe = true;
			isSwipeEnd = false;

			remainingMoveTotalGridX = remainingMoveTotalGridX <= 0 ? remainingMoveTotalGridX + 1 : remainingMoveTotalGridX - 1;
			//LaneManagerに入れ終わるまで待つ
			yield return new WaitWhile(() => !isSwipeEnd);
		}
		IsSwipe = false;
	}

	private bool isSwipeEnd = false;
	/// <summary>
	/// The consumer calls this after applying one step; it clears IsSwipe and releases the wait in
	/// IESwipePosition.
	/// </summary>
	public void SwipeEnd() {
		IsSwipe = false;
		isSwipeEnd = true;
	}

	private void Ended() {
		if (isTarget) {
			return;
		}
		// A tap is reported only if the touch never left the touch area and no flick occurred.
		if (!isMove) {
			IsTouch = true;
			PlaySoundManager.PlayInGameSe(SeType.eInGameId.rot, Beat.Type.Beat16);
		}
		// Steps already queued in remainingMoveTotalGridX are kept, so a swipe still in progress
		// finishes after release.
		moveTotalGridX = 0;
		IsEnded = true;
	}
}
