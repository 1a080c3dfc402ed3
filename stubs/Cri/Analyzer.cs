// Stand-in for CRI ADX2 (CriWare): the output analyzer of a player. No audio is rendered here, so the
// spectrum it reads back is silence (every band 0).
using System;

public class CriAtomExPlayerOutputAnalyzer : IDisposable
{
	public enum Type { SpectrumAnalyzer }

	public struct Config
	{
		public int numSpectrumAnalyzerBands;
		public Config(int numSpectrumAnalyzerBands) { this.numSpectrumAnalyzerBands = numSpectrumAnalyzerBands; }
	}

	readonly int bands;
	CriAtomExPlayer player;

	public CriAtomExPlayerOutputAnalyzer(Type[] types, Config[] configs = null)
	{
		bands = configs != null && configs.Length > 0 ? configs[0].numSpectrumAnalyzerBands : 8;
	}

	public void AttachExPlayer(CriAtomExPlayer player) { this.player = player; }
	public void DetachExPlayer() { player = null; }

	/// <summary>Levels of the bands: 0 (silence).</summary>
	public void GetSpectrumLevels(ref float[] levels)
	{
		if (levels == null) levels = new float[bands];
		else Array.Clear(levels, 0, levels.Length);
	}

	public void Dispose() { player = null; }
}
