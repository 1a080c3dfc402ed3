/*
 * Moves a timeline marker rightward from the grid's left edge at a BPM-based speed. It raises a
 * static event at each grid line and an end-of-wave event at the last one. A two-bar quantize
 * callback registered in Initialize sends the marker back to the left edge. If a skill stop was
 * requested, the reset also freezes the marker and shows a stop effect until a later reset without
 * the flag.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TimeLine : MonoBehaviour {

    [SerializeField]
    Image timeaLineImg;
    [SerializeField]
    Grid grid;

    [SerializeField]
    int gridLineNum = -1;

    private float LeftPos { get { return grid.leftPos; } }
    private float RightPos { get { return grid.rightPos - grid.unitSize; } }

    static event Action EvEndOneWave;
    public static void AddEvEndOneWave(Action callBack) { EvEndOneWave += callBack; }

    static event Action<int> EvGetDridNum;
    public static void AddEvGetDridNum(Action<int> callBack) { EvGetDridNum += callBack; }

    GameObject stopEffect;

    bool stopTimeLineFlag = false;

    bool isSkillFlag = false;

    RectTransform timeLineRect;

    public void Initialize() {
        SetDefault();
        
        PlaySoundManager.AddQuantize2Bar(Reset);
    }

    void FixedUpdate() {
        if (GameStateManager.IsInGame()) {
            if (stopTimeLineFlag) {
                return;
            }
            Move();
        }
    }

    public void SetDefault() {
        timeLineRect = GetComponent<RectTransform>();
        ResetPos();
    }
    void ResetPos() {
        timeLineRect.anchoredPosition = new Vector2(LeftPos, timeLineRect.anchoredPosition.y);
    }

    public void Reset() {
        if (isSkillFlag) {
            if (stopEffect == null) {
                stopEffect = EffectManager.PlayStopTimeLineEffect(transform);
            }
            stopTimeLineFlag = true;
        } else {
            if(stopEffect != null) {
                Destroy(stopEffect);
                stopEffect = null;
            }
            stopTimeLineFlag = false;
        }
        gridLineNum = -1;
        PlaySoundManager.ResetSe(SeType.eInGameId.scale);
        ResetPos();
    }
    public void StopTimeline() {
        isSkillFlag = true;
    }

    public void ResetSkillFlag() {
        isSkillFlag = false;
    }
    
    private void Move() {
        // The speed is two grid units per beat: at 120 BPM with a unit size of 50, the marker
        // moves 50 * 2 * 120 / 60 = 200 units per second.
        timeLineRect.anchoredPosition3D += new Vector3((grid.unitSize * 2f * PlaySoundManager.GetBpm() * Time.deltaTime) / 60f, 0f);

        if (timeLineRect.anchoredPosition3D.x >= LeftPos + (grid.unitSize * (gridLineNum + 1))) {
            gridLineNum++;
            if (gridLineNum < grid.Width) {
                EvGetDridNum(gridLineNum);
            } else if (gridLineNum == grid.Width) {
                EvGetDridNum(gridLineNum);
                EvEndOneWave();
            }
        }
    }
    private void OnDestroy() {
        // Clearing the static events removes every subscriber, not only this instance's.
        EvEndOneWave = null;
        EvGetDridNum = null;
    }
}
