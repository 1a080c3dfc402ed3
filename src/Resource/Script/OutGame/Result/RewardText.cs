/*
 * Slides a reward text line across the screen. Initialize places it at x 1000 and sets its text.
 * SlideIn moves it left by moveSpeed each frame until it snaps to x 0, then shows the lumi icon if
 * that was asked for. SlideOut keeps moving it left until x reaches -1000. Both coroutines wait
 * waitTime first and must be started by the caller.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RewardText : MonoBehaviour 
{
	[SerializeField]
	private Text text;

	[SerializeField]
	private GameObject lumi;

	private bool isLumi;

	private Vector2 initLocalPosition = new Vector2(1000.0f,0.0f);

	private Vector2 endLocalPosition = new Vector2(-1000.0f,0.0f);


	public void Initialize( string text, bool isLumi  )
	{
		transform.localPosition = new Vector2( initLocalPosition.x, transform.localPosition.y );
		this.text.text = text;
		lumi.SetActive( false );
		this.isLumi = isLumi;
	}

	public IEnumerator SlideIn( float waitTime, float moveSpeed )
	{
		yield return new WaitForSeconds( waitTime );
		while( true )
		{
			yield return null;
			transform.localPosition = new Vector2( transform.localPosition.x - moveSpeed, transform.localPosition.y );
			if( transform.localPosition.x <= 0 )
			{
				transform.localPosition = new Vector2( 0, transform.localPosition.y );
				// The icon is shown only on arrival, so it does not travel with the sliding text.
				lumi.SetActive( isLumi );
				yield break;
			}
		}

	}
	public IEnumerator SlideOut( float waitTime, float moveSpeed )
	{
		yield return new WaitForSeconds( waitTime );
		while( true )
		{
			yield return null;
			transform.localPosition = new Vector2( transform.localPosition.x - moveSpeed, transform.localPosition.y );
			if( transform.localPosition.x <= endLocalPosition.x )
			{
				yield break;
			}
		}
	}
}
