/*
 * Plays the intro animation once, waiting for the length of layer 0's current state. After that,
 * Tutorial mode destroys itself, while Download mode stays until tapped after ActiveTaps is set,
 * and shows the tap text once both conditions hold.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// イントロ演出
/// </summary>
public class IntroPrefab : MonoBehaviour
{
	public enum eMode
	{
		Download,
		Tutorial,
	}

	[SerializeField]
	private Text TapOKText;

	/// <summary>
	/// 一度再生し終わったか
	/// </summary>
	private bool onePlayed;

	public bool ActiveTaps
	{
		get;
		set;
	}

	public eMode Mode
	{
		get;
		set;
	}

	private void Start()
	{
		ActiveTaps = false;
		Animator animator = GetComponent<Animator>();
		AnimatorStateInfo state = animator.GetCurrentAnimatorStateInfo(0);
		StartCoroutine(IEWaitIntroPlay(state.length));
	}

	private void Update()
	{
		if (ActiveTaps && onePlayed && Mode == eMode.Download)
		{
			TapOKText.gameObject.SetActive(true);
		}
	}

	private IEnumerator IEWaitIntroPlay(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		onePlayed = true;

		switch (Mode)
		{
			case eMode.Download:
				break;
			case eMode.Tutorial:
				Destroy(gameObject);
				break;
		}
	}

	public void OnTap()
	{
		// In Tutorial mode any tap closes it at once, even mid-animation.
		if ((!onePlayed || !ActiveTaps) && Mode == eMode.Download)
		{
			return;
		}
		Destroy(gameObject);
	}
}
