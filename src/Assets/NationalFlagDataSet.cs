/*
 * Flag entries are stored in a ScriptableObject and indexed by country id when the asset is
 * enabled.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class NationalFlagData : ScriptableObject
{
    public NationalFlagDataSet.eId id;
    public Sprite nationalFlagSprite;
    public string nationalName;
}

public class NationalFlagDataSet : ScriptableObject
{
    public enum eId
    {
        Japan = 0,
        America,
        UK
    }

    [SerializeField]
    NationalFlagData[] nationalSet;

    Dictionary<eId, NationalFlagData> dic = new Dictionary<eId, NationalFlagData>();

    private void OnEnable()
    {
        foreach (NationalFlagData d in nationalSet)
        {
            // A duplicate id keeps the later entry.
            dic[d.id] = d;
        }
    }

    public NationalFlagData this [NationalFlagDataSet.eId id]
    {
        get
        {
            // An id with no entry throws KeyNotFoundException. NationalData's getters rely on
            // this.
            return dic[id];
        }
    }
}
