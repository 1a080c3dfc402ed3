/*
 * Indexes its EffectData presets by effectId when enabled, so EffectManager can fetch them by
 * number. A duplicate id keeps the last entry, and a missing id throws KeyNotFoundException.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class EffectSet : ScriptableObject
{
    public EffectData[] presets;

    private Dictionary<int, EffectData> dic = new Dictionary<int, EffectData>();

    public void OnEnable()
    {
        foreach(var preset in presets)
        {
            dic[preset.effectId] = preset;
        }
    }

    public EffectData this[int effectId]
    {
        get
        {
            return dic[effectId];
        }
    }
}
