/*
 * Static lookup of a flag sprite and a country name. NationalFlagDataSet is loaded from Resources
 * once, when the class is first used.
 */
using UnityEngine;

public class NationalData
{
    private static NationalFlagDataSet nationalflagSet = Resources.Load<NationalFlagDataSet>("Game/NationalFlagData/NationalFlagDataSet");

    //国旗スプライト返却
    public static Sprite GetNationalFlagSprite( NationalFlagDataSet.eId id)
    {
        return nationalflagSet[id].nationalFlagSprite;
    }

    //国名返却
    public static string GetNationalName( NationalFlagDataSet.eId id)
    {
        return nationalflagSet[id].nationalName;
    }
}
