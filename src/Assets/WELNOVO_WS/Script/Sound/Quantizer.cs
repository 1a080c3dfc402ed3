using UnityEngine;

/// <summary>
/// クオンタイザ
/// </summary>
public class Quantizer {

    /// <summary>
    /// コールバック
    /// </summary>
    /// <param name="type">ビートのタイプ</param>
    /// <param name="tempo">テンポ</param>
    public delegate void Callback( Beat.Type type, Tempo tempo );

    /// <summary>
    /// テンポ
    /// </summary>
    public readonly Tempo tempo;

    /// <summary>
    /// コールバック配列
    /// </summary>
    protected Callback[] callbacks = new Callback[Beat.TypeNum];

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="tempo">テンポ</param>
    public Quantizer( Tempo tempo ) {
        this.tempo = tempo;
        for( int i = 0; i < Beat.TypeNum; ++i )  {
            this.callbacks[i] = null;
        }
    }

    /// <summary>
    /// クオンタイザにコールバック関数を登録
    /// </summary>
    /// <param name="type">登録するビートタイプ</param>
    /// <param name="func">呼び出す関数</param>
    public void Attach( Beat.Type type, Callback func ) {
        int index = (int)type;
        // Only the upper bound is checked; a type at or beyond TypeNum is ignored without error.
        if( index < Beat.TypeNum ) {
            // += on a null slot starts a new chain; attaching the same function twice makes it
            // fire twice per beat.
            this.callbacks[index] += func;
        }
    }

    /// <summary>
    /// クオンタイザにコールバック関数を登録しているのを解除
    /// </summary>
    /// <param name="type">解除するビートのタイプ</param>
    /// <param name="func">解除の対象となる呼び出す関数</param>
    public void Detach( Beat.Type type, Callback func ) {
        int index = (int)type;
        if( index < Beat.TypeNum ) {
            // Removing the last function leaves the slot null, which Update then skips.
            this.callbacks[index] -= func;
        }
    }

    /// <summary>
    /// クオンタイザの更新
    /// </summary>
    public virtual void Update() {
        for( int i = 0; i < Beat.TypeNum; ++i ) {
            Beat.Type type = (Beat.Type)i;
            if( this.callbacks[i] != null && tempo.IsBeat( type ) ) {
                this.callbacks[i]( type, tempo );
            }
        }
    }
}

/// <summary>
/// クオンタイザワンショット
/// </summary>
public class QuantizerOneShot : Quantizer {

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="tempo">テンポ</param>
    public QuantizerOneShot( Tempo tempo ) : base( tempo ) { }

    /// <summary>
    /// クオンタイザの更新
    /// </summary>
    public override void Update() {
        for( int i = 0; i < Beat.TypeNum; ++i ) {
            Beat.Type type = (Beat.Type)i;
            if( this.callbacks[i] != null && tempo.IsBeat( type ) ) {
                this.callbacks[i]( type, tempo );
                // The slot is cleared after invoking, so each chain fires on one beat only; a
                // callback re-attached to the same type from inside the call is dropped here.
                this.callbacks[i] = null;
            }
        }
    }
}
