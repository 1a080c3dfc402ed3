/*
 * Singleton front end for BGM and SE playback that loads CRI cue sheets, drives beat-synchronised
 * callbacks and links sequencer events to a background skin animation. Static methods all go
 * through the single Instance. In game the setup order is SetBgSkin, then InitializeInGame (skin
 * cue sheets and SoundSequenceHandler hookup), optionally SetSpectrumAnalayzer, then PlayBgm,
 * which builds a fresh Quantizer from the BGM tempo. Each frame Update ticks that Quantizer, whose
 * Bar and Beat4 ticks feed QuantizeBar, Quantize2Bar and Quantize8Beats, which raise the
 * subscriber events. Sequencer clip_on events arrive through AnimationSequencer, and ResetEvent
 * clears subscribers and counters and defers analyzer disposal until the BGM player reports Stop.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

/// <summary>
/// サウンドマネージャ
/// </summary>
[RequireComponent( typeof( SoundSequenceHandler ) )]
public class PlaySoundManager : SingletonMonoBehaviour<PlaySoundManager>
{
	/// <summary>
	/// BGM
	/// </summary>
	[SerializeField]
	private LuminesBgm bgm;

	/// <summary>
	/// SE
	/// </summary>
	[SerializeField]
	private LuminesSe se;

	/// <summary>
	/// スキンオブジェ
	/// </summary>
	[SerializeField]
	private GameObject skin;

	/// <summary>
	/// サウンドシーケンスハンドラ
	/// </summary>
	[SerializeField]
	private SoundSequenceHandler soundSequenceHandler;

	/// <summary>
	/// アニメータ
	/// </summary>
	private Animator animator;

	/// <summary>
	/// クオンタイザ
	/// </summary>
	private Quantizer quantizer;

	/// <summary>
	/// かけるBGMの名前
	/// </summary>
	private string bgmName;

	/// <summary>
	/// かけるSEの名前
	/// </summary>
	private string seName;

	/// <summary>
	/// 今のアニメーションステート名
	/// </summary>
	private string currentAnimName;

	/// <summary>
	/// カウント
	/// </summary>
	private int count;

	/// <summary>
	/// ビートカウント
	/// </summary>
	private int beatCount;

	/// <summary>
	/// 偶奇
	/// </summary>
	private bool isEven;

	/// <summary>
	/// スペクトラムに使うスライダー
	/// </summary>
	[SerializeField]
	private Slider[] spectrum;

	/// <summary>
	/// リセットフラグ
	/// </summary>
	private bool resetFlag;

	/// <summary>
	/// アナライザ
	/// </summary>
	private CriAtomExPlayerOutputAnalyzer analyzer;

	/// <summary>
	/// レベル
	/// </summary>
	private float[] levels;

	/// <summary>
	// 現在のシーケンス
	/// </summary>
	private int currentSequence = -1;

	/// <summary>
	/// 1回目かどうか
	/// </summary>
	private bool first = true;

	/// <summary>
	/// タイマー
	/// </summary>
	private float timer;

	/// <summary>
	/// デバッグモード
	/// </summary>
	[SerializeField]
	[Header( "testモード" )]
	private bool testFlag;

	/// <summary>
	/// テスト用BGMの名前
	/// </summary>
	[Header( "かけたいBGM名" )]
	[SerializeField]
	private string testBgmName = "tr";

	/// <summary>
	/// テスト用SEの名前
	/// </summary>
	[Header( "かけたいSE名" )]
	[SerializeField]
	private string testSeName = "Stage1";

	/// <summary>
	/// 2小節クオンタイズイベント
	/// </summary>
	private event Action EvQuantize2Bar;

	/// <summary>
	/// 2小節クオンタイズイベントアバター
	/// </summary>
	private event Action EvQuantize2BarAvatar;

	/// <summary>
	/// 1小節クオンタイズイベント
	/// </summary>
	private event Action<bool> EvQuantizeBar;

	/// <summary>
	/// 8ビートクオンタイズイベント
	/// </summary>
	private event Action EvQuantize8Beats;

	/// <summary>
	/// シーケンス開始イベント
	/// </summary>
	private event Action EvSequenceStart;

	/// <summary>
	/// 2小節ごとに呼ばれるAction型変数を登録します。
	/// </summary>
	/// <param name="action">コールバック関数</param>
	public static void AddQuantize2Bar( Action callBack )
	{
		// Subscribers pile up until ResetEvent nulls the event, because this event has no matching
		// remove method.
		PlaySoundManager.Instance.EvQuantize2Bar += callBack;
	}

	/// <summary>
	/// 2小節ごとに呼ばれるAction型変数を登録します(アバター用)
	/// </summary>
	/// <param name="action">コールバックメソッド</param>
	public static void AddQuantize2BarAvatar( Action callBack )
	{
		// The avatar event fires on the first bar after PlayBgm and afterwards together with
		// EvQuantize2Bar; Quantize2Bar traces the bar pattern.
		PlaySoundManager.Instance.EvQuantize2BarAvatar += callBack;
	}

	/// <summary>
	/// 2小節ごとに呼ばれるAction型変数を解放します(アバター用)
	/// </summary>
	/// <param name="action">コールバックメソッド</param>
	public static void RemoveQuantize2BarAvatar( Action callBack )
	{
		PlaySoundManager.Instance.EvQuantize2BarAvatar -= callBack;
	}

	/// <summary>
	/// 1小節ごとに呼ばれるAction型変数を登録します。
	/// </summary>
	/// <param name="action">コールバックメソッド</param>
	public static void AddQuantizeBar( Action<bool> callBack )
	{
		// Callbacks receive the parity flag that QuantizeBar toggles on every bar.
		PlaySoundManager.Instance.EvQuantizeBar += callBack;
	}

	/// <summary>
	/// 8ビートごとに呼ばれるAction型変数を登録します。
	/// </summary>
	/// <param name="action">コールバックメソッド</param>
	public static void AddQuantize8Beats( Action callBack )
	{
		PlaySoundManager.Instance.EvQuantize8Beats += callBack;
	}

	/// <summary>
	/// シーケンスが始まった時に呼ばれるAction型変数を登録します。
	/// </summary>
	/// <param name="action">コールバックメソッド</param>
	public static void AddSequenceStart( Action callBack )
	{
		// Raised by AnimationSequencer for each clip_on event from the BGM sequence.
		PlaySoundManager.Instance.EvSequenceStart += callBack;
	}

	/// <summary>
	/// シーケンスが始まった時に呼ばれるAction型変数を解放します。
	/// </summary>
	/// <param name="action">コールバックメソッド</param>
	public static void RemoveSequenceStart( Action callBack )
	{
		PlaySoundManager.Instance.EvSequenceStart -= callBack;
	}

	/// <summary>
	/// 開始時
	/// </summary>
	private void Awake()
	{
		// Loads and assigns the out-game cue sheets, so bgm and se have a cue sheet before any
		// in-game setup runs.
		Initialize();
		bgm.SetVolme();
		se.SetVolme();
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public static void Initialize()
	{
		SetCueSheetName( "BgmOutGame", "SeOutGame" );
		SetBgmVolum();
		SetSeVolum();
	}

	/// <summary>
	/// キューシート名のセット
	/// </summary>
	public static void SetCueSheetName( string bgmCueSheet, string seCueSheet )
	{
		// Each sheet is registered under its own name and loaded from the BGM/ or SE/ path, then
		// assigned to the bgm and se players.
		LuminesSound.Load( bgmCueSheet, "BGM/" + bgmCueSheet );
		LuminesSound.Load( seCueSheet, "SE/" + seCueSheet );
		SetCue( bgmCueSheet, seCueSheet );
	}

	/// <summary>
	/// キューシート名のセット(BGMのみ)
	/// </summary>
	/// <param name="bgmCueSheet">BGM名</param>
	/// <param name="isIntro">イントロフォルダから参照する</param>
	public static void SetBgmCue( string bgmCueSheet, bool isIntro = false )
	{
		// Intro tracks load from the INTRO/ path instead of BGM/; the SE cue sheet is left
		// unchanged.
		if( isIntro )
		{
			LuminesSound.Load( bgmCueSheet, "INTRO/" + bgmCueSheet );
		}
		else
		{
			LuminesSound.Load( bgmCueSheet, "BGM/" + bgmCueSheet );
		}
		PlaySoundManager.Instance.bgm.SetCue( bgmCueSheet );
	}
	/// <summary>
	/// キューシートのセット
	/// </summary>
	private static void SetCue( string bgmCueSheet, string seCueSheet )
	{
		PlaySoundManager.Instance.bgm.SetCue( bgmCueSheet );
		PlaySoundManager.Instance.se.SetCue( seCueSheet );
	}

	/// <summary>
	/// アウトゲーム用の設定をする
	/// </summary>
	public static void OutGameSetCue()
	{
		SetCue( "BgmOutGame", "SeOutGame" );
	}

	/// <summary>
	/// アウトゲームのSE用の設定をする
	/// </summary>
	public static void SetOutGameSe()
	{
		string outGameSeName = "SeOutGame";
		LuminesSound.Load( outGameSeName, "SE/" + outGameSeName );
		PlaySoundManager.Instance.se.SetCue( outGameSeName );
	}

	/// <summary>
	/// BGMを再生する
	/// </summary>
	public static void PlayBgm()
	{
		// Restarting playback resets the 2-bar state, so the next bar counts as the first one
		// again; isEven and beatCount keep their values.
		PlaySoundManager.Instance.bgm.Stop();
		PlaySoundManager.Instance.first = true;
		PlaySoundManager.Instance.count = 0;
		// Re-assigns whichever cue sheets were set last, whether by SetSkinMusic, SetBgmCue or
		// test mode.
		SetCue( PlaySoundManager.Instance.bgm.cueSheet.name, PlaySoundManager.Instance.se.cueSheet.name );
		// Drops the previous quantizer's callbacks before a new one is built from the current BGM
		// tempo.
		DetachQuantizer();
		PlaySoundManager.Instance.quantizer = PlaySoundManager.Instance.bgm.GenerateQuantizer();
		// Both bar handlers share the Bar slot of one multicast delegate, so on each bar
		// Quantize2Bar runs before QuantizeBar, in attach order.
		PlaySoundManager.Instance.quantizer.Attach( Beat.Type.Bar, Quantize2Bar );
		PlaySoundManager.Instance.quantizer.Attach( Beat.Type.Bar, QuantizeBar );
		PlaySoundManager.Instance.quantizer.Attach( Beat.Type.Beat4, Quantize8Beats );
		// SE playback is given the same tempo object as the BGM.
		PlaySoundManager.Instance.se.SetTempo( PlaySoundManager.Instance.bgm.tempo );
		// Sequencer event counts restart for each playback, so the callTimes passed to
		// AnimationSequencer count from 1 again.
		PlaySoundManager.Instance.soundSequenceHandler.ClearCounts();
		// Animator speed scales with tempo relative to 120 BPM: 150 BPM gives 1.25 and 90 BPM
		// gives 0.75. The animator must already be set by SetBgSkin.
		PlaySoundManager.Instance.animator.speed = ( ( float )PlaySoundManager.Instance.bgm.bpm / 120f );

		PlaySoundManager.Instance.bgm.Play();
	}

	/// <summary>
	/// 指定したBGMを再生します。
	/// この関数は、カテゴリシートのCueIdと、cueSheetとして指定したアサインファイルが依存するcriwareのシートCueIdが同じであることを想定しています
	/// </summary>
	/// <param name="cueId">再生するBGM（BgmMaster.xlsx参照）</param>
	public static void PlayBgmByCueId( BgmType.eBgmType cueId )
	{
		// Unlike PlayBgm, these overloads only switch the cue; the quantizer, counters and
		// animator speed are not touched.
		PlaySoundManager.Instance.bgm.Stop();
		PlaySoundManager.Instance.bgm.PlayByCueId( cueId );
	}

	public static void PlayBgmByCueId( int cueId )
	{
		PlaySoundManager.Instance.bgm.Stop();
		PlaySoundManager.Instance.bgm.PlayByCueId( cueId );
	}

	/// <summary>
	/// アウトゲームのSEを再生する
	/// </summary>
	/// <param name="cueId">再生するSE（SeType.xlsx参照）</param>
	public static void PlayOutGameSe( SeType.eOutGameId cueId )
	{
		PlaySoundManager.Instance.se.Play( ( int )cueId );
	}

	/// <summary>
	/// 再生中のBGMを取得します。
	/// </summary>
	/// <returns>再生中のBGMの名前</returns>
	public static string GetPlayBgmName()
	{
		// Returns the cue sheet name held by the atom source, not the name of a single cue.
		return PlaySoundManager.Instance.bgm.AtomSrc.cueSheet;
	}

	/// <summary>
	/// BGMを停止する
	/// </summary>
	public static void StopBgm()
	{
		PlaySoundManager.Instance.bgm.Stop();
		// Stops both the bgm wrapper and its underlying CRI player directly.
		PlaySoundManager.Instance.bgm.AtomSrc.player.Stop();
	}

	/// <summary>
	/// SEを停止する
	/// </summary>
	public static void StopSe()
	{
		PlaySoundManager.Instance.se.Stop();
	}

	/// <summary>
	/// BGMをポーズする
	/// </summary>
	public static void Pause()
	{
		PlaySoundManager.Instance.bgm.Pause( true );
	}

	/// <summary>
	/// BGMをポーズから戻す
	/// </summary>
	public static void Resume()
	{
		PlaySoundManager.Instance.bgm.Pause( false );
	}

	/// <summary>
	/// ポーズ中かどうかを調べます
	/// </summary>
	/// <returns>ポーズ中かどうか</returns>
	public static bool IsPaused()
	{
		return PlaySoundManager.Instance.bgm.IsPaused();
	}

	/// <summary>
	/// BPMを取得します。
	/// </summary>
	/// <remarks>
	/// 取得できるのは、クオンタイザに設定したキューシートから読み取った値になります。
	/// つまり、アウトゲームでまだクオンタイザを生成していない際はアウトゲームBGMキューシートからBPMを取得して返し、
	/// InGame再生時にはインゲームに設定したキューシートから返します。
	/// </remarks>
	/// <returns>BPM</returns>
	public static uint GetBpm()
	{
		return PlaySoundManager.Instance.bgm.tempo.bpm;
	}

	/// <summary>
	/// BGMのステータスを取得
	/// </summary>
	public static CriAtomExPlayer.Status GetBgmStatus()
	{
		return PlaySoundManager.Instance.bgm.AtomSrc.player.GetStatus();
	}

	/// <summary>
	/// それぞれの音量をセット
	/// </summary>
	public static void SetVolum()
	{
		SetBgmVolum();
		SetSeVolum();
	}

	/// <summary>
	/// BGMの音量をセット
	/// </summary>
	public static void SetBgmVolum()
	{
		PlaySoundManager.Instance.bgm.SetVolme();
	}

	/// <summary>
	/// SEの音量をセット
	/// </summary>
	public static void SetSeVolum()
	{
		PlaySoundManager.Instance.se.SetVolme();
	}

	/// <summary>
	/// ゲーム用のサウンドの初期化
	/// </summary>
	public static void InitializeInGame( int skinId )
	{
		SetSkinMusic( skinId );
		// Test mode replaces the skin's cue sheets with the names set in the Inspector.
		if( PlaySoundManager.Instance.testFlag )
		{
			LuminesSound.Load( PlaySoundManager.Instance.testBgmName, PlaySoundManager.Instance.testBgmName );
			LuminesSound.Load( PlaySoundManager.Instance.testSeName, PlaySoundManager.Instance.testSeName );
			SetCueSheetName( PlaySoundManager.Instance.testBgmName, PlaySoundManager.Instance.testSeName );
		}
		// RequireComponent guarantees this component exists. Initialize resets every event slot to
		// NoAction and registers the CRI sequencer callback, after which only AnimationSequencer
		// is attached, to clip_on.
		PlaySoundManager.Instance.soundSequenceHandler = PlaySoundManager.Instance.GetComponent<SoundSequenceHandler>();
		PlaySoundManager.Instance.soundSequenceHandler.Initialize();
		PlaySoundManager.Instance.soundSequenceHandler.Attach( SoundSequenceHandler.eEventId.clip_on, AnimationSequencer );
	}

	/// <summary>
	/// スペクトラムアナライザの初期化
	/// </summary>
	/// <param name="spectrum">スライダースペクトラム</param>
	public static void SetSpectrumAnalayzer( Slider[] spectrum )
	{
		PlaySoundManager.Instance.spectrum = spectrum;
		// One spectrum band per slider: the config asks for spectrum.Length bands and levels is
		// sized to match, so UpdateSpectrumAnalyzer can index both arrays with the same i.
		PlaySoundManager.Instance.analyzer = new CriAtomExPlayerOutputAnalyzer( new CriAtomExPlayerOutputAnalyzer.Type[] {
			CriAtomExPlayerOutputAnalyzer.Type.SpectrumAnalyzer
		}, new CriAtomExPlayerOutputAnalyzer.Config[] {
			new CriAtomExPlayerOutputAnalyzer.Config( PlaySoundManager.Instance.spectrum.Length )
		} );
		PlaySoundManager.Instance.levels = new float[PlaySoundManager.Instance.spectrum.Length];
		// The analyzer reads the BGM player's output; from here on Update polls it every frame.
		PlaySoundManager.Instance.analyzer.AttachExPlayer( PlaySoundManager.Instance.bgm.AtomSrc.player );
	}

	/// <summary>
	/// スキンのサウンドをセットする
	/// </summary>
	/// <param name="skinId">スキンのID</param>
	public static void SetSkinMusic( int skinId )
	{
		var skinBgmData = SkinManager.GetSkin( skinId );

		// The skin's BgmId and SeId are mapped through the sound master to cue sheet names, which
		// SetCueSheetName then loads.
		PlaySoundManager.Instance.bgmName = SoundManager.GetSoundName( skinBgmData.BgmId );
		PlaySoundManager.Instance.seName = SoundManager.GetSoundName( skinBgmData.SeId );
		SetCueSheetName( PlaySoundManager.Instance.bgmName, PlaySoundManager.Instance.seName );
	}

	/// <summary>
	/// サウンドの為に背景のアニメータコンポを取る
	/// </summary>
	/// <param name="skin">スキンのオブジェ</param>
	public static void SetBgSkin( GameObject skin )
	{
		PlaySoundManager.Instance.animator = skin.GetComponent<Animator>();
		RuntimeAnimatorController ac = PlaySoundManager.Instance.animator.runtimeAnimatorController;
		// Seeding with the first clip's name means AnimationSequencer plays no level-up SE when
		// that clip is the first one the sequence requests.
		PlaySoundManager.Instance.currentAnimName = ac.animationClips[0].name; //アクティベートの順番と違う時は[0]だとバグる
	}

	/// <summary>
	/// インゲーム用のSE再生
	/// </summary>
	/// <param name="cueId">SE名</param>
	/// <param name="type">タイプ</param>
	public static void PlayInGameSe( SeType.eInGameId cueId, Beat.Type type )
	{
		PlaySoundManager.Instance.se.PlayOnBeat( ( int )cueId, type );
	}

	/// <summary>
	/// インゲーム用のSE再生(クオンタイズ無し)
	/// </summary>
	/// <param name="cueId">SE名</param>
	public static void PlayInGameSeFast( SeType.eInGameId cueId )
	{
		PlaySoundManager.Instance.se.Play( ( int )cueId );
	}

	public static void ResetSe( SeType.eInGameId cueId )
	{
		PlaySoundManager.Instance.se.Reset( ( int )cueId );
	}

	/// <summary>
	/// bgmのブロック移動
	/// </summary>
	public static void NextBgmBlock()
	{
		PlaySoundManager.Instance.bgm.NextBlock();
	}

	/// <summary>
	/// 今のブロックナンバー取得
	/// </summary>
	/// <returns>現在のサウンドシーケンスのインデックス</returns>
	public static int GetCurrentBgmBlock()
	{
		return PlaySoundManager.Instance.bgm.playback.GetCurrentBlockIndex();
	}

	/// <summary>
	/// アニメーションシーケンシャル
	/// </summary>
	public static void AnimationSequencer( SoundSequenceHandler.eEventId eId, int times, string s )
	{
		// Restarts state s on layer 0 from normalised time 0, even if it is already playing.
		PlaySoundManager.Instance.animator.Play( s, 0, 0 );

		PlaySoundManager.Instance.EvSequenceStart();

		//演出表示Lv取得
		if( PlaySoundManager.Instance.currentSequence != GetCurrentBgmBlock() )
		{
			PlaySoundManager.Instance.currentSequence = GetCurrentBgmBlock();
			EffectManager.PlaySequenceLvUpEffect();
		}

		// A level-up SE, quantised to Beat8, plays only when the requested clip differs from the
		// last one, so repeated clip_on events for the same state stay silent.
		if( PlaySoundManager.Instance.currentAnimName != s )
		{
			PlaySoundManager.Instance.currentAnimName = s;
			PlayInGameSe( SeType.eInGameId.lvup, Beat.Type.Beat8 );
		}
	}

	/// <summary>
	/// BGMの最後のブロックに移る(クリア演出時用)
	/// </summary>
	public static void MoveLastBlock()
	{
		// numBlocks is a count, so the last index is one less: 5 blocks give index 4.
		int lastBlockIndex = PlaySoundManager.Instance.bgm.info.numBlocks - 1;
		PlaySoundManager.Instance.bgm.MoveBlock( lastBlockIndex );
	}

	/// <summary>
	/// 小節ごとのクオンタイズイベント
	/// </summary>
	/// <param name="type">タイプ</param>
	/// <param name="tempo">テンポ</param>
	private static void QuantizeBar( Beat.Type type, Tempo tempo )
	{
		// Subscribers see the value before the toggle, so it alternates from whatever it last
		// held, since neither PlayBgm nor ResetEvent resets it.
		PlaySoundManager.Instance.EvQuantizeBar( PlaySoundManager.Instance.isEven );
		PlaySoundManager.Instance.isEven = PlaySoundManager.Instance.isEven? false : true;
	}

	/// <summary>
	/// 2小節ごとのクオンタイズイベント
	/// </summary>
	/// <param name="type">タイプ</param>
	/// <param name="tempo">テンポ</param>
	private static void Quantize2Bar( Beat.Type type, Tempo tempo )
	{
		// The first bar after PlayBgm or ResetEvent raises only the avatar event. After that count
		// runs 1, 2: bar 1 avatar only, bar 2 nothing, bar 3 both events, bar 4 nothing, bar 5
		// both, and so on.
		if( PlaySoundManager.Instance.first )
		{
			PlaySoundManager.Instance.first = false;
			if( PlaySoundManager.Instance.EvQuantize2BarAvatar != null )
			{
				PlaySoundManager.Instance.EvQuantize2BarAvatar();
			}
			return;
		}

		PlaySoundManager.Instance.count++;
		if( PlaySoundManager.Instance.count >= 2 )
		{
			PlaySoundManager.Instance.EvQuantize2Bar();
			if( PlaySoundManager.Instance.EvQuantize2BarAvatar != null )
			{
				PlaySoundManager.Instance.EvQuantize2BarAvatar();
			}
			PlaySoundManager.Instance.count = 0;
		}
	}

	/// <summary>
	/// 8ビートごとのクオンタイズイベント
	/// </summary>
	/// <param name="type">タイプ</param>
	/// <param name="tempo">テンポ</param>
	private static void Quantize8Beats( Beat.Type type, Tempo tempo )
	{
		// Counts Beat4 ticks; on the eighth the event fires and the counter resets, so after a
		// reset it fires on ticks 8, 16, 24.
		PlaySoundManager.Instance.beatCount++;
		if( PlaySoundManager.Instance.beatCount < 8 )
		{
			return;
		}
		if( PlaySoundManager.Instance.EvQuantize8Beats != null )
		{
			PlaySoundManager.Instance.EvQuantize8Beats();
		}
		PlaySoundManager.Instance.beatCount = 0;
	}

	// Update is called once per frame
	/// <summary>
	/// 毎フレームでのアップデート
	/// </summary>
	private void Update()
	{
		timer += Time.deltaTime;

		// Quantizer.Update checks tempo.IsBeat for each beat type and invokes the attached
		// handlers, so every beat event depends on this per-frame poll.
		if( quantizer != null )
		{
			quantizer.Update();
		}

		if( analyzer != null )
		{
			UpdateSpectrumAnalyzer();
		}

		// After ResetEvent the analyzer stays attached until the BGM player reports Stop; only
		// then is it detached and disposed.
		if( resetFlag )
		{
			if( PlaySoundManager.Instance.bgm.AtomSrc.player.GetStatus() == CriAtomExPlayer.Status.Stop )
			{
				resetFlag = false;
				analyzer.DetachExPlayer();
				analyzer.Dispose();
				analyzer = null;
			}
		}
	}

	/// <summary>
	/// スペクトラムアナラアザを更新します
	/// </summary>
	private void UpdateSpectrumAnalyzer()
	{
		// Each level is converted to decibels, shifted by 96, divided by 150, clamped at 0 and
		// multiplied by 24. Example: level 1.0 gives 0 dB, 96/150 = 0.64, slider 15.36; level 0.01
		// gives -40 dB, about 0.373, slider about 8.96; level 0 gives negative infinity, which is
		// clamped to 0.
		analyzer.GetSpectrumLevels( ref levels );
		for( int i = 0; i < spectrum.Length; ++i )
		{
			float level = 20.0f * Mathf.Log10( levels[i] );
			float value = ( level + 96.0f ) / 150.0f;
			if( value < 0 )
			{
				value = 0;
			}
			spectrum[i].value = value * 24;
		}
	}

	/// <summary>
	/// クオンタイザのデタッチ処理
	/// </summary>
	private static void DetachQuantizer()
	{
		// Removes the same three handlers PlayBgm attaches, then drops the quantizer so Update
		// stops ticking it.
		if( PlaySoundManager.Instance.quantizer != null )
		{
			PlaySoundManager.Instance.quantizer.Detach( Beat.Type.Bar, Quantize2Bar );
			PlaySoundManager.Instance.quantizer.Detach( Beat.Type.Bar, QuantizeBar );
			PlaySoundManager.Instance.quantizer.Detach( Beat.Type.Beat4, Quantize8Beats );
			PlaySoundManager.Instance.quantizer = null;
		}
	}

	/// <summary>
	/// Clears subscribers, counters and the sequence hookup. Because animator and
	/// soundSequenceHandler become null, SetBgSkin and InitializeInGame must run again before
	/// PlayBgm.
	/// </summary>
	public static void ResetEvent()
	{
		PlaySoundManager.Instance.skin = null;
		PlaySoundManager.Instance.animator = null;
		PlaySoundManager.Instance.first = true;
		PlaySoundManager.Instance.count = 0;
		PlaySoundManager.Instance.beatCount = 0;
		PlaySoundManager.Instance.currentSequence = -1;
		PlaySoundManager.Instance.EvQuantize2Bar = null;
		PlaySoundManager.Instance.EvQuantize2BarAvatar = null;
		PlaySoundManager.Instance.EvQuantizeBar = null;
		PlaySoundManager.Instance.EvSequenceStart = null;
		PlaySoundManager.Instance.EvQuantize8Beats = null;
		DetachQuantizer();
		if( PlaySoundManager.Instance.soundSequenceHandler != null )
		{
			PlaySoundManager.Instance.soundSequenceHandler.ClearCallbacks();
			PlaySoundManager.Instance.soundSequenceHandler = null;
		}
		// The analyzer is not disposed here: the player is reset and stopped, and resetFlag lets
		// Update dispose the analyzer once the player status reaches Stop.
		if( PlaySoundManager.Instance.analyzer != null )
		{
			PlaySoundManager.Instance.bgm.AtomSrc.player.ResetParameters();
			PlaySoundManager.Instance.bgm.AtomSrc.player.Stop();
			PlaySoundManager.Instance.resetFlag = true;
		}
	}

	protected override void OnDestroy()
	{
		// Update no longer runs after destruction, so the analyzer is disposed here directly
		// instead of through resetFlag.
		ResetEvent();
		if( analyzer != null )
		{
			analyzer.DetachExPlayer();
			analyzer.Dispose();
			analyzer = null;
		}
	}
}
