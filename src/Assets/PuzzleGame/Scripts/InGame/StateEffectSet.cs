/*
 * Asset that maps effect ids to effect entries set in the editor, copying the array into a
 * dictionary on load.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class StateEffectSet : ScriptableObject
{
    //初期化したいエフェクトの種類
    public enum eStateEffectId
    {
        Start,
        GameClear,
        GameOver
    }
    
    //エディタ上で編集するエフェクトの情報
    public StateEffect[] stateEffectSet;
    
    //エディタ上で編集したエフェクトの情報を
    //このクラス内の辞書に実行時に入れる
    public Dictionary<eStateEffectId, StateEffect> dic = new Dictionary<eStateEffectId, StateEffect>();

    public void OnEnable()
    {
        foreach (StateEffect s in stateEffectSet)
        {
            // A repeated id keeps the last entry.
            dic[s.id] = s;
        }
    }

    public StateEffect this[eStateEffectId id]
    {
        get
        {
            // An id with no entry throws KeyNotFoundException.
            return dic[id];
        }
    }
}
