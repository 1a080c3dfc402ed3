/*
 * Names BGM cues, and PlayByCueId uses each value's integer as the cue id.
 */
using UnityEngine;

public class BgmType {
    public enum eBgmType{
        Menu,
        Result,
    }
}
