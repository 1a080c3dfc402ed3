/*
 * Keeps an avatar's looping animation in time with the BGM. ChangeAnimationSpeed sets the speed so
 * that one pass of the first clip lasts eight beats at the given BPM. QuantizeStartAnimation runs
 * every two bars and restarts the current state from its start at that speed. Both share
 * currentSpeed, where 0 means paused, and no restart happens while paused. The Animator is looked
 * up lazily among the children, inactive ones included.
 */
using UnityEngine;

/// <summary>
/// アバターのアニメーション（アバターのプレハブに付く）
/// アニメーションの1ループを2小節としてBGMのBPMに速さを合わせ、2小節ごとに頭から再生して拍に揃える
/// </summary>
public class AvatarAnimator : MonoBehaviour
{
	/// <summary>
	/// アニメーション1ループ分の拍数（2小節 = 8拍）
	/// </summary>
	private const float beatsPerLoop = 8.0f;

	//! アバターのAnimator
	private Animator animator;

	//! 今の再生速度（0 = 停止）
	private float currentSpeed = 1.0f;

	private Animator AvatarAnimatorComponent
	{
		get
		{
			if (animator == null)
			{
				animator = GetComponentInChildren<Animator>(true);
			}
			return animator;
		}
	}

	/// <summary>
	/// 2小節の頭で呼ばれる（PlaySoundManager.AddQuantize2BarAvatarに登録される）
	/// アニメーションを頭から再生して拍に揃える
	/// </summary>
	public void QuantizeStartAnimation()
	{
		var anim = AvatarAnimatorComponent;
		if (anim == null)
		{
			return;
		}

		// 停止中は止めた姿勢のまま
		if (currentSpeed <= 0.0f)
		{
			return;
		}

		var state = anim.GetCurrentAnimatorStateInfo(0);
		// Restarting at normalized time 0 on layer 0 removes any drift built up since the last
		// two-bar point.
		anim.Play(state.fullPathHash, 0, 0.0f);
		anim.speed = currentSpeed;
	}

	/// <summary>
	/// アニメーションの速さをBPMに合わせる
	/// </summary>
	/// <param name="bpm">BGMのBPM（0なら停止）</param>
	public void ChangeAnimationSpeed(float bpm)
	{
		var anim = AvatarAnimatorComponent;
		if (anim == null)
		{
			return;
		}

		if (bpm <= 0.0f)
		{
			currentSpeed = 0.0f;
			anim.speed = 0.0f;
			return;
		}

		// 1ループ（クリップの長さ）がちょうど2小節になる速さ
		float loopSec = beatsPerLoop * 60.0f / bpm;
		// Example: at 120 BPM one loop is 8 * 60 / 120 = 4 s, so a 2 s clip gets a speed of 0.5.
		currentSpeed = ClipLength(anim) / loopSec;
		anim.speed = currentSpeed;
	}

	/// <summary>
	/// 再生しているクリップの長さ（秒）
	/// </summary>
	private float ClipLength(Animator anim)
	{
		var controller = anim.runtimeAnimatorController;
		if (controller == null || controller.animationClips == null || controller.animationClips.Length == 0)
		{
			// With no controller or no clips the length is taken as 1 s, so the speed becomes 1 /
			// loopSec.
			return 1.0f;
		}

		// Only the controller's first clip is measured, whatever state is playing.
		var clip = controller.animationClips[0];
		return clip.length > 0.0f ? clip.length : 1.0f;
	}
}
