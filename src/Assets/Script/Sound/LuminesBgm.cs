/*
 * Plays background music through a CriAtomSource and keeps a Tempo in step with it. SetCue picks a
 * registered cue sheet and reads the BPM from the first cue's user data, which creates the tempo.
 * After that, Update passes the playback time to the tempo each frame. The play methods store the
 * playback handle, and Update, Stop, GetPlayCueId and the block jumps read the handle from the
 * latest play call. Quantizers are built from the current tempo.
 */
using UnityEngine;

/// <summary>
/// ルミネスBGM
/// </summary>
public class LuminesBgm : MonoBehaviour
{
    /// <summary>
    /// 基本のキュー名
    /// </summary>
    public static string DefaultCueName = "bgm";

    /// <summary>
    /// キューシート
    /// </summary>
    public CriAtomCueSheet cueSheet { get; private set; }

    /// <summary>
    /// 再生状態
    /// </summary>
	public CriAtomExPlayback playback { get; private set; }

    /// <summary>
    /// キュー情報
    /// </summary>
    public CriAtomEx.CueInfo info { get; private set; }

    /// <summary>
    /// オーディオ
    /// </summary>
    [SerializeField]
    CriAtomSource src;
    public CriAtomSource AtomSrc
    {
        get { return src; }
    }

    /// <summary>
    /// BPM
    /// </summary>
    public uint bpm
    {
        get { return tempo.bpm; }
    }

    /// <summary>
    /// 拍子情報
    /// </summary>
    public Tempo tempo { get; private set; }

    /// <summary>
    /// キューシート名からキューを設定する
    /// </summary>
    public void SetCue(string cueSheetName)
    {
        var cueSheet = CriAtom.GetCueSheet(cueSheetName);
        this.cueSheet = cueSheet;
        // The source refers to the cue sheet by name, while the looked-up sheet object is kept for
        // its cue list.
        src.cueSheet = cueSheetName;

		var list = cueSheet.acb.GetCueInfoList();
		this.info = list[0];
        // The first cue's userData must hold the BPM as unsigned integer text, because uint.Parse
        // throws otherwise.
        var bpm = uint.Parse(info.userData);
        tempo = new Tempo(bpm);
    }

    public void Update()
    {
        if (tempo != null)
        {

			float playTime = playback.GetTime ();
			// The playback time is divided by 1000 so that Tempo receives seconds, the unit its
			// beat lengths use.
			tempo.Update (playTime / 1000);
        }
    }
		
	public void Play()
	{
		this.src.cueName = DefaultCueName;
		playback = this.src.Play();
	}

    public void PlayByCueId(BgmType.eBgmType id)
    {
        playback = this.src.Play((int)id);
    }

    public void PlayByCueId(int id)
    {
        playback = this.src.Play(id);
    }

    public int GetPlayCueId()
    {
        return (int)playback.id;
    }

	public void Stop()
	{
		this.src.Stop();
		// Both the source and the stored playback are stopped.
		playback.Stop();
	}

	public void Pause(bool isPause)
	{
		this.src.Pause(isPause);
	}

    public bool IsPaused()
    {
        return src.IsPaused();
    }

    /// <summary>
    /// 音量を更新
    /// </summary>
    public void SetVolme()
    {
        src.volume = UserSettings.data.bgmVolume;
    }

	/// <summary>
	/// キューシートの次ブロック先頭に移動
	/// </summary>
    /// <returns>移動したブロック番号</returns>
	public int NextBlock()
	{
		var currentBlock = playback.GetCurrentBlockIndex();
		// The index wraps past the last block to 0. For example, with 4 blocks, block 3 gives 0.
		// In that case no next block is set, so playback is not redirected, but 0 is still
		// returned.
		var nextBlock = (currentBlock + 1) % info.numBlocks;
		if (nextBlock == 0) return nextBlock;

		this.playback.SetNextBlockIndex(nextBlock);
		return nextBlock;
	}

	/// <summary>
	/// キューシートのブロック先頭に移動
	/// </summary>
	public void MoveBlock(int idx)
	{
		// Indices at or beyond the block count are ignored; negative indices are not checked here.
		if (info.numBlocks <= idx) return; // 無い時はスルー

		this.playback.SetNextBlockIndex(idx);
	}

    /// <summary>
    /// 再生中のBPMから四分音符単位で鳴らせるQuantizerを返す
    /// </summary>
    /// <returns>Quantizer</returns>
    public Quantizer GenerateQuantizer()
    {
		return new Quantizer(tempo);
	}

    /// <summary>
    /// 再生中のBPMから四分音符ワンショット単位で鳴らせるQuantizerを返す
    /// </summary>
    /// <returns>OneShotQuantizer</returns>
	public Quantizer GenerateQuantizerOneShot()
	{
		return new QuantizerOneShot(tempo);
	}
}
