/*
 * Lays child objects out in a horizontal row spaced by offset and lets the player move them by
 * dragging, flicking or the left and right buttons, settling with one child at x = 0. Dragging
 * moves every child by the pointer delta. Ending a drag hands the last delta to Update as a
 * velocity that decays by damp each frame. Below forceMoveLimitSpeed, Update either snaps to the
 * child nearest zero or starts CoMove to glide there. SelectedPosIndex is -1 while moving and is
 * set to the centered child once the state returns to STOP.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 左右スワイプでパッケージを選択するコンポーネント
/// </summary>
public class SwipeSelector : UIBehaviour, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// 配置の間隔
    /// </summary>
    [Header("配置の間隔"), SerializeField]
    private float offset;

    /// <summary>
    /// スクロールの減衰率
    /// </summary>
    [Header("スクロールの減衰率"), SerializeField]
    private float damp = 0.1f;

    /// <summary>
    /// スワイプで加えた速度への倍数
    /// </summary>
    [Header("スワイプで加えた速度への倍数"), SerializeField]
    private float upSpeed = 1f;

    /// <summary>
    /// 左右ボタン押下時に次のパッケージに移動するフレーム数
    /// </summary>
    [Header("左右ボタン押下時に次のパッケージに移動するフレーム数"), SerializeField]
    private int moveNextFrame;

    /// <summary>
    /// 選択位置への強制移動が始まる速度[単位長/フレーム]
    /// </summary>
    [Header("選択位置への強制移動が始まる速度[単位長/フレーム]"), SerializeField]
    private float forceMoveLimitSpeed = 0.5f;

    /// <summary>
    /// 選択位置への強制移動にかける時間（フレーム数）
    /// </summary>
    [Header("選択位置への強制移動にかける時間（フレーム数）"), SerializeField]
    private int returnFrame;

    [Space(15), SerializeField]
    private GameObject contentsParent;
    [SerializeField]
    private List<GameObject> childGameObjectList;
    [SerializeField]
    private Button rightButton;
    [SerializeField]
    private Button leftButton;
    /// <summary>
    /// Per-frame horizontal shift in local units, set from the last drag delta and decayed in
    /// Update.
    /// </summary>
    private float velocity;

    /// <summary>
    /// STOP means settled on a child, NORMAL means coasting under velocity, and FORCED_MOVE means
    /// CoMove owns the movement while Update and the buttons do nothing.
    /// </summary>
    private enum eState
    {
        STOP,
        NORMAL,
        FORCED_MOVE,
    }
    private eState state;

    /// <summary>
    /// 現在選択しているパッケージのインデックス
    /// </summary>
    public int SelectedPosIndex { get; private set; }

    protected override void Start()
    {
        base.Start();

        // Lays children out with index 0 at x = 0, and state is set to STOP before the selection
        // is read because GetSelectedPosIndex returns -1 unless stopped.
        MoveSelectedPosIndex(0);
        velocity = 0;
        state = eState.STOP;
        SelectedPosIndex = GetSelectedPosIndex();
        viewButton();
    }

    private void Update()
    {
        if (state == eState.FORCED_MOVE)
        {
            return;
        }

        // While a finger or mouse button is held, OnDrag moves the row directly, so inertia waits.
        if (IsDuringTap())
        {
            return;
        }

        // Speed above about 0.03 units per frame (its square above 0.001) restarts coasting, even
        // from STOP.
        if (velocity * velocity > 0.001)
        {
            state = eState.NORMAL;
        }

        if (state == eState.STOP)
        {
            return;
        }

        SelectedPosIndex = -1;

        // 最後からスクロールインされた場合も中心に止める
        var childGameObject = this.childGameObjectList[childGameObjectList.Count - 1];
        // If the last child has been pushed more than 100 units left of center, velocity is
        // overwritten to push the row back right; the next check mirrors this for the first child.
        if ((childGameObject).transform.localPosition.x < -100)
        {
            this.velocity = 10;
        }

        // 最初からスクロールインされた場合も中心に止める
        var headGameObject = this.childGameObjectList[0];
        if ((headGameObject).transform.localPosition.x > 100)
        {
            this.velocity = -10;
        }

        viewButton();

        // 減衰式
        this.velocity -= this.velocity * this.damp;

        var dx = this.velocity;

        // 速度がそこそこ小さくなったら選択位置へ強制移動
        if (Mathf.Abs(velocity) < forceMoveLimitSpeed)
        {
            // Distance that puts the child closest to x = 0 exactly on it; a nearest child at 3.2
            // gives -3.2.
            var distForceMove = -this.childGameObjectList
                .Select(g => g.transform.localPosition.x)
                .OrderBy(x => x < 0 ? -x : x)
                .First();

            // Below 0.01 the row jumps there and settles this frame; otherwise CoMove glides over
            // returnFrame frames and this Update moves nothing more.
            if (Mathf.Abs(velocity) < 0.01f)
            {
                dx = distForceMove;
                velocity = 0;
                state = eState.STOP;
                SelectedPosIndex = GetSelectedPosIndex();
            }
            else
            {
                StartCoroutine(this.CoMove(distForceMove, returnFrame));
                return;
            }
        }

        this.Move(dx);
    }

    /// <summary>
    /// 移動の状態遷移。
    /// </summary>
    /// <param name="to">移動距離</param>
    /// <param name="frame">一定速度で動く<to>分くとき、移動感覚をいくつにするか</param>
    private IEnumerator CoMove(float to, int frame)
    {
        this.state = eState.FORCED_MOVE;

        // Equal step each frame; to = -30 over 10 frames moves 3 units left per frame.
        var fromToFrame = to / frame;
        for (int ii = 0; ii < frame; ii++)
        {
            Move(fromToFrame);
            yield return null;
        }
        velocity = 0;
        // Ends in NORMAL rather than STOP, so the next Update with zero velocity enters the
        // near-stop branch, applies the small remaining correction, and sets the selection.
        state = eState.NORMAL;
    }

    private void Move(float dx)
    {
        foreach (var gameObject in this.childGameObjectList)
        {
            gameObject.transform.localPosition += new Vector3(dx, 0, 0);
        }
    }

    /// <summary>
    /// 現在選択しているパッケージのインデックスを取得する
    /// </summary>
    private int GetSelectedPosIndex()
    {
        if (!IsStop())
        {
            return -1;
        }

        for (var ii = 0; ii < childGameObjectList.Count; ii++)
        {
            var posx = childGameObjectList[ii].transform.localPosition.x;
            // A child counts as centered within 0.1 units of x = 0.
            if (posx * posx < 0.01)
            {
                return ii;
            }
        }

        // Stopped with no child centered: switching back to NORMAL lets Update keep correcting the
        // row.
        state = eState.NORMAL;
        return -1;
    }

    /// <summary>
    /// パッケージ位置を<index>番目に移動させる
    /// </summary>
    public void MoveSelectedPosIndex(int idx)
    {
        if (idx >= childGameObjectList.Count || idx < 0)
        {
            return;
        }

        var drawStartX = 0f;
        foreach (var gameObject in childGameObjectList)
        {
            // Child i goes to (i - idx) * offset, putting child idx at zero; with offset 200 and
            // idx 2, child 0 lands at -400.
            gameObject.transform.localPosition = new Vector2(drawStartX - idx * offset, 0);
            drawStartX += offset;
        }
    }

    /// <summary>
    /// 停止しているか
    /// </summary>
    public bool IsStop()
    {
        return this.state == eState.STOP;
    }

    private bool IsDuringTap()
    {
        return Input.touchCount != 0 || Input.GetMouseButton(0);
    }

    /// <summary>
    /// 左右ボタンの表示/非表示を切り替える
    /// </summary>
    private void viewButton()
    {
        var childRightChild = this.childGameObjectList[childGameObjectList.Count - 1];
        // The right button shows only while the last child is more than half a spacing right of
        // center; the left button likewise for the first child on the left.
        rightButton.gameObject.SetActive(childRightChild.transform.localPosition.x > offset / 2);

        var childLeftChild = this.childGameObjectList[0];
        leftButton.gameObject.SetActive(childLeftChild.transform.localPosition.x < -offset / 2);
    }

    public void AddContent(GameObject content)
    {
        content.transform.SetParent(this.contentsParent.transform);
        // Uses the unscrolled slot position count * offset, one spacing after the last slot of the
        // starting layout.
        var xPos = childGameObjectList.Count * offset;
        content.transform.localPosition = new Vector3(xPos, 0, 0);
        content.transform.localScale = Vector3.one;
        this.childGameObjectList.Add(content);
    }

    /// <summary>
    /// 選択されている位置にあるGameObjectを取得する
    /// </summary>
    /// <returns></returns>
    public GameObject GetSelectedGameObject()
    {
        if (SelectedPosIndex < 0 || SelectedPosIndex >= childGameObjectList.Count)
        {
            return null;
        }
        return childGameObjectList[SelectedPosIndex];
    }

    /// <summary>
    /// インデックスにあるGameObjectを取得する
    /// </summary>
    /// <returns></returns>
    public GameObject GetSelectedGameObjectByIndex(int index)
    {
        if (index < 0 || index >= childGameObjectList.Count)
        {
            return null;
        }
        return childGameObjectList[index];
    }

    /// <summary>
    /// 有効なパッケージの個数を取得
    /// </summary>
    /// <returns></returns>
    public int GetSelectedGameObjectCount()
    {
        return this.childGameObjectList.Count;
    }

    public void OnRightButtonClick()
    {
        if (state == eState.FORCED_MOVE) return;
        // First needs some child right of center; viewButton hides this button unless the last
        // child is more than half a spacing to the right.
        var nearRightPosX = this.childGameObjectList
            .Select(g => g.transform.localPosition.x)
            .Where(x => x > 0)
            .OrderBy(x => x)
            .First();

        // Moving by minus that position brings the nearest right-hand child to center over
        // moveNextFrame frames.
        var dx = -nearRightPosX;
        StartCoroutine(this.CoMove(dx, moveNextFrame));
    }

    public void OnLeftButtonClick()
    {
        if (state == eState.FORCED_MOVE) return;
        var nearLeftPosX = this.childGameObjectList
            .Select(g => g.transform.localPosition.x)
            .Where(x => x < 0)
            .OrderBy(x => -x)
            .First();

        var dx = -nearLeftPosX;
        StartCoroutine(this.CoMove(dx, moveNextFrame));
    }

    public void OnDrag(PointerEventData eventData)
    {
        // The row follows the pointer one to one by its horizontal delta since the last event.
        this.Move(eventData.delta.x);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // The final pointer delta becomes the starting coasting speed in units per frame.
        this.velocity = eventData.delta.x;
        this.state = eState.NORMAL;
    }
}
