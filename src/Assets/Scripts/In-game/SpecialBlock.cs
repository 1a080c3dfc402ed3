/*
 * Animates an overlay image that marks a block as chain or shuffle. SetSpecialSprite starts a
 * coroutine that cycles four sprites every 0.3 seconds while its flag stays set. StopAnimation
 * stops all coroutines and clears both flags; ResetSpecialImg also hides the image.
 * HideShuffleImage fades the overlay out before resetting it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class SpecialBlock : MonoBehaviour {

    [SerializeField]
    private Image image = null;

    /// <summary>
    /// These flags are the loop conditions of the animation coroutines.
    /// </summary>
    private bool isChain   = false;
    private bool isShuffle = false;


    [SerializeField] private Sprite[] chainImg   = new Sprite[4];
    [SerializeField] private Sprite[] subChainImg   = new Sprite[4];
    [SerializeField] private Sprite[] shuffleImg = new Sprite[4];
    [SerializeField] private Sprite[] subShuffleImg = new Sprite[4];

    public void ResetSpecialImg() {
        StopAnimation();
        image.enabled = false;
    }

    public void SetSpecialSprite(Block.SpecialType sType) {
        // While the overlay is visible, new requests are ignored; a block must be reset before it
        // can show another marker.
        if( image.enabled) {
            return;
        }

        switch (sType) {
            case Block.SpecialType.Chain:
                StartCoroutine(ChainImage(true));
                break;
            case Block.SpecialType.ChainCombine:
                StartCoroutine(ChainImage(false));
                break;
            case Block.SpecialType.Shuffle:
                StartCoroutine(ShuffleImage(true));
                break;
        }
    }

    /// <summary>
    /// isMain picks the main or sub sprite set; ChainCombine uses the sub set.
    /// </summary>
    private IEnumerator ChainImage(bool isMain) {
        int idx = 0;
        image.enabled = true;
        isChain       = true;
        while( isChain ) {
            if(isMain) {
                image.sprite = chainImg[idx];
            } else {
                image.sprite = subChainImg[idx];
            }
            
            idx++;
            
            // Wraps after four frames, so each sprite array needs at least four entries.
            if( idx >= 4 ) {
                idx = 0;
            }
            
            yield return new WaitForSeconds(0.3f);
        }
    }


    public IEnumerator ShuffleImage(bool isMain) {
        int idx = 0;
        image.enabled = true;
        isShuffle     = true;
        while( isShuffle ) {

            if(isMain) {
                image.sprite = shuffleImg[idx];
            } else {
                image.sprite = subShuffleImg[idx];
            }
            
            idx++;
            
            if( idx >= 4 ) {
                idx = 0;
            }
            yield return new WaitForSeconds(0.3f);
        }
        
    }

    /// <summary>
    /// Alpha goes 1.0, 0.85, … 0.1 every 0.1 seconds; the loop exits at -0.05 after seven steps.
    /// Alpha is set back to 1 after the hide, so the next marker shows opaque.
    /// </summary>
    public IEnumerator HideShuffleImage() {
        float alpha = 1.0f;
        while (alpha >= 0.0f) {
            image.color = new Color(image.color.r, image.color.g, image.color.b, alpha);
            alpha -= 0.15f;
            yield return new WaitForSeconds(0.1f);
        }
        ResetSpecialImg();
        image.color = new Color(image.color.r, image.color.g, image.color.b, 1.0f);
    }
    
    public void StopAnimation() {
        // Also stops a running HideShuffleImage fade.
        StopAllCoroutines();
        isChain      = false;
        isShuffle    = false;
    }
}
