/*
 * Fades a CanvasGroup's alpha over time. StartFadeIn turns touch on, resets alpha to 0 and fades
 * to 1. StartFadeOut turns touch off and fades from the current alpha to 0. Both go through
 * StartFade, which keeps at most one fade coroutine. The Group property finds or adds the
 * CanvasGroup on first use.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// キャンバスのフェードイン・フェードアウト（CanvasGroupのアルファを時間で変える）
/// </summary>
public class FadeCanvas : MonoBehaviour
{
	[SerializeField, Tooltip("フェードインにかける秒数")]
	private float fadeInSec = 0.3f;

	[SerializeField, Tooltip("フェードアウトにかける秒数")]
	private float fadeOutSec = 0.3f;

	//! フェードさせるCanvasGroup（無ければ付ける）
	private CanvasGroup canvasGroup;

	//! 実行中のフェード
	private Coroutine fadeCoroutine;

	/// <summary>
	/// フェードアウトにかける秒数
	/// </summary>
	public float FadeOutSec
	{
		// The screen scripts wait exactly this long after StartFadeOut before deleting their
		// scene.
		get { return fadeOutSec; }
	}

	private CanvasGroup Group
	{
		get
		{
			if (canvasGroup == null)
			{
				canvasGroup = GetComponent<CanvasGroup>();
				if (canvasGroup == null)
				{
					canvasGroup = gameObject.AddComponent<CanvasGroup>();
				}
			}
			return canvasGroup;
		}
	}

	/// <summary>
	/// フェードイン開始（透明から表示へ）
	/// </summary>
	public void StartFadeIn()
	{
		// Alpha is reset to 0 first, so a fade-in always starts fully transparent, even when it
		// interrupts a fade-out.
		Group.alpha = 0.0f;
		// 表示されたらタッチを受け付ける
		Group.interactable = true;
		Group.blocksRaycasts = true;
		StartFade(1.0f, fadeInSec);
	}

	/// <summary>
	/// フェードアウト開始（表示から透明へ）
	/// </summary>
	public void StartFadeOut()
	{
		// 消えていく画面はタッチを受け付けない
		Group.interactable = false;
		Group.blocksRaycasts = false;
		StartFade(0.0f, fadeOutSec);
	}

	private void StartFade(float to, float sec)
	{
		if (fadeCoroutine != null)
		{
			StopCoroutine(fadeCoroutine);
			fadeCoroutine = null;
		}

		// 非アクティブではコルーチンが動かないので即座に反映
		if (sec <= 0.0f || !gameObject.activeInHierarchy)
		{
			Group.alpha = to;
			return;
		}

		fadeCoroutine = StartCoroutine(IEFade(to, sec));
	}

	private IEnumerator IEFade(float to, float sec)
	{
		// Starts from the current alpha, so a fade that replaces another carries on smoothly.
		float from = Group.alpha;
		float t = 0.0f;

		while (t < sec)
		{
			t += Time.deltaTime;
			Group.alpha = Mathf.Lerp(from, to, t / sec);
			yield return null;
		}

		Group.alpha = to;
		fadeCoroutine = null;
	}
}
