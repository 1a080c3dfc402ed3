using UnityEngine;

public class AnimationLifeTime : MonoBehaviour
{
	public void DestroyObjectByAnimationTime()
	{
		var s = GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
		float p = s.length;
		Destroy(gameObject, p);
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
