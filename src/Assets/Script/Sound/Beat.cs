/*
 * Turns a BPM into the length in seconds of a bar and of quarter, eighth and sixteenth notes. The
 * lengths are kept in an array indexed by Beat.Type, and ToInt casts a type to that index.
 */
using System;

public class Beat
{
    public enum Type
    {
        Bar = 0, // 小節
        Beat4, // 四分音符
        Beat8, // 八分音符
        Beat16, // 十六分音符
    }
    /// <summary>
    /// TypeNum follows the enum's member count, so every array sized by it has a slot for each
    /// Type.
    /// </summary>
    public static readonly int TypeNum = Enum.GetNames(typeof(Type)).Length;

    public readonly uint bpm;
    public readonly float[] unitSecs;

    public Beat(uint bpm)
    {
        this.bpm = bpm;
        // A quarter note is the beat and a bar holds four of them: at 120 bpm a bar lasts 240 /
        // 120 = 2 s and a quarter note 0.5 s.
        var barSec = 240f / bpm; // bpm は 4分音符の基準
        unitSecs = new float[TypeNum];
        unitSecs[Type.Bar.ToInt()] = barSec;
        unitSecs[Type.Beat4.ToInt()] = barSec / 4;
        unitSecs[Type.Beat8.ToInt()] = barSec / 8;
        unitSecs[Type.Beat16.ToInt()] = barSec / 16;
    }

    public float UnitSec(Type type)
    {
        return unitSecs[(int)type];
    }

    public float BarSec
    {
        get { return UnitSec(Type.Bar); }
    }

    public float Beat4Sec
    {
        get { return UnitSec(Type.Beat4); }
    }

    public float Beat8Sec
    {
        get { return UnitSec(Type.Beat8); }
    }

    public float Beat16Sec
    {
        get { return UnitSec(Type.Beat16); }
    }
}

public static class BeatTypeToInt
{
    public static int ToInt(this Beat.Type type)
    {
        return (int)type;
    }
}
