/*
 * Controls the falling four-cell piece and the landed blocks on the playing grid. Initialize
 * builds the LoadedBlock model, hooks input handlers (tap rotates, downward flick drops,
 * horizontal swipe moves) and hooks timeline and beat handlers. While in game, each Update counts
 * frames. A new piece from SetFallBlock first hovers for waitFrame frames, then steps down one row
 * every fallFrame frames until a cell is supported. On landing it turns Normal, DropBlock settles
 * every column and resolves chains, shuffles and squares, and createBlock is asked for the next
 * piece. Timeline column numbers mark selected cells for breaking, and breakSquareNum collects
 * broken-square counts for scoring and the gauge.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerBlock : MonoBehaviour {

	/// <summary>
	/// Model of every grid cell, sized from the grid in Initialize; every other method needs
	/// Initialize to have run first.
	/// </summary>
	private LoadedBlock loadedBlock;

	/// <summary>
	/// Piece under control; it stays referenced after landing until SetFallBlock replaces it.
	/// </summary>
	private SquareBlock fallBlock;

    [SerializeField]
    private InputEvent inputEvent = null;

    [SerializeField]
    private GameScore gameScore = null;

    [SerializeField]
	private Grid grid = null;

	[SerializeField]
	private Guide guide = null;

	[SerializeField]
	private CreateBlock createBlock = null;

	[SerializeField]
	private SquareGauge squareGauge = null;

	/// <summary>
	/// Update calls between one-row steps, so fall speed is counted in frames and follows the frame
	/// rate, not seconds.
	/// </summary>
	[SerializeField]
	private float fallFrame = 32.0f;
	
	/// <summary>
	/// Update calls a new piece hovers before its first step.
	/// </summary>
	[SerializeField]
	private float waitFrame = 90.0f;

	/// <summary>
	/// Update calls since the last reset; the wait phase and the fall phase share this one counter.
	/// </summary>
	[SerializeField]
	private float frameTime = 0.0f;

	/// <summary>
	/// True during the hover phase of a newly set piece.
	/// </summary>
	[SerializeField]
	private bool isWait = true;

	/// <summary>
	/// Gates Update; false from landing until the next SetFallBlock.
	/// </summary>
	[SerializeField]
	private bool isFallBlock = false;

	/// <summary>
	/// 消えた四角の数
	/// </summary>
	[SerializeField]
	private int breakSquareNum = 0;

	/// <summary>
	/// 消えた四角数テキスト
	/// </summary>
	[SerializeField]
	private Text breakSquareText = null;

    /// <summary>
    /// Speed saved by ChangeFallFrame for ResetFallFrame; every ChangeFallFrame call overwrites it,
    /// including the one made inside ResetFallFrame.
    /// </summary>
    private float prevFallFrame = 0.0f;

    /// <summary>
    /// Trail effect that follows the piece; on landing it is reparented to a block, and the next
    /// SetFallBlock destroys it.
    /// </summary>
    private GameObject fallEffect  = null;

    /// <summary>
    /// Slow-fall effect shown while isParachute is set; it follows the same reparent-then-destroy
    /// cycle as fallEffect.
    /// </summary>
    private GameObject parachuteEffect  = null;

    private bool isParachute = false;

    /// <summary>
    /// Lets UpperLoaded request the End state only once.
    /// </summary>
    private bool isOneEnd    = false;

    public void Initialize(int skinId) {
        // Must come first: the guide setup, the skin call and every registered handler read
        // loadedBlock.
        loadedBlock  = new LoadedBlock(grid.Width, grid.Height);
		guide.SetGuideSize(grid.unitSize, grid.Height);

		guide.SetDefaultPosition();
		SetLoadedBlockSkin();
		breakSquareText.text = "0";

		//インプットイベントのイベントに登録
        InputEvent.AddTouchEvent(RotationBlock);
		InputEvent.AddUnderFlick(ForceFallBlock);
		InputEvent.AddHorizontalSwipe(MoveHorizontalDirection);

        TimeLine.AddEvGetDridNum(ReceiveCurrentGridNum);
        TimeLine.AddEvEndOneWave(RecieveTimeLineEnd);
		PlaySoundManager.AddQuantizeBar(PlayBlockAnimation);
		PlaySoundManager.AddQuantize2Bar(ResetBreakSquareNum);
	}

	public void SetLoadedBlockSkin() {
		loadedBlock.SetSkinData();
	}

    /// <summary>
    /// Applies the skin's wait and fall frames and clears the break counter; ChangeFallFrame also
    /// stores the old speed in prevFallFrame.
    /// </summary>
    public void SetSkinParamBySkinId(int skinId) {
        SkinDetailMaster.SkinDetail skinDetail = SkinManager.GetSkinDetailBySkinId(skinId);

        waitFrame = skinDetail.WaitFrame;
        ChangeFallFrame(skinDetail.FallFrame);

        ResetBreakSquareNum();
    }

    public void SetSkinParamByDetailId(int skinDetailId) {
        SkinDetailMaster.SkinDetail skinDetail = SkinManager.GetSkinDetail(skinDetailId);
        
        waitFrame = skinDetail.WaitFrame;
        ChangeFallFrame(skinDetail.FallFrame);
        
        ResetBreakSquareNum();
    }
    
    /// <summary>
    /// isSkill turns on slow-fall state; if no piece exists yet, the effect is skipped here and
    /// SetFallBlock shows it later because isParachute stays true.
    /// </summary>
    public void ChangeFallFrame(float frame, bool isSkill = false) {
        prevFallFrame = fallFrame; // 元のフレームを記憶
        fallFrame = frame;

        if( isSkill ) {
            isParachute   = true;

            if( fallBlock != null ) {
                parachuteEffect = EffectManager.PlaySlowEffect(fallBlock.GetLoadedCenterPosition());
            }
        }
    }

    /// <summary>
    /// Restores the speed from before the last change. Example: fallFrame 32, skill sets 64 (prev
    /// 32); reset gives fallFrame 32 and prev 64.
    /// </summary>
    public void ResetFallFrame() {
        ChangeFallFrame(prevFallFrame);
        isParachute = false;
        if( parachuteEffect != null ) {
            Destroy(parachuteEffect);
            parachuteEffect = null;
        }
    }

    private void Update() {
		// Nothing advances outside the in-game state or between landing and the next piece.
		if (GameStateManager.IsInGame() && isFallBlock) {
			WaitFallFrame();
		}
	}

	/// <summary>
	/// The counter is incremented before the check. Example: waitFrame 90, fallFrame 32: the hover
	/// ends on the 90th call, then each 32nd call moves the piece one row.
	/// </summary>
	private void WaitFallFrame() {
		frameTime++;
		if (isWait) {
			if (frameTime >= waitFrame) {
				ResetTime();
				isWait = false;
			}
		} else {
			if (frameTime >= fallFrame) {
				ResetTime();
				FreeFallBlock();
			}
		}
	}

	private void ResetTime() {
		frameTime = 0.0f;
	}

	/// <summary>
	/// フォールを解除する
	/// </summary>
	private void ResetIsFallBlock() {
		isFallBlock = false;
		ResetTime();
	}

	/// <summary>
	/// フォールする四角をセットする
	/// </summary>
	/// <param name="squareBlock">Square block.</param>
	public void SetFallBlock(SquareBlock squareBlock) {
        // Clears the previous piece's effects, including ones already reparented to its landed
        // blocks.
        if( parachuteEffect != null ) {
            Destroy(parachuteEffect);
            parachuteEffect = null;
        }
        if( fallEffect != null ) {
            Destroy(fallEffect);
            fallEffect = null;
        }

		fallBlock = null;
		fallBlock = squareBlock;
		// Cells are placed before the effect is created because the effect position is read from
		// block 0's cell.
		SetDefaultBlock();
        SetFallBlockEffect();

		ResetTime();
		// Restarts the hover phase and reopens the Update gate.
		isWait       = true;
		isFallBlock  = true;
		guide.OnGuideImage();
        
        // Slow fall carries over to each new piece until ResetFallFrame clears isParachute.
        if( isParachute ) {
            parachuteEffect = EffectManager.PlaySlowEffect(fallBlock.GetLoadedCenterPosition());
        }
    }

	/// <summary>
	/// 初期のブロック配置をセット
	/// </summary>
	private void SetDefaultBlock() {
		// Spawn layout with Width 6: column 3 holds blocks 0 and 2, column 2 holds 1 and 3; blocks
		// 0 and 1 sit on row Height-2, blocks 2 and 3 on the top row.
		int defaltPointX = (int)Mathf.Floor(grid.Width / 2);

        for (int i = 0; i < fallBlock.Count; i++) {
			switch (i) {
				case 0:
					SetDefaultStatus(fallBlock[i], defaltPointX, loadedBlock.Height - 2);
					break;
				case 1:
					SetDefaultStatus(fallBlock[i], defaltPointX - 1, loadedBlock.Height - 2);
					break;
				case 2:
					SetDefaultStatus(fallBlock[i], defaltPointX, loadedBlock.Height - 1);
					break;
				case 3:
					SetDefaultStatus(fallBlock[i], defaltPointX - 1, loadedBlock.Height - 1);
					break;
				default:
					break;
			}
		}
	}

	/// <summary>
	/// 初期のブロックを配置させる
	/// </summary>
	/// <param name="block">Block.</param>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	private void SetDefaultStatus(Block block, int x, int y) {
        // Snaps the UI position to the grid cell, records the block in the model and marks it Move
        // so settling passes skip it.
        RectTransform rTrans = block.GetComponent<RectTransform>();
		rTrans.anchoredPosition3D = grid.GetGrid(x, y).anchoredPosition3D;

		loadedBlock.SetBlock(block, x, y);
		block.ChangeBlockStatus(Block.Status.Move);
	}

	/// <summary>
	/// フォールブロックのエフェクトをセットーする
	/// </summary>
	private void SetFallBlockEffect() {

		// At Sd quality no trail is made; fallEffect stays null, and later null checks skip it.
		if (UserSettings.data.quality == UserSettings.eQuality.Sd) {
			return;
		}

		fallEffect = EffectManager.PlayFallBlockEffect(fallBlock.GetLoadedCenterPosition());
	}

	/// <summary>
	/// 自由に落とす
	/// </summary>
	private void FreeFallBlock() {
		// Each cell is tested on its own; lower cells 0 and 1 come before upper cells 2 and 3, so
		// an upper cell's test sees the cell below after it has moved.
		bool isDown = false;
		for (int i = 0; i < fallBlock.Count; i++) {
			if (loadedBlock.IsUnderBlock(fallBlock[i])) {
				isDown = true;
			} else {
				fallBlock[i].y--;
				// The new cell is written before the old cell (y + 1) is cleared.
				loadedBlock.SetBlock(fallBlock[i], fallBlock[i].x, fallBlock[i].y);
				loadedBlock.RemoveBlock(fallBlock[i].x, fallBlock[i].y + 1);
				MoveBlock(fallBlock[i]);
			}
		}

		// エフェクトの座標をセット
		if (fallEffect != null) {
			fallEffect.GetComponent<RectTransform>().anchoredPosition3D = fallBlock.GetLoadedCenterPosition();
		}
        if( parachuteEffect != null ) {
            parachuteEffect.GetComponent<RectTransform>().anchoredPosition3D = fallBlock.GetLoadedCenterPosition();
        }

		// ブロックが着地した場合
		if (isDown) {
			if (fallEffect != null) {
				fallEffect.transform.SetParent(fallBlock[0].transform);
			}
	        
            if( parachuteEffect != null ) {
                parachuteEffect.transform.SetParent(fallBlock[0].transform);
            }
            
            // Falling stops and the cells turn Normal before DropBlock, which skips Move cells;
            // this lets it drop any unsupported piece cells to rest.
            ResetIsFallBlock();
			ChangeStatusFallBlock(Block.Status.Normal);
	        PlaySoundManager.PlayInGameSe(SeType.eInGameId.on, Beat.Type.Beat8);
            DropBlock();
			SingletonMonoBehaviour<OneGameInfo>.Instance.IncrementFallSquareNum();
			createBlock.CreateWaitBlock(false);
			guide.ReSetPosition();
		}
	}

	/// <summary>
	/// すぐに下まで落とす
	/// </summary>
	public void ForceFallBlock() {
		if (fallEffect != null) {
			fallEffect.transform.SetParent(fallBlock[0].transform);
		}

		if( parachuteEffect != null ) {
            parachuteEffect.transform.SetParent(fallBlock[0].transform);
        }

		ResetIsFallBlock();
		ChangeStatusFallBlock(Block.Status.Normal);
		DropBlock(true);
		SingletonMonoBehaviour<OneGameInfo>.Instance.IncrementFallSquareNum();
		createBlock.CreateWaitBlock(false);
		guide.ReSetPosition();
	}

	/// <summary>
	/// Only the 2D anchored position is changed, taken from the block's model coordinates.
	/// </summary>
	private void MoveBlock(Block block) {
		RectTransform beforeRTrans = block.GetComponent<RectTransform>();
		beforeRTrans.anchoredPosition = grid.GetGrid(block.x, block.y).anchoredPosition;
	}

	/// <summary>
	/// フォールブロックのパラメータを変更する
	/// </summary>
	/// <param name="status">Status.</param>
	private void ChangeStatusFallBlock(Block.Status status) {
		if (fallBlock == null) {
			return;
		}

        for (int i = 0; i < fallBlock.Count; i++) {
			if (fallBlock[i] != null) {
	            fallBlock[i].ChangeBlockStatus(status);
			}
        }
	}

	/// <summary>
	/// 下まで落とす
	/// </summary>
	private void DropBlock( bool  isForceFall = false) {
		bool isDropped        = false;
		bool isShuffleFlag    = false;
		Block.Type blockType  = Block.Type.NormalA;

        for (int x = 0; x < loadedBlock.Width; x++) {
            for (int y = 0; y < loadedBlock.Height; y++) {
				// Cells still in Move status (the falling piece) are left alone.
				if (loadedBlock.IsBlock(x, y) && ! loadedBlock[x, y].EqualBlockStatus(Block.Status.Move)) {
					int emptyY = loadedBlock.EmptySpaceY(x, y);
					if (emptyY != y) {
						isDropped = true;
						// The model is updated (new cell written, old cleared) before DropMove
						// animates the block.
						loadedBlock.SetBlock(loadedBlock[x, y], x, emptyY);
						loadedBlock.RemoveBlock(x, y);
						DropMove(x, emptyY);
					}

                    
                    // After the first shuffle block in a pass, isShuffleFlag stays set, so chain
                    // checks are skipped for every later block; blockType keeps the last shuffle
                    // block's type.
                    if( loadedBlock[x, emptyY].IsShuffle ) {
                        loadedBlock[x, emptyY].RemoveSpecialBlockType(Block.SpecialType.Shuffle);
                        loadedBlock[x, emptyY].ResetSpecialImg();
                        blockType = loadedBlock[x, emptyY].blockType;
                        isShuffleFlag = true;
                        EffectManager.PlayShuffleEffect(loadedBlock[x, emptyY].transform);
                    }
                    if(! isShuffleFlag) {
                        if (loadedBlock[x, emptyY].IsChain) {
                            PlaySoundManager.PlayInGameSe(SeType.eInGameId.sp1, Beat.Type.Beat8); //ONE Kick + Snare
                            EffectManager.PlayChainEffect(loadedBlock[x, emptyY].transform);
                        }
                        loadedBlock.ConformChain(x, emptyY);
                    }

				}
			}
		}

        // The shuffle runs once, after the scan, using that type; the square bookkeeping and
        // effects are then rebuilt.
        if( isShuffleFlag ) {
            loadedBlock.Shuffle(blockType);
            PlaySoundManager.PlayInGameSe(SeType.eInGameId.sp2, Beat.Type.Beat8);
            
            loadedBlock.ResetSquareBySquareList();
            loadedBlock.RemoveSquareEffect();
        }


        // 一番上のブロックを抜かしていたら・・・？
		UpperLoaded();
		
        // The drop sound plays only if a block actually moved.
        if (isDropped) {
	        PlaySoundManager.PlayInGameSe(SeType.eInGameId.on /*落下*/, Beat.Type.Beat8);
        }

		// Squares are found again on the settled grid, then the square effects are realigned.
		CombineSquareBlock();
		loadedBlock.AdjustSquareEffect();
	}

	private void DropMove(int x, int nextY) {
		// The caller has already moved the block in the model; this passes the target row's screen
		// Y for the drop movement.
		loadedBlock.DropBlock(x, nextY, grid.GetYPosition(x, nextY));
	}

	/// <summary>
	/// 上限までのブロックがあるか調べます
	/// </summary>
	private void UpperLoaded() {
		for (int x = 0; x < loadedBlock.Width; x++) {
			for (int y = loadedBlock.Height - 2; y < loadedBlock.Height; y++) {
				if (loadedBlock.IsBlock(x, y) && ! loadedBlock[x, y].EqualBlockStatus(Block.Status.Move)) {
                    if (y >= loadedBlock.Height - 1 && GameStateManager.IsInGame()) {
                        // After the first end request, the next top-row hit returns at once,
                        // leaving the remaining cells unchecked.
                        if( isOneEnd ) {
                            return;
                        }
                        isOneEnd = true;
                        GameStateManager.ChangeGameState(GameStateManager.eState.End);
					}
					if (y == loadedBlock.Height - 2) {
						loadedBlock.DestroyBlock(x, y);
					}
				}
			}
		}
    }
    
    public void MoveHorizontalDirection(InputEvent.Direction direction) {
        switch (direction) {
            case InputEvent.Direction.Right:
                MoveHorizontalRight();
                break;
            case InputEvent.Direction.Left:
                MoveHorizontalLeft();
                break;
        }

        // Effects are re-centred even when no move took place.
        if (fallEffect != null) {
            fallEffect.GetComponent<RectTransform>().anchoredPosition3D = fallBlock.GetLoadedCenterPosition();
        }
        if( parachuteEffect != null ) {
            parachuteEffect.GetComponent<RectTransform>().anchoredPosition3D = fallBlock.GetLoadedCenterPosition();
        }
    }

    /// <summary>
    /// 右に移動する
    /// </summary>
    private void MoveHorizontalRight() {
        // Block 0 (lower right) is the edge probe for a right move.
        if (fallBlock == null || fallBlock[0] == null) {
            return;
        }

        bool isMove = false;
        // 左下がブロックの塗りつぶしがあるか
        // もしくは右側に進めるブロックがある場合
        if (!loadedBlock.IsRightBlock(fallBlock[0])) {
            // Within each row the right cell (0, then 2) moves before the left cell (1, then 3),
            // so the left cell enters a freed cell. Its RemoveBlock call, one column left of its
            // x, clears the cell it came from, not a neighbour.
            for (int i = 0; i < fallBlock.Count; i++) {
                if (loadedBlock.IsMoveBlock(fallBlock[i].x, fallBlock[i].y)) {
                    loadedBlock.SetBlock(fallBlock[i], fallBlock[i].x + 1, fallBlock[i].y);
	                loadedBlock.RemoveBlock(fallBlock[i].x - 1, fallBlock[i].y);
                    MoveBlock(fallBlock[i]);
	                isMove = true;
                }
            }

            if (isMove) {
                guide.MovePosition(Guide.Direction.Right);
            }
        }
    }

    /// <summary>
    /// 左に移動する
    /// </summary>
    private void MoveHorizontalLeft() {
        // Block 1 (lower left) is the edge probe for a left move.
        if (fallBlock == null || fallBlock[1] == null) {
            return;
        }

        bool isMove = false;
        // 右下がブロックの塗りつぶしがあるか
        // もしくは左側に進めるブロックがある場合
        if (!loadedBlock.IsLeftBlock(fallBlock[1])) {
            // Reverse order moves left cells (3, then 1) before right cells, mirroring the right
            // move.
            for (int i = fallBlock.Count - 1; i >= 0; i--) {
                if (loadedBlock.IsMoveBlock(fallBlock[i].x, fallBlock[i].y)) {
                    loadedBlock.SetBlock(fallBlock[i], fallBlock[i].x - 1, fallBlock[i].y);
	                loadedBlock.RemoveBlock(fallBlock[i].x + 1, fallBlock[i].y);
                    MoveBlock(fallBlock[i]);
	                isMove = true;
                }
            }

            if (isMove) {
                guide.MovePosition(Guide.Direction.Left);
            }
        }
    }

	/// <summary>
	/// インプットイベントから回転命令を受けて、回転する
	/// </summary>
	public void RotationBlock() {
		if (fallBlock == null ) {
			return ;
		}

        // The piece coordinates change only while block 0 is in Move status; each cell is then
        // written back to the model and the UI.
        fallBlock.Rotation();
        for (int i = 0; i < fallBlock.Count; i++) {
            if (fallBlock[i] == null) {
                continue;
            }
	        loadedBlock.SetBlock(fallBlock[i], fallBlock[i].x, fallBlock[i].y);

            MoveBlock(fallBlock[i]);
        }
    }

    /// <summary>
    /// 四角いブロックを検知して、四角bぎろっくを結合する
    /// </summary>
    private void CombineSquareBlock() {
        // Merges every detected square, then refreshes the image of every block.
        for (int x = 0; x < loadedBlock.Width; x++) {
            for (int y = 0; y < loadedBlock.Height; y++) {
                if (loadedBlock.IsSquareBlock(x, y)) {
                    loadedBlock.ChangeSquareBlock(x, y);
                }
            }
        }

		ChangeSquareBlockImg();
	}

	/// <summary>
	/// スクエアブロック用に画像を変えます
	/// </summary>
	private void ChangeSquareBlockImg() {
		for (int x = 0; x < loadedBlock.Width; x++) {
			for (int y = 0; y < loadedBlock.Height; y++) {
				if (loadedBlock.IsBlock(x, y)) {
                    loadedBlock.ChangeBlockImage(x, y);
				}
			}
		}
	}

	/// <summary>
	/// ブレイクステータスのブロックを壊す
	/// </summary>
	public void BreakBlock() {
        bool isBreak = false;

        for (int x = 0; x < loadedBlock.Width; x++) {
            for (int y = 0; y < loadedBlock.Height; y++) {
                // Destroys every cell in Break status.
                if (loadedBlock.IsBlockByStatus(x, y, Block.Status.Break)) {
	                loadedBlock.DestroyBlock(x, y);
					isBreak = true;
				}
			}
		}

		if (isBreak) {
			PlaySoundManager.PlayInGameSe(SeType.eInGameId.fall, Beat.Type.Beat8);
			
            // A grid left empty earns the all-clear bonus; only if blocks remain is the
            // single-colour bonus checked.
            if (!loadedBlock.IsBlockInGrid()) {
                gameScore.AllClearBonus();
                EffectManager.PlayAllClearBonusEffect();
            }
			else if (loadedBlock.IsSingleBlockInGrid()) {
				gameScore.OnlyColorBonus();
                EffectManager.PlayOnlyColorBonusEffect();
            }
		}

		// Squares are rebuilt before DropBlock settles the gaps, and DropBlock combines squares
		// again.
		ResetSquareBlock();
		DropBlock();
	}

	/// <summary>
	/// 現在セレクトしているグリッドの番号を受け取る
	/// </summary>
	/// <param name="gridXNum">Grid x number.</param>
	public void ReceiveCurrentGridNum(int gridXNum) {
		// A column with a Selected cell has those cells marked Break. Any other number, including
		// one at or beyond Width, tallies and breaks squares instead. Example: Width 6, gridXNum 6
		// always takes the else branch.
		if (gridXNum < loadedBlock.Width && IsSelectedBlockByX(gridXNum)) {
			ChangeBreakStatusByX(gridXNum);
			PlaySoundManager.PlayInGameSe(SeType.eInGameId.scale, Beat.Type.Beat8);
			
        } else {
            // Squares are counted before BreakSquare and BreakBlock remove them.
            breakSquareNum += loadedBlock.GetBreakSquareNum();
			breakSquareText.text = breakSquareNum.ToString();
			squareGauge.SetSliderValue(breakSquareNum);
			loadedBlock.BreakSquare();
			BreakBlock();
		}
	}

	/// <summary>
	/// 指定した横軸があるかどうかチェックする
	/// </summary>
	/// <returns><c>true</c>, if selected block by x was ised, <c>false</c> otherwise.</returns>
	/// <param name="x">The x coordinate.</param>
	private bool IsSelectedBlockByX(int x) {
		for (int y = 0; y < loadedBlock.Height; y++) {
			if (loadedBlock.IsBlockByStatus(x, y, Block.Status.Selected)) {
				return true;
			}
		}
		return false;
	}

    /// <summary>
    /// 指定した縦軸のパラメタを壊せる状態にする
    /// </summary>
    /// <param name="x">The x coordinate.</param>
    private void ChangeBreakStatusByX(int x) {
		for (int y = 0; y < loadedBlock.Height; y++) {
            // Only Selected cells in the column change; their image is refreshed to match the new
            // status.
            if (loadedBlock.IsBlock(x, y) && loadedBlock.IsBlockByStatus(x, y, Block.Status.Selected)) {
                loadedBlock.ChangeBreakStatus(x, y);
		        loadedBlock.ChangeBlockImage(x, y);
            }
		}
	}

	/// <summary>
	/// 四角をリセットする
	/// </summary>
	private void ResetSquareBlock() {
		// Clears the recorded squares and detects them again from the current grid.
		loadedBlock.ResetSquareBySquareList();
		CombineSquareBlock();
	}

    /// <summary>
    /// タイムラインが１周した場合
    /// </summary>
	public void RecieveTimeLineEnd() {
		// Scores the current count but does not clear it; ResetBreakSquareNum does that.
		gameScore.CalcTiming(breakSquareNum);
		SingletonMonoBehaviour<OneGameInfo>.Instance.SetSquare(breakSquareNum);
		ResetSquareBlock();

		if( breakSquareNum > 0 ) {
	        PlaySoundManager.PlayInGameSe(SeType.eInGameId.avatar1, Beat.Type.Beat8);
	        GameAvatarManager.PlayPurifiedEffect();
		}
    }

	/// <summary>
	/// 消した四角の数とスライダーをリセットする
	/// </summary>
	public void ResetBreakSquareNum() {

        // The sound plays only when something had been counted.
        if( breakSquareNum > 0 ) {
            PlaySoundManager.PlayInGameSe(SeType.eInGameId.avatar2, Beat.Type.Beat8);
		}

		breakSquareNum       = 0;
		breakSquareText.text = breakSquareNum.ToString();
		squareGauge.SetSliderValue(breakSquareNum);

	}

	/// <summary>
	/// Blockのアニメーションを制御
	/// </summary>
	public void PlayBlockAnimation(bool isEven) {
		for (int x = 0; x < loadedBlock.Width; x++) {
			for (int y = 0; y < loadedBlock.Height; y++) {
				// Selected cells don't get the beat animation.
				if (loadedBlock.IsBlock(x, y) && ! loadedBlock[x, y].EqualBlockStatus(Block.Status.Selected)) {
					loadedBlock.PlayAnimation(x, y, isEven);
				}
			}
		}
	}

    /// <summary>
    /// テスト用関数
    /// </summary>
	public void TestSingleColor() {
    	loadedBlock.TestSingleColor(Block.Type.NormalA);
    }

   }
