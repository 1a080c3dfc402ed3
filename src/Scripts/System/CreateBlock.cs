/*
 * Builds blocks and groups them into four-block SquareBlock pieces that feed the WaitBlock queue.
 * Create reuses a pooled object or instantiates the prefab, sizes it to the grid unit and applies
 * the skin's sprites. Initialize must run first, because it loads the skin detail data that
 * CreateSquareBlock reads. StartCreateBlock then queues one fixed two-colour opening piece and
 * three random ones. Special blocks come from a timer based on the number of pieces fallen, and
 * from one-shot flags that SkillCreateSpecial sets and the next random piece consumes.
 */
using UnityEngine;
using System.Collections.Generic;

public class CreateBlock : MonoBehaviour {
    
    [SerializeField]
    private GameObject blockPrefab;

    [SerializeField]
    private SquareBlock squareBlock;

    [SerializeField]
    private SkinMaster.Skin skinData;

    [SerializeField]
    private SkinDetailMaster.SkinDetail skinDetailData;

    [SerializeField]
    private Transform blockParent;

    [SerializeField]
    private WaitBlock waitBlock;

    [SerializeField]
    private Grid grid;

    [SerializeField]
    private int normalBlockTypeNum = 3;

    /// <summary>
    /// Each row lists four type values (1 = NormalA, 2 = NormalB) for the opening piece, and every
    /// row mixes both colours.
    /// </summary>
    private List<int[]> firstBlockType = new List<int[]>(){
        new int[]{2, 1, 1, 2},
        new int[]{1, 2, 2, 1},
        new int[]{1, 2, 2, 2},
        new int[]{1, 1, 2, 1},
    };

    private bool isFirst = true;
    private bool isChainFlag = false;
    private bool isShuffleFlag = false;

    public void Initialize(int skinId){
        this.isFirst = true;
        SetSkin(skinId);
        StartCreateBlock();
        waitBlock.OnMoveFlag();
    }

    public Block Create(Block.Type blockType){

        //ObjectPoolからの取得を試みる
        GameObject block = BlockPool.GetBlockObject();
        //nullだったらInstantiate
        if(block == null){
            // A new instance is made only when the pool is empty.
            block = Instantiate(blockPrefab);
        }
        block.transform.SetParent(blockParent);

        var recTran = block.GetComponent<RectTransform>() ?? block.AddComponent<RectTransform>();
        recTran.localScale = new Vector3(1, 1, 1);
        recTran.localPosition = Vector3.zero;
        // The block is sized to one grid unit so pooled and new blocks match the board.
        recTran.sizeDelta = new Vector2(grid.unitSize, grid.unitSize);

        var component = block.GetComponent<Block>();
        // This ORs onto the block's current type. A pooled block arrives with None because
        // DestroyBlock reset it.
        component.AddBlockType(blockType);
        component.ChangeBlockStatus(Block.Status.Normal);
        component.SetBlockSprite(GameSkinManager.Instance.BlockASpriteList, GameSkinManager.Instance.BlockBSpriteList, GameSkinManager.Instance.BlockColorSpriteList);

        component.StartAnimation();
		
        return component;
    }

    public void CreateSpecial(Block block, Block.SpecialType special){
        block.ChangeSpecialBlockType(special);
    }

    public void CreateWaitBlock(bool isStart = false){
        if(isStart){
            this.squareBlock =  CreateFirstSquareBlock();
        }else{
            this.squareBlock = CreateSquareBlock();
        }
        this.isFirst = false;
        waitBlock.SetWaitBlock(this.squareBlock);
        // The opening piece does not set the move flag here; Initialize calls OnMoveFlag once
        // after all four pieces are queued.
        if(!isStart){
            waitBlock.OnMoveFlag();
        }
    }

    private SquareBlock CreateFirstSquareBlock(){
        this.squareBlock = new SquareBlock();
        int random = Random.Range(0, firstBlockType.Count);
        // The integer Random.Range excludes its maximum, so the piece is rotated 0, 1 or 2 times.
        int[] v = RotateArray(firstBlockType[random], Random.Range(0, 3));
        for(int i = 0; i < 4; i++){
            var blockType = (Block.Type)(v[i]);
            this.squareBlock[i] = Create(blockType);
        }
        return squareBlock;
        
    }

    private int[] RotateArray(int[] arry, int count){
        int[] v = arry;
        for(int i = 0; i < count; i++){
            v = RotateArray(v);
        }
        return v;
    }

    /// <summary>
    /// Entries move 1→0, 3→1, 0→2 and 2→3. For example, {2,1,1,2} becomes {1,2,2,1}; four
    /// applications return the input.
    /// </summary>
    private int[] RotateArray(int[] arry){
        int[] v = new int[4];

        v[0] = arry[1];
        v[1] = arry[3];
        v[2] = arry[0];
        v[3] = arry[2];

        return v;
    }

    private SquareBlock CreateSquareBlock(){
        this.squareBlock = new SquareBlock();
        for(int i = 0; i < 4; i++){
            // With normalBlockTypeNum at 3, the range gives 1 or 2, which is NormalA or NormalB.
            var blockType = (Block.Type)Random.Range(1, normalBlockTypeNum);
            this.squareBlock[i] = Create(blockType);
        }
        //規定回数落としたなら
        if(skinDetailData.SpecialTiming <= OneGameInfo.Instance.FallSquareNum){
            int iRand = Random.Range(0, 100);
            var randNum = Random.Range(0, squareBlock.Count);

            //チェインが提供された場合基本的にチェインで
            if(skinDetailData.ChainRate > iRand){
                CreateSpecial(this.squareBlock[randNum], Block.SpecialType.Chain);
            }else{
                CreateSpecial(this.squareBlock[randNum], Block.SpecialType.Shuffle);
            }
            // The block is redrawn right away so the queued piece shows its special overlay.
            this.squareBlock[randNum].ChangeBlockSprite();
            OneGameInfo.Instance.ResetFallSquareNum();
        }

        // These skill flags apply after the timer and replace any special already on the chosen
        // block. Only one flag is used per piece, Chain before Shuffle, so a pending Shuffle waits
        // for a later piece.
        if(this.isChainFlag){
            var randNum = Random.Range(0, squareBlock.Count);
            CreateSpecial(this.squareBlock[randNum], Block.SpecialType.Chain);
            this.squareBlock[randNum].ChangeBlockSprite();
            this.isChainFlag = false;
        }else if(this.isShuffleFlag){
            var randNum = Random.Range(0, squareBlock.Count);
            CreateSpecial(this.squareBlock[randNum], Block.SpecialType.Shuffle);
            this.squareBlock[randNum].ChangeBlockSprite();
            this.isShuffleFlag = false;
        }
        return squareBlock;
    }

    public void SkillCreateSpecial(Block.SpecialType sType){
        switch(sType){
            case Block.SpecialType.Chain:
                isChainFlag = true;
                break;
            case Block.SpecialType.Shuffle:
                isShuffleFlag = true;
                break;
        }
    }

    /// <summary>
    /// One random normal colour is chosen and passed to the wait queue.
    /// </summary>
    public void SkillSingleColor(){
        var blockType = (Block.Type)Random.Range(1, normalBlockTypeNum);
        waitBlock.SingleColor(blockType);
    }

    public void StartCreateBlock(){
        CreateWaitBlock(true);
        CreateWaitBlock();
        CreateWaitBlock();
        CreateWaitBlock();
    }

    public void SetSkin(int id){
        skinData = SkinManager.GetSkin(id);
        skinDetailData = SkinManager.GetSkinDetailBySkinId(id);
        waitBlock.SetSkinData();
    }
}
