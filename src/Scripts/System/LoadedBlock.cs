/*
 * Holds the board as a width-by-height array of Block references indexed [x, y], with y − 1 as the
 * row below, and answers neighbour, square and colour queries on it. When four same-type blocks
 * form a 2×2, ChangeSquareBlock marks them Selected and records the square together with a conform
 * effect object. conformSquareList and conformBlockList are parallel lists that must change
 * together at the same index. ResetSquareBySquareList drops recorded squares that no longer hold
 * and frees their blocks, and BreakSquare removes those whose blocks are all Break. ConformChain
 * spreads ChainCombine through same-type neighbours with a recursive search that uses CheckStatus
 * marks, which are cleared afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class LoadedBlock {
    private Block[,] loadedBlock;
    private int width;
    private int height;
    public int Width{
        get{
            return width;
        }
        private set{
            this.width = value;
        }
    }

    public int Height{
        get{
            return height;
        }
        private set{
            this.height = value;
        }
    }

    /// <summary>
    /// The indexer is read-only; the grid is changed only through SetBlock and RemoveBlock.
    /// Coordinates outside the array throw.
    /// </summary>
    public Block this[int x, int y]{
        get{
            return loadedBlock[x, y];
        }
    }

    /// <summary>
    /// Entry i of each list belongs to the same square: the square's blocks and its on-screen
    /// conform effect.
    /// </summary>
    private List<SquareBlock> conformSquareList = new List<SquareBlock>();
    private List<GameObject> conformBlockList = new List<GameObject>();

    public LoadedBlock(int x, int y){
        loadedBlock = new Block[x, y];
        Width = x;
        Height = y;
    }

    /// <summary>
    /// The block also stores its own coordinates, so neighbour checks based on block.x and block.y
    /// match its array slot.
    /// </summary>
    public void SetBlock(Block block, int x, int y){
        this.loadedBlock[x,y] = block;
        block.SetPosition(x, y);
    }

    public void RemoveBlock(int x, int y){
        loadedBlock[x, y] = null;
    }

    /// <summary>
    /// This needs a block at x, y. It only sets the fall target; the array slot is not changed.
    /// </summary>
    public void DropBlock(int x, int y, float yPosiotn){
        loadedBlock[x, y].SetFallInfo(yPosiotn);
    }

    public bool IsBlock(int x, int y){
        if(loadedBlock[x, y] == null){
            return false;
        }
        return true;
    }

    //Blockの下が存在するか
    public bool IsUnderBlock(Block block){

        if(block == null){
            return true;
        }
        //マイナスなら
        if(block.y - 1 < 0){
            return true;
        }

        //ブロック存在するなら
        if(loadedBlock[block.x, block.y - 1] != null){
            return true;
        }
        return false;
    }

    //Blockの右が存在するか
    public bool IsRightBlock(Block block){

        if(block == null){
            return true;
        }

        //範囲外なら
        if(block.x + 1 >= Width){
            return true;
        }

        if(loadedBlock[block.x + 1, block.y] != null){
            return true;
        }
        return false;
    }

    //Blockの左が存在するか
    public bool IsLeftBlock(Block block){

        if(block == null){
            return true;
        }
        //ブロックの左
        //範囲外なら
        if(block.x - 1 < 0){
            return true;
        }

        if(loadedBlock[block.x - 1, block.y] != null){
            return true;
        }
        return false;
    }

    //落とせる位置
    public int EmptySpaceY(int x, int y = -1){
        if(y <= 0){
            return 0;
        }

        for(int i = 0; i <= y; i++){
            if(loadedBlock[x, i] == null){
                return i;
            }
        }
        return y;
    }
    
    //2x2の正方形になっているか
    public bool IsSquareBlock(int x, int y){
        if(!IsBlock(x, y)){
            return false;
        }
        if(x - 1 < 0 || y >= this.Height || y <= 0 ){
            return false;
        }
        if(!IsSameTypeBlock(x - 1, y, this[x, y].blockType)){
            return false;
        }
        if(!IsSameTypeBlock(x - 1, y - 1, this[x, y].blockType)){
            return false;
        }
        if(!IsSameTypeBlock(x, y - 1, this[x, y].blockType)){
            return false;
        }

        return true;
    }

    /// <summary>
    /// Runs backward so RemoveAt does not shift entries not yet visited. A square that broke up
    /// loses its effect object, and its remaining blocks go back to Normal and are redrawn.
    /// </summary>
    public void ResetSquareBySquareList(){
        for(int i = conformSquareList.Count - 1; i >= 0; i--){
            if(!conformSquareList[i].IsSquare()){
                UnityEngine.Object.Destroy(conformBlockList[i]);
                conformBlockList.RemoveAt(i);
                ResetSquare(conformSquareList[i]);
                conformSquareList.RemoveAt(i);
            }
        }
    }

    private void ResetSquare(SquareBlock square){
        for(int i = 0; i < square.Count; i++){
            if(square[i] != null){
                ResetBlockStatus(square[i].x, square[i].y);
                ChangeBlockImage(square[i].x, square[i].y);
            }
        }
    }

    private bool IsSameTypeBlock(int x, int y, Block.Type blockType){
        if(!IsBlock(x, y)){
            return false;
        }
        if(!this[x, y].HasBlockType(blockType)){
            return false;
        }
        if(this[x, y].EqualBlockStatus(Block.Status.Break) || this[x, y].EqualBlockStatus(Block.Status.Move)){
            return false;
        }
        return true;
    }

    public bool IsBlockByStatus(int x, int y, Block.Status status){
        if(!IsBlock(x, y)){
            return false;
        }
        return this[x, y].EqualBlockStatus(status);
    }

    /// <summary>
    /// This reads the three neighbours without checks, so callers confirm IsSquareBlock first. The
    /// blocks are Selected even when the square is already recorded.
    /// </summary>
    public void ChangeSquareBlock(int x, int y){
        ChangeSquareBlockStatus(x, y);
        SetSquareBlockList(x, y);
    }

    private void ChangeSquareBlockStatus(int x, int y){
        this[x, y].ChangeBlockStatus(Block.Status.Selected);
        this[x - 1, y].ChangeBlockStatus(Block.Status.Selected);
        this[x - 1, y - 1].ChangeBlockStatus(Block.Status.Selected);
        this[x, y - 1].ChangeBlockStatus(Block.Status.Selected);
    }

    /// <summary>
    /// Slots are filled lower-right, lower-left, upper-right, upper-left. A square already in the
    /// list is not added again, so its effect and sound play only once.
    /// </summary>
    private void SetSquareBlockList(int x, int y){
        var squareBlock = new SquareBlock();
        squareBlock[0] = this[x, y - 1];
        squareBlock[1] = this[x - 1, y - 1];
        squareBlock[2] = this[x, y];
        squareBlock[3] = this[x - 1, y];
        
        if(!IsSameSquare(squareBlock))
        {
            conformSquareList.Add(squareBlock);
            conformBlockList.Add(EffectManager.PlayConformEffect(squareBlock.GetLoadedCenterPosition(), this[x, y].BlockColorSprite));
            EffectManager.PlayBlockConnectEffect(squareBlock.GetLoadedCenterPosition());
            PlaySoundManager.PlayInGameSe(SeType.eInGameId.dec, Beat.Type.Beat8);
        }
    }

    private bool IsSameSquare(SquareBlock square){

        for(int i = 0; i < conformSquareList.Count; i++){
            if(conformSquareList[i].IsSameSquare(square)){
                return true;
            }
        }

        return false;
    }

    public void ChangeBreakStatus(int x, int y){
        this[x, y].ChangeBlockStatus(Block.Status.Break);
    }

    public void ResetBlockStatus(int x, int y){
        if(!IsBlock(x, y)){
            return;
        }
        this[x, y].ChangeBlockStatus(Block.Status.Normal);
    }

    public void ChangeBlockImage(int x, int y){
        if(!IsBlock(x, y)){
            return;
        }
        this[x, y].ChangeBlockSprite();
    }

    public void DestroyBlock(int x, int y){
        this[x, y].DestroyBlock();
        RemoveBlock(x, y);
    }

    /// <summary>
    /// Runs backward and removes the square and its effect at the same index so the two lists stay
    /// aligned.
    /// </summary>
    public void BreakSquare(){
        for(int i = conformSquareList.Count - 1; i >= 0; i--){
            if(conformSquareList[i].IsSquare() && conformSquareList[i].IsAllSameBlockStatus(Block.Status.Break)){
                EffectManager.PlayBreakEffect(conformSquareList[i].GetLoadedCenterPosition());
                conformSquareList.RemoveAt(i);
                UnityEngine.Object.Destroy(conformBlockList[i]);
                conformBlockList.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// This counts squares whose blocks are all Break, without checking whether they still form a
    /// square.
    /// </summary>
    public int GetBreakSquareNum(){
        int count = 0;
        for(int i = conformSquareList.Count - 1; i >= 0; i--){
            if(conformSquareList[i].IsAllSameBlockStatus(Block.Status.Break)){
                count++;
            }
        }
        return count;
    }

    public bool IsMoveBlock(int x, int y){
        if(this[x, y] == null){
            return false;
        }
        if(this[x, y].EqualBlockStatus(Block.Status.Move)){
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns true as soon as any block that is not falling is found; an empty or all-falling grid
    /// gives false.
    /// </summary>
    public bool IsBlockInGrid(){
        for(int x = 0; x < width; x++){
            for(int y = 0; y < height; y++){
                //落下じゃない状態なら消せる
                if(this.IsBlock(x, y) && !this[x, y].EqualBlockStatus(Block.Status.Move)){
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns true when every block that is not falling has the NormalA bit, or every one has
    /// NormalB. An empty grid also gives true.
    /// </summary>
    public bool IsSingleBlockInGrid(){
        bool flag = false;
        if(IsOnlyBlockType(Block.Type.NormalA)){
            flag =  true;
        }else if(IsOnlyBlockType(Block.Type.NormalB)){
            flag = true;
        }
        return flag;
    }

    private bool IsOnlyBlockType(Block.Type type){
        bool flag = true;
        for(int x = 0; x < width; x++){
            for(int y = 0; y < height; y++){
                //落下じゃない状態なら消せる
                if(this.IsBlock(x, y) && !this[x, y].EqualBlockStatus(Block.Status.Move) && !this[x, y].HasBlockType(type)){
                    flag = false;
                }
            }
        }
        return flag;
    }

    public void PlayAnimation(int x, int y, bool isEven){
        this[x, y].StartAnimation(isEven);
    }

    public void SetSkinData(){
        for(int x = 0; x < Width;x++){
            for(int y = 0; y < Height; y++){
                if(IsBlock(x, y)){
                    this[x,y].SetBlockSprite(GameSkinManager.Instance.BlockASpriteList, GameSkinManager.Instance.BlockBSpriteList, GameSkinManager.Instance.BlockColorSpriteList);
                }
            }
        }

        // Each effect sprite is reapplied from its square's type minus one, the same indexing
        // Block uses for colour sprites.
        for(int i = 0; i < conformBlockList.Count; i++){
            if(conformBlockList[i] != null){
                var type = conformSquareList[i].GetSquareBlockType();
                conformBlockList[i].GetComponent<Image>().sprite = GameSkinManager.Instance.BlockColorSpriteList[(int)type - 1];
            }

        }
    }

    //チェインが関わる接続方式
    public void ConformChain(int x, int y){
        if(this[x, y].IsChain){
            ConnectChain(x, y);
            this[x, y].ChangeSpecialBlockType(Block.SpecialType.ChainCombine);
        }else if(IsChainCombine(x, y)){
            ConnectChain(x, y);
        }
        UnCheckConnect();
    }

    /// <summary>
    /// Only the cells below and to the sides are tested here, not the one above.
    /// </summary>
    private bool IsChainCombine(int x, int y){
        if(y - 1 >= 0 && IsConnectChain(x, y - 1, this[x, y].blockType, false)){
            return true;
        }
        //右
        if(x + 1 < Width && IsConnectChain(x + 1, y, this[x, y].blockType, false)){
            return true;
        }
        //左
        if(x - 1 >= 0 && IsConnectChain(x - 1, y, this[x, y].blockType, false)){
            return true;
        }
        return false;
    }

    /// <summary>
    /// This is a depth-first flood. The cell is marked ConnectChecked before its neighbours, so
    /// loops of same-type blocks do not recurse forever. Each joining neighbour becomes Selected
    /// and ChainCombine. The starting cell changes only if at least one neighbour joined, and
    /// recursion depth grows with the size of the connected region.
    /// </summary>
    private void ConnectChain(int x, int y){
        if(this[x, y].EqualBlockStatus(Block.Status.Break)){
            return;
        }
        Block.Type type = this[x, y].blockType;
        this[x, y].ChangeCheckStatus(Block.CheckStatus.ConnectChecked);
        bool isChainFlag = false;
        //上
        if(y + 1 < Height && IsConnectChain(x, y + 1, type)){
            this[x, y + 1].ChangeBlockStatus(Block.Status.Selected);
            this[x, y + 1].ChangeSpecialBlockType(Block.SpecialType.ChainCombine);
            isChainFlag = true;
            ConnectChain(x, y + 1);
        }
        //下
        if(y - 1 >= 0 && IsConnectChain(x, y - 1, type)){
            this[x, y - 1].ChangeBlockStatus(Block.Status.Selected);
            this[x, y - 1].ChangeSpecialBlockType(Block.SpecialType.ChainCombine);
            isChainFlag = true;
            ConnectChain(x, y - 1);
        }
        //左
        if(x - 1 >= 0 && IsConnectChain(x - 1, y, type)){
            this[x - 1, y].ChangeBlockStatus(Block.Status.Selected);
            this[x - 1, y].ChangeSpecialBlockType(Block.SpecialType.ChainCombine);
            isChainFlag = true;
            ConnectChain(x - 1, y);
        }
        //右
        if(x + 1 < Width && IsConnectChain(x + 1, y, type)){
            this[x + 1, y].ChangeBlockStatus(Block.Status.Selected);
            this[x + 1, y].ChangeSpecialBlockType(Block.SpecialType.ChainCombine);
            isChainFlag = true;
            ConnectChain(x + 1, y);
        }
        if(isChainFlag){
            this[x, y].ChangeBlockStatus(Block.Status.Selected);
            this[x, y].ChangeSpecialBlockType(Block.SpecialType.ChainCombine);
        }

    }

    /// <summary>
    /// A cell counts when it holds the given type, has not been visited, and is not Break or Move.
    /// When isChain is false, it must also carry Chain or ChainCombine.
    /// </summary>
    private bool IsConnectChain(int x, int y, Block.Type type, bool isChain = true){
        if(!IsBlock(x, y)){
            return false;
        }
        if(this[x, y].EqualCheckStatus(Block.CheckStatus.ConnectChecked) || this[x, y].EqualBlockStatus(Block.Status.Break) || this[x, y].EqualBlockStatus(Block.Status.Move) || !this[x, y].HasBlockType(type)){
            return false;
        }
        if(!isChain && !this[x, y].HasBlockSpecialType(Block.SpecialType.Chain) && !this[x, y].HasBlockSpecialType(Block.SpecialType.ChainCombine)){
            return false;
        }
        return true;
    }

    private void UnCheckConnect(){
        for(int x = 0; x < Width; x++){
            for(int y = 0; y < Height; y++){
                if(IsBlock(x, y)){
                    this[x, y].ChangeCheckStatus(Block.CheckStatus.None);
                }
            }
        }
    }

    /// <summary>
    /// The first pass removes chain flags and starts the shuffle visuals on every block that is not
    /// breaking. The second pass rerolls the colours of those blocks.
    /// </summary>
    public void Shuffle(Block.Type type){
        for(int x = 0; x < Width;x++){
            for(int y = 0; y < Height; y++){
                if(IsBlock(x, y) && !this[x, y].EqualBlockStatus(Block.Status.Break)){
                    this[x,y].RemoveSpecialBlockType(Block.SpecialType.Chain);
                    this[x,y].RemoveSpecialBlockType(Block.SpecialType.ChainCombine);
                    this[x,y].SetShuffleSprite();
                }
            }
        }

        for(int x = 0; x < Width;x++){
            for(int y = 0; y < Height; y++){
                if(IsBlock(x, y) && !this[x, y].EqualBlockStatus(Block.Status.Break)){
                    ShuffleSelect(x, y, type);
                }
            }
        }
    }

    /// <summary>
    /// randNum 0–69 (70 %) gives the requested type, and 70–99 gives the other colour. Any
    /// requested type other than NormalA gets NormalA in that case. The block is also reset to
    /// Normal.
    /// </summary>
    private void ShuffleSelect(int x, int y, Block.Type type){
        this[x,y].ResetType();
        int randNum = Random.Range(0, 100);
        if(randNum < 70){
            this[x, y].AddBlockType(type);
        }else if(type == Block.Type.NormalA){
            this[x, y].AddBlockType(Block.Type.NormalB);
        }else{
            this[x, y].AddBlockType(Block.Type.NormalA);
        }
        this[x, y].ChangeBlockStatus(Block.Status.Normal);
        this[x, y].ResetBlockSprite();
    }

    /// <summary>
    /// Moves each effect object to the current centre of its square, but only for squares that
    /// still hold.
    /// </summary>
    public void AdjustSquareEffect(){
        for(int i = 0; i < conformSquareList.Count; i++){
            var rec = conformBlockList[i].GetComponent<RectTransform>();
            if(conformSquareList[i].IsSquare()){
                rec.anchoredPosition3D = conformSquareList[i].GetLoadedCenterPosition();
            }
        }
    }

    public void RemoveSquareEffect(){
        for(int i = 0; i < conformBlockList.Count; i++){
            if(conformSquareList[i] == null){
                UnityEngine.Object.Destroy(conformBlockList[i]);
                conformBlockList.RemoveAt(i);
            }
        }
    }
    
    /// <summary>
    /// Sets every block to the given type and redraws both its base sprite and its status sprite.
    /// </summary>
    public void TestSingleColor(Block.Type type){
        for(int x = 0; x < width; x++){
            for(int y = 0; y < height; y++){
                if(IsBlock(x, y)){
                    this[x, y].ResetType();
                    this[x, y].AddBlockType(type);
                    this[x, y].ResetBlockSprite();
                    this[x, y].ChangeBlockSprite();
                }
            }
        }
    }
}
