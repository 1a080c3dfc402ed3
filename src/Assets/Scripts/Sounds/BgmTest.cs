/*
 * Debug screen for BGM playback: it loads test cue sheets and shows per-beat-type phase, counts
 * and flags, play time, block position and an eight-band spectrum. It plays sound effects directly
 * or on a chosen beat through a quantizer. OnPlay must run before OnPlaySeCallback, since it
 * creates the quantizer and passes the BGM tempo to the SE player.
 */
using UnityEngine;
using UnityEngine.UI;

public class BgmTest : MonoBehaviour {
    public Text txtBlk;
	public Text txtTime;
	public Text txtBpm;
	public Slider[] sld;
	public Text[] cnts;
	public Text[] flgs;
	public static int bands = 8;
	public Slider[] specs;
	public Dropdown acb;
	public Dropdown seIds;
	public Dropdown seBeats;

	[SerializeField] private LuminesBgm bgm;
	[SerializeField] private LuminesSe	se;
	
	public Quantizer q;

	CriAtomExPlayerOutputAnalyzer analyzer;
	float[] levels;

	void Awake() {
		LuminesSound.Load("Automations","Test/Automations");
		LuminesSound.Load("OutOfTheBlue","Test/OutOfTheBlue");
		LuminesSound.Load("IndiaSE","IndiaSE");
		PrepareSpectrumAnalyzer();
	}

	void PrepareSpectrumAnalyzer() {
		analyzer = new CriAtomExPlayerOutputAnalyzer(
			new CriAtomExPlayerOutputAnalyzer.Type[]{
				CriAtomExPlayerOutputAnalyzer.Type.SpectrumAnalyzer
			},
			new CriAtomExPlayerOutputAnalyzer.Config[]{
				new CriAtomExPlayerOutputAnalyzer.Config(bands)
			}
		);
		levels              = new float[bands];
		analyzer.AttachExPlayer(bgm.AtomSrc.player);
	}

	void UpdateSpectrumAnalyzer() {
		analyzer.GetSpectrumLevels(ref levels);

		for (int i = 0; i < bands; ++i)
		{
			// Converts level to decibels and maps -96 dB to 0; level 1 gives ratio 0.64, level
			// 0.001 gives 0.24, and level 0 gives negative infinity, clamped to 0.
			float db = 20f * Mathf.Log10(levels[i]);
			float ratio = (db + 96f) / 150f;
			if (ratio < 0) ratio = 0.0f;
			specs[i].value = ratio;
		}
	}

	void Update() {
		if (q != null) q.Update();
		if (bgm.tempo != null) {
			for (var t = 0; t < Beat.TypeNum; ++t) {
				var unitSec = bgm.tempo.UnitSec((Beat.Type)t);
				// Fraction of the current beat elapsed; with playSec 2.3 and unitSec 0.5 the
				// remainder 0.3 gives 0.6.
				sld[t].value  = (bgm.tempo.playSec % unitSec) / unitSec;
				cnts[t].text  = string.Format("{0}", bgm.tempo.BeatCount((Beat.Type)t));
				flgs[t].text  = string.Format("{0}", System.Convert.ToInt32(bgm.tempo.IsBeat((Beat.Type)t)));
			} 
			txtBpm.text  = string.Format("bpm: {0}", bgm.bpm);
		}

		txtTime.text = string.Format("msec: {0}", bgm.playback.GetTime());
		txtBlk.text = string.Format("{0} / {1}", bgm.playback.GetCurrentBlockIndex(), bgm.info.numBlocks);
		UpdateSpectrumAnalyzer();
	}

	void OnDestroy() {
		if (bgm.AtomSrc != null)
		{
			analyzer.DetachExPlayer();
		}
		analyzer.Dispose();
	}

	public void OnNextBlock() {
		bgm.NextBlock();
	}

	public void OnPlaySe() {
		var cueName = seIds.options[seIds.value].text;
		se.Play(int.Parse(cueName));
	}

	public void OnPlaySeCallback() {
		var type = seBeats.options[seBeats.value].text;
		// The dropdown is read when the beat fires, not when the callback is attached.
		q.Attach((Beat.Type)int.Parse(type), (t, tp) => {
			var cueName = seIds.options[seIds.value].text;
			se.Play(int.Parse(cueName));
		});
	}

	public void OnPlay() {
		bgm.Stop();
		string bgmName = acb.options[acb.value].text;
		bgm.SetCue(bgmName);

		// A new quantizer replaces the old one, so callbacks attached before this call are no
		// longer driven by Update.
		q = bgm.GenerateQuantizerOneShot();
		se.SetTempo(bgm.tempo);
		se.SetCue("IndiaSE");

		bgm.Play();
	}

	public void OnStop() {
		bgm.Stop();
	}
}
