/*
 * Routes CRI sequencer event strings to per-event callbacks and counts how many times each exact
 * event string has arrived. Initialize fills every event slot with NoAction and registers
 * SequencerEventCallback. ClearCounts must create the count dictionary before any event arrives,
 * and Attach and Detach then add or remove handlers per event id.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 同期された時の処理
/// </summary>
public class SoundSequenceHandler : MonoBehaviour
{
    /// <summary>
    /// イベントの種類
    /// </summary>
    public enum eEventId
    {
        /// <summary>
        /// The sequencer's numeric id field is cast to these values 0 to 5, and ClearCallbacks
        /// fills slots 0 to EventNum - 1, so both their order and their count matter.
        /// </summary>
        sample,		// sampleに使う
		volume,     // ボリュームを変更
		clip_on,
		clip_off,
		layer_on,
		layer_off,
	} // eEventId

    /// <summary>
    /// 中身のないメソッド
    /// </summary>
    public static void NoAction( eEventId eId, int times, string param )
    {
    }

    /// <summary>
    /// イベントの数
    /// </summary>
    public static readonly int EventNum = Enum.GetNames( typeof( eEventId ) ).Length;

    /// <summary>
    ///単発のコールバック
    /// </summary>
    /// <param name="eId">イベントID</param>
    /// <param name="callTimes">コールバックされた回数</param>
    /// <param name="param">CueSheetからのパラメータ</param>
    public delegate void Callback( eEventId eId, int callTimes, string param );

	/// <summary>
	/// CueSheetから何回呼び出されたかのカウント
	/// </summary>
    private Dictionary<string, int> callCounts;

    /// <summary>
    /// コールバックのデリゲードを配列
    /// </summary>
    protected Dictionary<eEventId, Callback> callbacks = new Dictionary<eEventId, Callback>();

    /// <summary>
    /// 初期化処理
    /// </summary>
    public void Initialize()
    {
        ClearCallbacks();
        CriAtomExSequencer.SetEventCallback( SequencerEventCallback, "\t" );
	}

    /// <summary>
    /// 呼び出された回数のすべてのリセット
    /// </summary>
    public void ClearCounts()
    {
        this.callCounts = new Dictionary<string, int>();
    }

    /// <summary>
    /// コールバックのデリゲード型配列の情報のクリア
    /// </summary>
    public void ClearCallbacks()
    {
        for ( int i = 0; i < SoundSequenceHandler.EventNum; i++ )
        {
            // NoAction keeps each slot non-null, so += works and invoking a slot never hits an
            // empty delegate.
            this.callbacks[( eEventId )i] = NoAction;
        }
    }
    
    /// <summary>
    /// コールバックのデリゲード型配列にコールバックを登録します
    /// </summary>
    /// <param name="eventId">イベントタイプ</param>
    /// <param name="func">呼ばれるメソッド</param>
    public void Attach( eEventId eventId, Callback func )
    {
        // Ids with no slot yet, as before ClearCallbacks, are ignored silently.
        if ( this.callbacks.ContainsKey( eventId ) )
        {
            this.callbacks[eventId] += func;
        }
    }

    /// <summary>
    /// コールバックのデリゲード型配列にコールバックを削除します
    /// </summary>
    /// <param name="eventId">イベントタイプ</param>
    /// <param name="func">呼ばれるメソッド</param>
    public void Detach( eEventId eventId, Callback func )
    {
        if( this.callbacks.ContainsKey( eventId ) )
        {
            this.callbacks[eventId] -= func;
        }
    }

    /// <summary>
    /// CueSheetから呼び出される処理
    /// </summary>
    /// <param name="eventParamsString">CueSheetから送られてくるパラメータ</param>
    private void SequencerEventCallback( string eventParamsString )
    {
        // Fields are tab-separated, and strings with fewer than five fields are dropped. Field 1
        // is parsed as the event id and field 4 is the parameter passed on.
        string[] eventParams = eventParamsString.Split( '\t' );
        if ( eventParams.Length < 5 )
        {
            return;
        }

        eEventId eventId = ( eEventId )int.Parse( eventParams[1] );
        string param = eventParams[4];

        // カウント数をインクリメント
        if ( this.callCounts.ContainsKey( eventParamsString ) )
        {
            // Counts are keyed by the whole string, so an identical event arriving a third time
            // passes callTimes 3; ClearCounts restarts them.
            this.callCounts[eventParamsString]++;
        }
        else
        {
            this.callCounts[eventParamsString] = 1;
        }

        if ( this.callbacks.ContainsKey( eventId ) )
        {
            // A number outside the enum's values gives an id with no key, so the event is counted
            // but no callback runs.
            this.callbacks[eventId]( eventId, this.callCounts[eventParamsString], param );
        }
    }

}
