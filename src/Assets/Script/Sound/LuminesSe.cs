/*
 * Plays sound effects through a CriAtomSource, either at once or held until the next beat of a
 * chosen type. PlayOnBeat adds a cue id to a set for that Beat.Type. Each frame, Update reads the
 * Tempo given to SetTempo and, for every type whose beat flag is set, plays and clears that type's
 * set. Start creates the sets, so queuing relies on it having run. SetCue chooses the cue sheet
 * used by Play and Reset.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ルミネスＳＥ
/// </summary>
public class LuminesSe : MonoBehaviour {
    /// <summary>
    /// キューシート
    /// </summary>
    public CriAtomCueSheet cueSheet { get; private set; }

    /// <summary>
    /// オーディオ
    /// </summary>
    [SerializeField]
    CriAtomSource src;
    public CriAtomSource AtomSrc {
        get { return src; }
    }

    /// <summary>
    /// 拍子情報
    /// </summary>
    public Tempo tempo { get; private set; }

    /// <summary>
    /// Holds one set per beat type, indexed by Beat.Type. Because a set drops duplicates, queuing
    /// the same cue twice for one beat plays it once.
    /// </summary>
    HashSet<int>[] seBeatSet = new HashSet<int>[Beat.TypeNum];

    /// <summary>
    /// 開始時に初期化
    /// </summary>
    public void Start() {
        if (Application.platform == RuntimePlatform.Android) {
            // On Android the source uses the low-latency voice pool.
            src.androidUseLowLatencyVoicePool = true;
        }

        for (int i = 0; i < Beat.TypeNum; i++) {
            seBeatSet[i] = new HashSet<int>();
        }
    }

    /// <summary>
    /// 毎フレームの更新
    /// </summary>
    /// <remarks>
    /// 拍子のタイミングに従って音を鳴らす
    /// </remarks>
    public void Update() {
        // 拍子がなければ更新しない
        if (tempo == null) {
            // Without a tempo, queued cues stay queued until one is set.
            return;
        }

        for (int i = 0; i < Beat.TypeNum; i++) {
            var timing = (Beat.Type)i;

            // Several types can fire in the same frame, such as a bar that is also a quarter beat,
            // and each of their sets is then played.
            if (tempo.IsBeat(timing)) {
                // 音を鳴らしてセットをクリアする
                foreach (var seId in seBeatSet[i]) {
                    Play(seId);
                }
                // Clearing after playing means each queued cue plays only on the next matching
                // beat.
                seBeatSet[i].Clear();
            }
        }
    }

    /// <summary>
    /// 拍子
    /// </summary>
    public void SetTempo(Tempo tempo) {
        this.tempo = tempo;
    }

    /// <summary>
    /// キューシート名からキューを設定する
    /// </summary>
    public void SetCue(string cueSheetName) {
        var cueSheet = CriAtom.GetCueSheet(cueSheetName);
        this.cueSheet = cueSheet;
        src.cueSheet = cueSheetName;
    }

    /// <summary>
    /// キューの再生回数をリセットする
    /// </summary>
    public void Reset(int cueId) {
        // Works on the acb of the cue sheet chosen by SetCue.
        cueSheet.acb.ResetCueTypeState(cueId);
    }

    /// <summary>
    /// キューを再生
    /// </summary>
    public void Play(int cueId) {
        this.src.Play(cueId);
    }

    /// <summary>
    /// キューを停止
    /// </summary>
    public void Stop() {
        this.src.Stop();
    }

    /// <summary>
    /// 音量を更新
    /// </summary>
    public void SetVolme() {
        src.volume = UserSettings.data.seVolume;
    }

    /// <summary>
    /// 指定された拍子のタイミングでキューを再生する
    /// </summary>
    public void PlayOnBeat(int seId, Beat.Type type) {
        // The cue waits for Update to see the next beat of this type.
        seBeatSet[type.ToInt()].Add(seId);
    }

    /// <summary>
    /// 小節の開始タイミングでキューを再生する
    /// </summary>
    public void PlayOnBar(int seId) {
        this.PlayOnBeat(seId, Beat.Type.Bar);
    }

    /// <summary>
    /// 四分音符のタイミングでキューを再生する
    /// </summary>
    public void PlayOnBeat4(int seId) {
        this.PlayOnBeat(seId, Beat.Type.Beat4);
    }

    /// <summary>
    /// 八分音符のタイミングでキューを再生する
    /// </summary>
    public void PlayOnBeat8(int seId) {
        this.PlayOnBeat(seId, Beat.Type.Beat8);
    }

    /// <summary>
    /// 十六分音符のタイミングでキューを再生する
    /// </summary>
    public void PlayOnBeat16(int seId) {
        this.PlayOnBeat(seId, Beat.Type.Beat16);
    }
}
