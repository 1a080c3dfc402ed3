/*
 * Static score and square counters that live across scenes. GameStarted zeroes the score, total,
 * temp and defeat counts. OneWaveSquareNum is cleared only by its own reset method.
 */
using UnityEngine;

public static class PlayInfo {

    public static int DefeatNumber { get; private set; }

    public static int TotalScore { get; set; }
    public static int TotalSquareNum { get; set; }
    public static int TempSquareNum { get; set; }
    public static int OneWaveSquareNum { get; set; }

    /// <summary>
    /// ゲーム開始時にこのスクリプトを利用する時は呼んでください。（データが更新されなくなる可能性があります）
    /// </summary>
    public static void GameStarted()
    {
        TotalScore = 0;
        TotalSquareNum = 0;
        TempSquareNum = 0;
        DefeatNumber = 0;
    }
    /// <summary>
    /// ゲーム終了時にプレイヤーのスコアを記録する。
    /// </summary>
    public static void GameEnded(int playerScore)
    {
        TotalScore = playerScore;
    }

    public static int CountUpDefeatNumber()
    {
        // Returns the new count, so the first call after GameStarted returns 1.
        DefeatNumber++;

        return DefeatNumber;
    }

    public static void ResetTempSquareNum()
    {
        TempSquareNum = 0;
    }

    public static void ResetOneWaveSquareNum()
    {
        OneWaveSquareNum = 0;
    }
}
