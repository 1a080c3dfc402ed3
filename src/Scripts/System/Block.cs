/*
 * Represents one board block. It holds its colour type flags, special type flags, status, a search
 * mark, grid coordinates and the sprites it swaps between. SetBlockSprite must supply the frame
 * and colour lists before ResetBlockSprite or StartAnimation read them. ChangeBlockSprite picks
 * the image from the current status, so callers change the status first and redraw after.
 * SetFallInfo gives a target y that Update approaches each frame, and DestroyBlock hands the
 * object to BlockPool, clears its types and parks it out of view.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class Block : MonoBehaviour {

    /// <summary>
    /// These are bit flags, so HasBlockType and the Is properties test single bits rather than
    /// compare whole values.
    /// </summary>
    [Flags]
    public enum Type{
        None = 0,
        NormalA = 1 << 0,
        NormalB = 1 << 1,
    };

    [Flags]
    public enum SpecialType{
        None = 0,
        Chain = 1 << 0,
        ChainCombine = 1 << 1,
        Hiderance = 1 << 2,
        Shuffle = 1 << 3,
    };

    public enum Status{
        Normal,
        Move,
        Selected,
        Break,
        Broken
    };

    /// <summary>
    /// This is a search mark used by the chain flood in LoadedBlock, separate from the visual
    /// status.
    /// </summary>
    public enum CheckStatus{
        None,
        Checked,
        ConnectChecked,
    };

    [SerializeField]
    private Image blockImg;
    [SerializeField]
    private Sprite blockSprite;
    [SerializeField]
    private Sprite blockColorSprite;


    public Sprite BlockColorSprite{
        get{return this.blockColorSprite;}
    }
    [SerializeField]
    private Sprite breakSprite;

    [SerializeField]
    private SpecialBlock specialBlock;

    [SerializeField]
    private List<Sprite> blockSpriteA;
    [SerializeField]
    private List<Sprite> blockSpriteB;
    [SerializeField]
    private List<Sprite> blockColorsSprites;

    /// <summary>
    /// This is the anchored y the fall stops at; FallBlock sets it back to 0 on landing.
    /// </summary>
    public float nextYPosition {get; private set;}
    [SerializeField]
    private float fallSpeed = 4000;
    [SerializeField]
    private bool isFall = false;

    /// <summary>
    /// The handle is kept so StopAnimation can halt the frame loop before a selected or break
    /// sprite is shown.
    /// </summary>
    private Coroutine animationCoroutine;

    public Block.Type blockType = Block.Type.NormalA;
    public Block.SpecialType blockSpecialType = Block.SpecialType.None;
    public Block.Status blockStatus = Block.Status.Normal;
    public Block.CheckStatus checkStatus = Block.CheckStatus.None;

    public int x;
    public int y;

    public bool IsNormalAType{
        get{
            return (blockType & Block.Type.NormalA) != 0;
        }
    }

    public bool IsNormalBType{
        get{
            return (blockType & Block.Type.NormalB) != 0;
        }
    }

    public bool IsChain{
        get{
            return (blockSpecialType & Block.SpecialType.Chain) != 0;
        }
    }

    public bool IsChainCombine{
        get{
            return (blockSpecialType & Block.SpecialType.ChainCombine) != 0;
        }
    }

    public bool IsHiderance{
        get{
            return (blockSpecialType & Block.SpecialType.Hiderance) != 0;
        }
    }

    public bool IsShuffle{
        get{
            return (blockSpecialType & Block.SpecialType.Shuffle) != 0;
        }
    }

    /// <summary>
    /// This ORs the new bit onto the existing ones, so a pooled block only gets a single type
    /// because DestroyBlock called ResetType first.
    /// </summary>
    public void AddBlockType(Block.Type type){
        blockType = blockType | type;
    }

    public void ResetType(){
        blockType = Block.Type.None;
    }

    //Sprite関連
    public void SetBlockSprite(List<Sprite> blockSpriteA, List<Sprite> blockSpriteB, List<Sprite> blockColorSprite){
        this.blockSpriteA = blockSpriteA;
        this.blockSpriteB = blockSpriteB;
        this.blockColorsSprites = blockColorSprite;
        ResetBlockSprite();
    }

    /// <summary>
    /// At Sd quality no animation runs. A block without the NormalA bit plays the B frame list.
    /// </summary>
    public void StartAnimation(){

        if(UserSettings.data.quality == UserSettings.eQuality.Sd){
            return;
        }

        if(HasBlockType(Block.Type.NormalA)){
            animationCoroutine = StartCoroutine(IEStartAnimation(blockSpriteA));
        }else{
            animationCoroutine = StartCoroutine(IEStartAnimation(blockSpriteB));
        }
    }

    /// <summary>
    /// On even calls only blocks without NormalB animate; on odd calls only blocks without NormalA
    /// animate, so the two colours take turns.
    /// </summary>
    public void StartAnimation(bool isEven){
        if(isEven && this.HasBlockType(Block.Type.NormalB) || 
            !isEven && this.HasBlockType(Block.Type.NormalA)){
                return;
        }
        StartAnimation();
    }

    /// <summary>
    /// Shows each frame for 0.04 s, so ten frames take about 0.4 s. It quits as soon as the block
    /// is Selected or Break, so it never overwrites the sprite ChangeBlockSprite set; otherwise it
    /// ends back on frame 0.
    /// </summary>
    IEnumerator IEStartAnimation(List<Sprite> sprites){
        if(EqualBlockStatus(Block.Status.Selected) || EqualBlockStatus(Block.Status.Break)){
            yield break;
        }
        foreach(Sprite s in sprites){
            blockImg.sprite = s;
            yield return new WaitForSeconds(0.04f);
            if(EqualBlockStatus(Block.Status.Selected) || EqualBlockStatus(Block.Status.Break)){
                yield break;
            }
        }
        //Normalスプライトに戻す
        blockImg.sprite = sprites[0];
    }

    public void StopAnimation(){
        if(this.animationCoroutine != null){
            StopCoroutine(this.animationCoroutine);
        }
    }


    /// <summary>
    /// The block is pooled first and then reset to Broken with no types and no special overlay. The
    /// position 1000,1000 only moves it out of view; it stays under its parent.
    /// </summary>
    public void DestroyBlock(){
        BlockPool.SetBlockPool(this.gameObject);
        ChangeBlockStatus(Block.Status.Broken);
        ResetType();
        ChangeSpecialBlockType(Block.SpecialType.None);
        ResetSpecialImg();
        var rec = GetComponent<RectTransform>();
        rec.anchoredPosition = new Vector2(1000, 1000);
    }

    /// <summary>
    /// Update calls FallBlock every frame while isFall is set, until the block reaches the given y.
    /// </summary>
    public void SetFallInfo(float position){
        isFall = true;
        nextYPosition = position;
    }

    public void SetPosition(int xx, int yy){
        this.x = xx;
        this.y = yy;
    }

    /// <summary>
    /// The colour sprite index is the type value minus one: NormalA (1) takes entry 0 and NormalB
    /// (2) takes entry 1. This expects exactly one type bit to be set.
    /// </summary>
    public void ResetBlockSprite(){
        blockSprite = this.IsNormalAType ? blockSpriteA[0] : blockSpriteB[0];
        blockColorSprite = blockColorsSprites[(int)blockType - 1];
        blockImg.sprite = blockSprite;
    }

    public void AddSpecialBlockType(Block.SpecialType sType){
        blockSpecialType = blockSpecialType | sType;
    }

    public void RemoveSpecialBlockType(Block.SpecialType sType){
        // The & ~ clears only the given bits and keeps any other special flags.
        blockSpecialType = blockSpecialType & ~sType;
    }

    public void ChangeBlockStatus(Block.Status changeStatus){
        this.blockStatus = changeStatus;
    }

    /// <summary>
    /// Unlike AddSpecialBlockType, this replaces every flag at once.
    /// </summary>
    public void ChangeSpecialBlockType(Block.SpecialType sType){
        this.blockSpecialType = sType;
    }

    public void ChangeCheckStatus(Block.CheckStatus check){
        this.checkStatus = check;
    }

    public bool HasBlockType(Block.Type type){
        return (this.blockType & type) != 0;
    }

    public bool EqualBlockStatus(Block.Status status){
        if(this.blockStatus == status){
            return true;
        }
        return false;
    }

    public bool HasBlockSpecialType(Block.SpecialType sType){
        return (this.blockSpecialType & sType) != 0;
    }

    public bool EqualCheckStatus(Block.CheckStatus check){
        if(this.checkStatus == check){
            return true;
        }
        return false;
    }

    public void ResetSpecialImg(){
        specialBlock.ResetSpecialImg();
    }

    /// <summary>
    /// A Selected block shows its colour sprite and a Break block its break sprite. Break also
    /// moves to the last sibling so it draws above blocks under the same parent. The special
    /// overlay is redrawn only when any special flag is set.
    /// </summary>
    public void ChangeBlockSprite(){
        switch(this.blockStatus){
            case Block.Status.Selected:
                this.StopAnimation();
                this.blockImg.sprite = this.blockColorSprite;
                break;
            case Block.Status.Break:
                this.StopAnimation();
                this.blockImg.sprite = this.breakSprite;
                this.transform.SetAsLastSibling();
                break;
            default:
                this.blockImg.sprite = this.blockSprite;
                break;
        }

        if(this.blockSpecialType != Block.SpecialType.None){
            ChangeSpecialSprite();
        }
    }

    /// <summary>
    /// A breaking block drops its overlay; every other status draws the current flags.
    /// </summary>
    private void ChangeSpecialSprite(){
        switch(this.blockStatus){
            case Block.Status.Selected:
                this.specialBlock.SetSpecialSprite(this.blockSpecialType);
                break;
            case Block.Status.Break:
                this.ResetSpecialImg();
                break;
            default:
                this.specialBlock.SetSpecialSprite(this.blockSpecialType);
                break;
        }
    }

    /// <summary>
    /// The two shuffle coroutines run on this block at the same time, after the overlay's own
    /// animation is stopped.
    /// </summary>
    public void SetShuffleSprite(){
        this.specialBlock.StopAnimation();
        StartCoroutine(this.specialBlock.ShuffleImage(false));
        StartCoroutine(this.specialBlock.HideShuffleImage());
    }

    void Update(){
        if(isFall){
            FallBlock();
        }
    }

    /// <summary>
    /// Example: with deltaTime 0.016 and fallSpeed 4000 the block moves 64 units per frame. Once it
    /// passes the target, it is clamped to nextYPosition so it does not overshoot.
    /// </summary>
    private void FallBlock(){
        float deltaTime = Time.deltaTime;
        var rec = GetComponent<RectTransform>();
        rec.anchoredPosition = new Vector2(rec.anchoredPosition.x, rec.anchoredPosition.y - (deltaTime * fallSpeed));
        
        if(rec.anchoredPosition.y <= this.nextYPosition){
            rec.anchoredPosition = new Vector2(rec.anchoredPosition.x, nextYPosition);
            isFall = false;
            nextYPosition = 0;
        }
    }
}
