/*
 * Manages a fixed set of RewardText labels for the lumi reward pages. Initialize fills labels in
 * order from a list and hides the surplus. SlideIn and SlideOut start one coroutine per label,
 * each delayed waitTime more than the one before. SlideStop stops the coroutines from the latest
 * slide.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

//スキン・アバター報酬獲得時に表示するシーンのUI
public class UIRewardText : MonoBehaviour
{
	[SerializeField] private List<RewardText> rewardTextList;
	[SerializeField] private float waitTime = 0.1f;
	[SerializeField] private float moveSpeed = 30;
	private List<Coroutine> slideCoroutineList = new List<Coroutine>();

	/** ラベルの初期化 */
	public void Initialize( List<string> list )
	{
		//渡されているものがなければ非活性化
		for ( int i = 0; i < rewardTextList.Count; i++ )
		{
			if ( list.Count <= i )
			{
				rewardTextList[i].gameObject.SetActive( false );
			}
			else
			{
				rewardTextList[i].gameObject.SetActive( true );
				rewardTextList[i].Initialize( list[i] , true );
			}
		}
	}

	public void SlideIn()
	{
		// Clearing drops the handles of earlier slides, so SlideStop only stops the most recent
		// batch.
		slideCoroutineList.Clear();
		// Delays grow by waitTime per label; with the default 0.1 and four labels they start after
		// 0, 0.1, 0.2 and 0.3 seconds, and hidden labels get a coroutine too.
		float wait = 0;
		foreach ( RewardText rewardText in rewardTextList )
		{
			slideCoroutineList.Add( StartCoroutine( rewardText.SlideIn( wait , moveSpeed ) ) );
			wait += waitTime;
		}
	}
	public void SlideOut()
	{
		slideCoroutineList.Clear();
		float wait = 0;
		foreach ( RewardText rewardText in rewardTextList )
		{
			slideCoroutineList.Add( StartCoroutine( rewardText.SlideOut( wait , moveSpeed ) ) );
			wait += waitTime;
		}
	}
	public void SlideStop()
	{
		foreach ( Coroutine coroutine in slideCoroutineList )
		{
			StopCoroutine( coroutine );
		}
	}
}
