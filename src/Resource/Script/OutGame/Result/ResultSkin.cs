/*
 * Loads one result sprite for each skin of a package level and shows the one picked by index,
 * starting with the first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ResultSkin : MonoBehaviour 
{
    [SerializeField]
    private Image skinImage;

    private List<Sprite> spriteList = new List<Sprite>();

    public void SetSpriteList( int packageId,PlayerData.eGameLevel level )
    {
        List<int> skinIdList = PackageManager.GetPackageSkinIdListByLevel(packageId,level);

        for( int i= 0; i<skinIdList.Count; i++ )
        {
            SkinMaster.Skin skin = SkinManager.GetSkin(skinIdList[i]);
            // The skin at index i uses the sprite name resultskin_{i+1}, so index 0 maps to
            // resultskin_1.
            string skinName = string.Format("resultskin_{0}", i+1 );
            spriteList.Add(AssetBundlePackageResouces.Skin.GetSprite(skin.Id, skinName, AssetBundleSkin.eAtlasType.ResultSkin));
        }

        SetImage( 0 );
    }

    public void SetImage( int cnt )
    {
        // An index past the list leaves the current sprite unchanged.
        if( spriteList.Count <= cnt )
        {
            return;
        }

        skinImage.sprite = spriteList[cnt];

    }
}
