using UnityEngine;

public class ScoreParameter
{
	private int basicPosint = 0;

	public ScoreParameter()
	{
	}

	public void InitializeParameter(int avatarId, int lumiCount)
	{
		// The cast truncates toward zero, e.g. avatar score 10 with 3 lumi gives 11.5, stored as
		// 11.
		this.basicPosint = (int)(AvatarManager.GetAvatarScore(avatarId) + GetLumiScoreFactor(lumiCount));
		// Any positive test score replaces the computed value; zero or negative keeps it.
		if (SandBox.testBaseScore > 0)
		{
			this.basicPosint = SandBox.testBaseScore;
		}

	}

	/// <summary>
	/// 基本点を取得
	/// </summary>
	/// <returns></returns>
	public int GetBasicPoint()
	{
		return basicPosint;
	}

	/// <summary>
	/// ハーフサイズボーナスを取得
	/// </summary>
	/// <returns></returns>
	public int GetHalfSquarePoint()
	{
		return 20;
	}

	/// <summary>
	/// はいては落としボーナスを取得
	/// </summary>
	/// <returns></returns>
	public int GetSwipeFallPoint()
	{
		return 1;
	}

	/// <summary>
	/// オールクリアボーナスを取得
	/// </summary>
	/// <returns></returns>
	public int GetAllClearBonusPoint()
	{
		return 10000;
	}

	/// <summary>
	/// ユニカラーボーナスを取得
	/// </summary>
	/// <returns></returns>
	public int GetUniColorBounusPoint()
	{
		return 1000;
	}

	/// <summary>
	/// ルミボーナス
	/// </summary>
	/// <returns></returns>
	private float GetLumiScoreFactor( int lumiCount )
	{
		// Each lumi adds half a point.
		return (float)lumiCount * 0.5f;
	}
}
