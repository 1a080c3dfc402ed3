/*
 * One skin icon in a package list, holding the skin id, its unlock and confirm state, and the icon
 * sprite. Initialize sets all of these and refreshes the "new" badge, SetConfirm marks the skin as
 * seen, and the list view attaches click handlers through RegisterCallBack.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SingleSkin : MonoBehaviour
{
    [SerializeField]  private int skinId;
    [SerializeField] private bool isUnlocked;
    [SerializeField] private bool isConfirmed;


    [SerializeField] private Image skinImage;
    [SerializeField] private Image newImage;
    [SerializeField] private Button button;

    public int SkinId
    {
        get
        {
            return skinId;
        }
    }

    public bool IsUnclocked
    {
        get
        {
            return isUnlocked;
        }
    }

    public bool IsConfirmed
    {
        get
        {
            return isConfirmed;
        }
    }

    public void Initialize(int skinId, Sprite Image, bool isUnlocked, bool isConfirmed)
    {
        this.skinId = skinId;
        skinImage.sprite = Image;
        this.isUnlocked = isUnlocked;
        this.isConfirmed = isConfirmed;
        SetNewImage();
    }

    /// <summary>
    /// The badge shows only for a skin that is unlocked but not yet confirmed; confirmed or locked
    /// skins hide it.
    /// </summary>
    private void SetNewImage()
    {
        if (isConfirmed)
        {
            newImage.enabled = false;
        }
        else if (!isUnlocked)
        {
            newImage.enabled = false;
        }
        else
        {
            newImage.enabled = true;
        }
    }

    public void SetConfirm(bool isConfirmed)
    {
        // Confirmation is one-way: once true, later calls with false are ignored.
        if(this.isConfirmed == true)
        {
            return;
        }
        this.isConfirmed = isConfirmed;
        SetNewImage();
    }

    public void RegisterCallBack(UnityAction callBack)
    {
        button.onClick.AddListener(callBack);
    }

    public Sprite GetNowSkinImage()
    {
        return skinImage.sprite;
    }
}
