/*
 * Serializable pairing of a StateEffectSet id with its effect object.
 */
using UnityEngine;

[System.Serializable]
public class StateEffect
{
    public StateEffectSet.eStateEffectId id;
    public GameObject effectObject;  
}
