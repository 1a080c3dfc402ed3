/*
 * Shows the current skin's name and BGM title in masked labels of fixed width and tells the
 * animator which labels overflow. SetTextBySkinId restarts the "SkinInfo" state and clears the
 * Stage and Sound flags first, so a short title shown after a long one does not keep a stale flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinInfo : MonoBehaviour
{
    [Header("Skin")]
    [SerializeField]
    private Text skinText = default;

    [SerializeField]
    private RectTransform skinRect = default;

    [Header("Sound")]
    [SerializeField]
    [Space(5f)]
    private Text soundText = default;

    [SerializeField]
    private RectTransform soundRect = default;

    [SerializeField]
    [Space(5f)]
    private Animator animator = default;

    [SerializeField]
    private RectTransform maskRect = default;

    private readonly string baseSkinText = "Skin : ";

    private readonly float noteSize = 23.0f;

    public void SetTextBySkinId(int skinId)
    {
        animator.Play("SkinInfo",0,0f);
        animator.SetBool("Stage",false);
        animator.SetBool("Sound", false);
        var skin = SkinManager.GetSkin(skinId);
        skinText.text = baseSkinText + skin.DisplayName;

        // Each rect is sized to its text and then compared with the mask width; if the text is at
        // least as wide as the mask, the matching flag is set.
        skinRect.sizeDelta = new Vector2(skinText.preferredWidth,skinRect.sizeDelta.y);

        if(maskRect.sizeDelta.x <= skinRect.sizeDelta.x) {
            animator.SetBool("Stage", true);
        }


        var sound = SoundManager.GetSound(skin.BgmId);
        soundText.text = sound.Detail;

        // The sound label is widened by noteSize; for example, a preferred width of 180 becomes
        // 203, which sets Sound against a mask 200 wide.
        soundRect.sizeDelta = new Vector2(soundText.preferredWidth + noteSize, soundRect.sizeDelta.y);

        if(maskRect.sizeDelta.x <= soundRect.sizeDelta.x) {
            animator.SetBool("Sound", true);
        }

    }
}
