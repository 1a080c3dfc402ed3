/*
 * Queues upcoming SquareBlocks. Each new block is appended, shrunk to half size and placed at slot
 * 3. After OnMoveFlag, each frame slides the first unsettled block down toward slot 0, 1 or 2, in
 * that order. When all three are settled, the first block returns to full size, goes to
 * PlayerBlock as the falling block, and leaves the queue, and movement stops. At least three
 * blocks must be queued while moving.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class WaitBlock : MonoBehaviour {

    [SerializeField] private PlayerBlock playerBlock;

    [SerializeField] private bool moveFlag;
    [SerializeField] private List<SquareBlock> waitBlockList = new List<SquareBlock>();
    /// <summary>
    /// Four slot positions. Indices 0 to 2 are targets, and index 3 is where new blocks enter.
    /// </summary>
    [SerializeField] private Vector3[] waitBlockPosition = new Vector3[4];

    private readonly float moveSpeed = 1000f;

    public void SetWaitBlock(SquareBlock squareBlock) {
        waitBlockList.Add(squareBlock);
        SetWaitBlockSize(squareBlock);
        squareBlock.SetSquarePosition(waitBlockPosition[3]);
    }

    private void SetWaitBlockSize(SquareBlock squareBlock) {
        for (int i = 0; i < squareBlock.Count; i++) {
            var rect = squareBlock[i].GetComponent<RectTransform>();
            // Halves each piece, and SetFallBlockSize doubles it back: 100x100 becomes 50x50 and
            // then 100x100 again.
            rect.sizeDelta = new Vector2(rect.sizeDelta.x / 2, rect.sizeDelta.y / 2);
        }
    }

    public void OnMoveFlag() {
        moveFlag = true;
    }

    private void RemoveWaitBlock(int id) {
        waitBlockList.RemoveAt(id);
    }

    /// <summary>
    /// Swaps two queue entries. An index out of range throws ArgumentOutOfRangeException.
    /// </summary>
    public void ChangeWaitBlock(int fromId, int toId) {
        var wait = waitBlockList.ElementAt(toId);
        waitBlockList[toId] = waitBlockList[fromId];
        waitBlockList[fromId] = wait;
    }

    private void Update() {
        if (moveFlag) {
            MoveWaitBlock();
            // Block sprites are refreshed on every frame of movement.
            ResetBlockSprite();
        }
    }

    private void MoveWaitBlock() {
        // Only one block moves per frame. Slot 0 must settle before slot 1 moves, and slot 1
        // before slot 2.
        if (IsMoveToZero()) {
            Move(0);
        } else if (IsMoveToOne()) {
            Move(1);
        } else if (IsMoveToTwo()) {
            Move(2);
        } else {
            moveFlag = false;
            SetFallBlock();
            // Removing index 0 shifts the rest forward, so the next move slides each block into
            // the slot ahead.
            RemoveWaitBlock(0);
        }
    }

    private bool IsMoveToZero() {
        // Unity's Vector3 == compares with a small tolerance. Move snaps the block exactly onto
        // the slot so this check becomes true.
        if (waitBlockList.ElementAt(0).GetWaitCenterPosition() == waitBlockPosition[0])
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    private bool IsMoveToOne() {
        if (waitBlockList.ElementAt(1).GetWaitCenterPosition() == waitBlockPosition[1])
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    private bool IsMoveToTwo() {
        if (waitBlockList.ElementAt(2).GetWaitCenterPosition() == waitBlockPosition[2])
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    private void Move(int waitNum) {
        Vector3 position = waitBlockList.ElementAt(waitNum).GetWaitCenterPosition();
        // x and z jump straight to the slot, while y drops by deltaTime times 1000, about 16.7
        // units per frame at 60 fps.
        waitBlockList.ElementAt(waitNum).SetSquarePosition(new Vector3(waitBlockPosition[waitNum].x, position.y - Time.deltaTime * moveSpeed, waitBlockPosition[waitNum].z));
        // Past the target, the block is snapped onto the slot so it does not overshoot.
        if (waitBlockList.ElementAt(waitNum).GetWaitCenterPosition().y <= waitBlockPosition[waitNum].y)
        {
            waitBlockList.ElementAt(waitNum).SetSquarePosition(waitBlockPosition[waitNum]);
        }
    }

    private void SetFallBlock() {
        SetFallBlockSize(waitBlockList.ElementAt(0));
        playerBlock.SetFallBlock(waitBlockList.ElementAt(0));
    }

    private void SetFallBlockSize(SquareBlock squareBlock) {
        for (int i = 0; i < squareBlock.Count; i++) {
            var rect = squareBlock[i].GetComponent<RectTransform>();
            rect.sizeDelta = new Vector2(rect.sizeDelta.x * 2, rect.sizeDelta.y * 2);
        }
    }

    public void SetSkinData() {
        for (int i = 0; i < waitBlockList.Count; i++)
        {
            waitBlockList[i].SetSkinData();
        }
    }

    private void ResetBlockSprite() {
        for (int i = 0; i < waitBlockList.Count; i++)
        {
            waitBlockList[i].ResetBlockSprite();
        }
    }

    public void SingleColor(Block.Type type) {
        for (int i = 0; i < waitBlockList.Count; i++)
        {
            waitBlockList[i].SetTypeAndSkinData(type);
        }
    }
}
