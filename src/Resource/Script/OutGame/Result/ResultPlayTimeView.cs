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

		timeText.text = new DateTime (0).Add (GameInfomationManager.GetPlayTimeSpan ()).ToString ("mm:ss");
	}
}
