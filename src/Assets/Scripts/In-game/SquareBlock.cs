/*
 * Groups four Blocks into one 2x2 piece: index 0 lower right, 1 lower left, 2 upper right, 3 upper
 * left, as SetSquarePosition places them. It gives centre positions for effects and rotates the
 * piece by moving each block's grid coordinates and then reordering the array so the index layout
 * holds. It also offers status and shape checks and skin updates over all four blocks.
 */
using UnityEngine;

public class SquareBlock {
	/// <summary>
	/// Fixed at four slots; Count always returns 4.
	/// </summary>
	[SerializeField]
	private Block[] blocks = new Block[4];

	/// <summary>
	/// ブロックを参照しやすいようにリストでも参照できるようにする
	/// </summary>
	public Block this[int id] {
		set {
			blocks[id] = value;
		}

		get {
			return blocks[id];
		}
	}

	/// <summary>
	/// ブロックの数を参照しやすいように
	/// </summary>
	public int Count {
		get {
			return blocks.Length;
		}
	}

	/// <summary>
	/// 指定したブロックのRectTransを取得する
	/// </summary>
	/// <returns>The rect transform.</returns>
	/// <param name="id">Block Id.</param>
	public RectTransform GetRectTransform(int id) {
		return blocks[id].GetComponent<RectTransform>();
	}

	/// <summary>
	/// ブロック全体の中央点を取得
	/// </summary>
	/// <returns>The center position.</returns>
	public Vector3 GetWaitCenterPosition() {
		// Block 0 is the lower-right cell, so the centre is half a cell left of and above its
		// anchor. Example: size 100 at (300, 200) gives (250, 250).
		RectTransform rTrans = blocks[0].GetComponent<RectTransform>();
		float halfLength = rTrans.sizeDelta.x / 2;

		Vector3 basePos  = rTrans.anchoredPosition3D;
		return new Vector3(basePos.x - halfLength, basePos.y + halfLength, basePos.z);
	}

    /// <summary>
    /// 待機時のブロック全体の中央点を取得 
    /// </summary>
    /// <returns>The center position.</returns>
    public Vector3 GetLoadedCenterPosition () {
        RectTransform rTrans = blocks[0].GetComponent<RectTransform>();
        float halfLength = rTrans.sizeDelta.x / 2;

        Vector3 basePos  = rTrans.anchoredPosition3D;
        // Uses the block's target Y, so effects aim at the resting spot while it moves. A target
        // of 0 counts as unset and the current Y is used instead.
        float yPos       = blocks[0].nextYPosition + halfLength;
        
        if( blocks[0].nextYPosition == 0.0f ) {
            yPos = basePos.y + halfLength;
        }
        
        return new Vector3(basePos.x - halfLength, yPos, basePos.z);
	}

    /// <summary>
    /// 指定した座標へ四角のブロックをセットする
    /// </summary>
    /// <param name="centerPosition">Center position.</param>
    public void SetSquarePosition(Vector3 centerPosition) {
		// Inverse of the centre calculation: each block is set half a cell from the centre in its
		// layout corner.
		RectTransform rTrans = blocks[0].GetComponent<RectTransform>();
		float halfLength = rTrans.sizeDelta.x / 2;

		GetRectTransform(0).anchoredPosition3D = new Vector3(centerPosition.x + halfLength, centerPosition.y - halfLength, centerPosition.z);
		GetRectTransform(1).anchoredPosition3D = new Vector3(centerPosition.x - halfLength, centerPosition.y - halfLength, centerPosition.z);
		GetRectTransform(2).anchoredPosition3D = new Vector3(centerPosition.x + halfLength, centerPosition.y + halfLength, centerPosition.z);
		GetRectTransform(3).anchoredPosition3D = new Vector3(centerPosition.x - halfLength, centerPosition.y + halfLength, centerPosition.z);
	}

	/// <summary>
	/// 四角のブロックを回転させる
	/// </summary>
	public void Rotation() {
		// Landed pieces don't rotate. Positions move before indices are reordered because each
		// index's offset assumes the old layout.
		if (this[0].EqualBlockStatus(Block.Status.Move)) {
			ChangePosition();
			ChangeIndex();
		}
	}

	/// <summary>
	/// 回転ボタンの表示モードの位置を返す
	/// </summary>
	private void ChangePosition() {
		int nextX = 0;
		int nextY = 0;

		// With blockControls set the cells cycle clockwise (lower right to lower left, up, right,
		// down); otherwise counterclockwise (lower right moves up).
		for (int i = 0; i < Count; i++) {
			if (UserSettings.data.blockControls) {
				switch (i) {
				case 0:
					nextX = this[i].x - 1;
					nextY = this[i].y;
					break;
				case 1:
					nextX = this[i].x;
					nextY = this[i].y + 1;
					break;
				case 2:
					nextX = this[i].x;
					nextY = this[i].y - 1;
					break;
				case 3:
					nextX = this[i].x + 1;
					nextY = this[i].y;
					break;
				}
			} else {
				switch (i) {
				case 0:
					nextX = this[i].x;
					nextY = this[i].y + 1;
					break;
				case 1:
					nextX = this[i].x + 1;
					nextY = this[i].y;
					break;
				case 2:
					nextX = this[i].x - 1;
					nextY = this[i].y;
					break;
				case 3:
					nextX = this[i].x;
					nextY = this[i].y - 1;
					break;
				}
			}

			this[i].SetPosition(nextX, nextY);
		}
	}

    /// <summary>
    /// 回転ボタンの表示モードのインデックスを返す
    /// </summary>
	private void ChangeIndex() {
		// Reorders so the cell now in each corner has that corner's index again. Example,
		// clockwise: the old 0, now lower left, becomes 1.
		if (UserSettings.data.blockControls) {
			Block bufBlock = this[0];
            this[0]        = this[2];
            this[2]        = this[3];
            this[3]        = this[1];
            this[1]        = bufBlock;
		} else {
			Block bufBlock = this[0];
            this[0]        = this[1];
            this[1]        = this[3];
            this[3]        = this[2];
            this[2]        = bufBlock;
		}
	}

	/// <summary>
	/// 四角の座標がすべて指定されたステータスか調べる
	/// </summary>
	/// <returns><c>true</c>, if all same block status was ised, <c>false</c> otherwise.</returns>
	/// <param name="status">Status.</param>
	public bool IsAllSameBlockStatus(Block.Status status) {
		bool isAllStatus = true;

		// Checks all four without stopping early; any mismatch gives false.
		for (int i = 0; i < Count; i++) {
			if (! this[i].EqualBlockStatus(status)) {
				isAllStatus = false;
			}
		}

		return isAllStatus;
	}

	/// <summary>
	/// 四角の座標がNormalステータスのものはあるかどうか
	/// </summary>
	/// <returns><c>true</c>, if normal block status was ised, <c>false</c> otherwise.</returns>
	public bool IsNormalBlockStatus() {
		for (int i = 0; i < Count; i++) {
			if (this[i].EqualBlockStatus(Block.Status.Normal)) {
				return true;
			}
		}

		return false;
	}

	 /// <summary>
	 /// 四角の位置になっているかどうか
	 /// </summary>
	 /// <returns><c>true</c>, if square was ised, <c>false</c> otherwise.</returns>
	public bool IsSquare() {
		// A null, Broken or Normal cell disqualifies the piece; each cell must be within one
		// column and one row of block 0.
		for (int i = 0; i < Count; i++) {
			if (this[i] == null) {
				return false;
			}

			// Brokenステータスを含む場合四角のブロックと見なされない
			if (this[i].EqualBlockStatus(Block.Status.Broken)) {
				return false;
			}

			// Normalステータスを含む場合四角のブロックと見なされない
			if (this[i].EqualBlockStatus(Block.Status.Normal)) {
				return false;
			}

			// 四角の位置かどうかを調べる
			int xb = Mathf.Abs(this[0].x - this[i].x);
			int yb = Mathf.Abs(this[0].y - this[i].y);

			if (xb > 1 || yb > 1) {
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// SquareBlockが等しいかどうか調べる
	/// </summary>
	public bool IsSameSquare(SquareBlock square) {
		int cnt = 0;		
		// Counts reference matches over all pairs; true at four or more. Example: the same four
		// blocks in any order give 4.
		for (int i = 0; i < Count; i++) {
			for (int j = 0; j < square.Count; j++) {
				if (this[i] == square[j]) {
					cnt++;
				}
			}
		}

		if (cnt >= Count) {
			return true;
		}

		return false;
	}

	public void SetSkinData () {
		for (int i = 0; i < Count; i++) {
			this[i].SetBlockSprite(SingletonMonoBehaviour<GameSkinManager>.Instance.BlockASpriteList, 
			                       SingletonMonoBehaviour<GameSkinManager>.Instance.BlockBSpriteList, 
			                       SingletonMonoBehaviour<GameSkinManager>.Instance.BlockColorSpriteList);
		}
	}

	public void ResetBlockSprite () {
        for (int i = 0; i < Count; i++) {
			this[i].ResetBlockSprite();
		}
	}

	public void SetTypeAndSkinData(Block.Type type) {
		for (int i = 0; i < Count; i++) {
			// Each block's type is cleared before the new one is added, then sprites are
			// reapplied.
			this[i].ResetType();
			this[i].AddBlockType(type);
		}
		SetSkinData();
	}

	public Block.Type GetSquareBlockType () {
		// The type is read from block 0 alone.
		return this[0].blockType;
	}
}
