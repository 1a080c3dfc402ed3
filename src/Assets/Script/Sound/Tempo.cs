public class Tempo : Beat
{
    readonly float margin;

    /// <summary>
    /// 拍子に従った判定
    /// </summary>
    public Tempo(uint bpm)
        : base(bpm)
    {
        // Beats fire once playSec passes the beat time plus this margin. Example: at 120 bpm, 0.5
        // / 15 ≈ 0.033 s.
        margin = unitSecs[Type.Beat4.ToInt()] / 15; // 60分の1 * 4 = 15
        Reset();
    }

    /// <summary>
    /// 拍子に合わせてビットを立てる
    /// </summary>
    /// <remarks>
    /// 0ビット目：小節
    /// 1ビット目：四分音符
    /// 2ビット目：八分音符
    /// 3ビット目：十六分音符
    /// </remarks>
    public int beatFlag { get; private set; }

    /// <summary>
    /// 拍子カウント
    /// </summary>
    public uint[] beatCounts { get; private set; }

    /// <summary>
    /// 再生秒数
    /// </summary>
    public float playSec { get; private set; }

    /// <summary>
    /// 拍子を初期化
    /// </summary>
    public void Reset()
    {
        // Must be called when playback restarts from 0. Otherwise counts stay ahead and no beat
        // fires until time catches up.
        beatCounts = new uint[TypeNum];
        beatFlag = 0;
        playSec = 0;
    }

    /// <summary>
    /// 拍子を更新
    /// </summary>
    /// <param name="playSec">再生秒数</param>
    public void Update(float playSec)
    {
        this.playSec = playSec;
        int flag = 0;

        for (int i = 0; i < TypeNum; ++i)
        {
            var unitSec = unitSecs[i];
            // beatCounts holds the index of the next beat still awaited. Starting at 0, the first
            // Update past the margin flags every type.
            var nextSec = margin + beatCounts[i] * unitSec;
            if (playSec > nextSec)
            {
                // This jumps past the current time rather than adding 1, so after a long frame a
                // missed run of beats fires once. Example: unit 0.5, playSec 1.3 gives 3.
                beatCounts[i] = 1 + (uint)(playSec / unitSec);
                flag |= 1 << i;
            }
        }

        // Flags are overwritten on every call, so IsBeat is true only until the next Update.
        beatFlag = flag;
    }

    /// <summary>
    /// 指定された音符か
    /// </summary>
    public bool IsBeat(Type type)
    {
        return (beatFlag & (1 << (int)type)) != 0;
    }

    /// <summary>
    /// 小節か
    /// </summary>
    public bool IsBar()
    {
        return this.IsBeat(Type.Bar);
    }

    /// <summary>
    /// 四分音符か
    /// </summary>
    public bool IsBeat4()
    {
        return this.IsBeat(Type.Beat4);
    }

    /// <summary>
    /// 八分音符か
    /// </summary>
    public bool IsBeat8()
    {
        return this.IsBeat(Type.Beat8);
    }

    /// <summary>
    /// 十六分音符か
    /// </summary>
    public bool IsBeat16()
    {
        return this.IsBeat(Type.Beat16);
    }

    /// <summary>
    /// 拍子のカウント数を返す
    /// </summary>
    public uint BeatCount(Type type)
    {
        return beatCounts[(int)type];
    }

    /// <summary>
    /// 拍子のカウント数を返す
    /// </summary>
    public float CountBar
    {
        get { return BeatCount(Type.Bar); }
    }

    /// <summary>
    /// 拍子のカウント数を返す
    /// </summary>
    public float CountBeat4
    {
        get { return BeatCount(Type.Beat4); }
    }

    /// <summary>
    /// 拍子のカウント数を返す
    /// </summary>
    public float CountBeat8
    {
        get { return BeatCount(Type.Beat8); }
    }

    /// <summary>
    /// 拍子のカウント数を返す
    /// </summary>
    public float CountBeat16
    {
        get { return BeatCount(Type.Beat16); }
    }
}
