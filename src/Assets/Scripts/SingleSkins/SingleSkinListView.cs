/*
 * Fills a fixed set of icon slots with the skins of one package and reports selections. SetSkin
 * pairs each package skin with the slot at the same index, while OnSkinIcon, ChangePackage and
 * ChangeFramePos move the selection frame onto a slot and play the BGM cue whose id equals that
 * slot index. Subscribers get the chosen id through EvSelectSkin, and the id, current sprite and
 * unlock state through EvSelectSkinDesc.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SingleSkinListView : MonoBehaviour
{
    readonly string skinIconPath = "IMG_SkinJacket_";
    [SerializeField] int packageId;

    [SerializeField] List<RectTransform> contentsTransformList = new List<RectTransform>();

    [SerializeField] RectTransform frameTransform;
    event Action<int> EvSelectSkin;
    event DSelectSkinDesc EvSelectSkinDesc;

    public void AddEvent(Action<int> callBack)
    {
        EvSelectSkin += callBack;
    }

    public void AddEventDesc(DSelectSkinDesc callBack)
    {
        EvSelectSkinDesc += callBack;
    }

    public void Initialize(int packageId)
    {
        SetPackacgeId(packageId);
        SetSkin();
    }

    void SetPackacgeId(int id)
    {
        packageId = id;
    }

    void SetSkin()
    {
        var skinIdList = PackageManager.GetPackageAllSkinId(packageId);

        // contentsTransformList must have at least as many slots as the package has skins; extra
        // slots are left as they were.
        for (int i = 0; i < skinIdList.Count; i++)
        {
            contentsTransformList[i].GetComponent<Image>().enabled = true;
            var SkinData = SkinManager.GetSkin(skinIdList[i]);
            var contentSkin = contentsTransformList[i].GetComponent<SingleSkin>();
            if (SkinManager.GetUnclockInfoBySkinId(SkinData.Id))
            {
                // Sprite names join the prefix, skin name and state; a skin named Foo gives
                // IMG_SkinJacket_Foo_on here or IMG_SkinJacket_Foo_off below.
                contentSkin.Initialize(SkinData.Id, 
                    AssetBundlePackageResouces.Skin.GetSprite(SkinData.Id, skinIconPath + SkinData.SkinName + "_on", AssetBundleSkin.eAtlasType.Jacket), 
                    true, 
                    SkinManager.GetConformInfoBySkinId(SkinData.Id));
            }
            else
            {
                contentSkin.Initialize(SkinData.Id,
                    AssetBundlePackageResouces.Skin.GetSprite(SkinData.Id, skinIconPath + SkinData.SkinName + "_off", AssetBundleSkin.eAtlasType.Jacket), 
                    false, 
                    SkinManager.GetConformInfoBySkinId(SkinData.Id));
            }
            // A copy of i is captured because the lambda would otherwise see the shared loop
            // variable at its final value.
            int idx = i;
            contentSkin.RegisterCallBack(() => OnSkinIcon(idx, SkinData.Id));
        }
    }

    /// <summary>
    /// Linear search over every slot; returns null when no slot carries the id.
    /// </summary>
    public Sprite GetSkinIconBySkinId(int skinId)
    {
        for (int i = 0; i < contentsTransformList.Count; i++)
        {
            var skin = contentsTransformList[i].GetComponent<SingleSkin>();
            if (skin.SkinId == skinId)
            {
                return skin.GetNowSkinImage();
            }
        }

        return null;
    }

    public void OnSkinIcon(int idx, int skinId)
    {
        PlaySoundManager.PlayOutGameSe(SeType.eOutGameId.Positive);

        frameTransform.anchoredPosition = contentsTransformList[idx].anchoredPosition;

        if (EvSelectSkin != null)
        {
            EvSelectSkin(skinId);
        }

        // Marking the skin confirmed, which clears its "new" badge, only happens when a
        // description subscriber exists.
        if (EvSelectSkinDesc != null)
        {
            var skin = contentsTransformList[idx].GetComponent<SingleSkin>();
            EvSelectSkinDesc(skinId, skin.GetNowSkinImage(), skin.IsUnclocked);
            SkinManager.SetConfirmed(skinId);
            skin.SetConfirm(true);
        }

        PlaySoundManager.PlayBgmByCueId(idx);
    }

    /// <summary>
    /// Resets the selection to the first slot, as when the scene scrolls to this package, without
    /// confirming that skin.
    /// </summary>
    public void ChangePackage()
    {
        frameTransform.anchoredPosition = contentsTransformList[0].anchoredPosition;
        var skin = contentsTransformList[0].GetComponent<SingleSkin>();

        if (EvSelectSkin != null)
        {
            EvSelectSkin(skin.SkinId);
        }

        if (EvSelectSkinDesc != null)
        {
            EvSelectSkinDesc(skin.SkinId, skin.GetNowSkinImage(), skin.IsUnclocked);
        }

        PlaySoundManager.PlayBgmByCueId(0);
    }

    public void ChangeFramePos(int skinId)
    {
        var packageSkinIdList = PackageManager.GetPackageAllSkinId(packageId);
        var hasSkinId = packageSkinIdList.Contains(skinId);
        if(hasSkinId == false)
        {
            return;
        }
        var idxs = packageSkinIdList.Select((id, idx) => new { id, idx });
        // The Contains check above guarantees a match, so FirstOrDefault does not fall back to 0
        // here.
        var idx = (from s in idxs where s.id == skinId select s.idx).FirstOrDefault();
        frameTransform.anchoredPosition = contentsTransformList[idx].anchoredPosition;
        PlaySoundManager.PlayBgmByCueId(idx);
    }
    public delegate void DSelectSkinDesc(int id, Sprite sprite,bool isUnlock);
}
