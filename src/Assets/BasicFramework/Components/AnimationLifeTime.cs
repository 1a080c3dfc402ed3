/*
 * Destroys its object after an animation's length, taken from layer 0's current Animator state or
 * from the Animation clip on itself or a child, or just deactivates it.
 */
using UnityEngine;

public class AnimationLifeTime : MonoBehaviour
{
	public void DestroyObjectByAnimationTime()
	{
		var state = GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
		float time = state.length;
		Destroy(gameObject, time);
	}

	public void DestroyObjectByAnimationClipTime()
	{
		var animation = GetComponent<Animation>();
		if (animation == null)
		{
			animation = GetComponentInChildren<Animation>();
		}
		var animationClip = animation.clip;
		float time = animationClip.length;

		Destroy(gameObject, time);
	}

	public void SetActiveFalse()
	{
		gameObject.SetActive(false);
	}
}
