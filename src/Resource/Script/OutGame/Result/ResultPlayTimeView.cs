/*
 * Shows play time as total minutes and seconds, so 1 h 5 min 7 s reads 65:07.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ResultPlayTimeView : MonoBehaviour
{

	private Text timeText;

	/// <summary>
	/// 開始処理
	/// </summary>
	void Start ()
	{
		timeText = GetComponent<Text> ();

		TimeSpan playTime = GameInfomationManager.GetPlayTimeSpan ();
		timeText.text = string.Format ("{0:00}:{1:00}", (int)playTime.TotalMinutes, playTime.Seconds);
	}
}
