/*
 * Plays an opening effect for this screen. Awake flattens the object to zero height, disables the
 * light Animator and turns each hideList object edge-on around Y. Start's coroutine waits 0.2 s,
 * starts the light animation and schedules its object's destruction one second later, waits 0.5 s
 * more, grows the Y scale by 0.1 once per frame, then turns the hideList objects face-on again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ModeSelectSceneOpener : MonoBehaviour
{
	/** ライトUI */
	[SerializeField] private Animator lightAnimator;
	/** 同時に回るUIリスト */
	[SerializeField] private List<GameObject> hideList;

	void Awake()
	{
		// 事前飲みの見た目に
		lightAnimator.enabled = false;
		this.transform.localScale = new Vector3( 1 , 0 , 1 );
		// hideListはY軸周りに回っている
		foreach ( GameObject go in hideList )
		{
			go.transform.localEulerAngles = new Vector3( 0 , 90 , 0 );
		}
	}

	void Start ()
	{
		// 開けるアニメ
		StartCoroutine( CoZoomY() );
	}

	/** XYZのYのみ幅を開ける */
	private IEnumerator CoZoomY()
	{
		// 0.2待つ
		yield return new WaitForSeconds( 0.2f );

		// Lightアニメを生かす
		lightAnimator.enabled = true;
		// The delay of 1 removes the light object one second after its animation is enabled.
		Destroy( lightAnimator.gameObject , 1 );

		// シーンが出てくるまで待つ
		yield return new WaitForSeconds( 0.5f );

		// processを回す
		for ( float y = 0 ; y <= 1 ; y += 0.1f )
		{
			// processごとに
			this.transform.localScale = new Vector3( 1 , y , 1 );
			yield return null;				// 必要　Updateで回している
		}
		// Adding 0.1 as a float can stop just short of 1, so the scale is set to exactly one after
		// the loop.
		this.transform.localScale = Vector3.one;

		yield return null;
		foreach( GameObject go in hideList )
		{
			go.transform.localEulerAngles = new Vector3( 0 , 0 , 0 );
		}
	}
}
