/*
 * Singleton holding one game's times and square counters. SetSquare adds the same count to the
 * sequence, skin and total counters, and each counter is reset on its own. ClearCondition reads
 * the sequence counter and resets it.
 */
using UnityEngine;
using System;

public class OneGameInfo : SingletonMonoBehaviour<OneGameInfo> {

    public DateTime StartDateTime { get; private set; }     //ゲーム開始時刻
    public DateTime EndDateTime { get; private set; }       //ゲーム終了時刻

    public int TotalSquareNum { get; private set; }             //ゲーム中の連鎖ブロック総数
    public int OneSkinSquareNum { get; private set; }           //一皮中の連鎖ブロック総数
    public int OneSequenceSquareNum { get; private set; }       //一括り中の連鎖ブロック総数
    public int FallSquareNum { get; private set; }              //落下ブロック連鎖数

    void Awake() {
        Inisialize();
    }

    /// <summary>
    /// Leaves OneSequenceSquareNum untouched. Only ResetOneSequenceSquare clears it.
    /// </summary>
    public void Inisialize() {
        StartDateTime = DateTime.Now;
        // End time equals start time until GameEnd is called.
        EndDateTime = DateTime.Now;

        OneSkinSquareNum = 0;
        TotalSquareNum = 0;
        FallSquareNum = 0;
    }

    public void GameEnd() {
        EndDateTime = DateTime.Now;
    }

    /// <summary>
    /// Adding 3 raises all three counters by 3.
    /// </summary>
    public void SetSquare(int square) {
        OneSequenceSquareNum += square;
        OneSkinSquareNum += square;
        TotalSquareNum += square;
    }

    public void ResetOneSkinSquare() {
        OneSkinSquareNum = 0;
    }

    public void ResetOneSequenceSquare() {
        OneSequenceSquareNum = 0;
    }

    public void IncrementFallSquareNum() {
        FallSquareNum += 1;
    }

    public void ResetFallSquareNum() {
        FallSquareNum = 0;
    }
}
