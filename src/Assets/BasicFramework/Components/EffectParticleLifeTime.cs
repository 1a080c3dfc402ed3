/*
 * Destroys its object after the duration of its own or a child's ParticleSystem, which replaces
 * the serialized lifeTime value at Start.
 */
using UnityEngine;

/// <summary>
/// パーティクルの持つパーティクルシステムのdurationを読んでこのゲームオブジェクトを破壊する
/// </summary>
public class EffectParticleLifeTime : MonoBehaviour
{
	[SerializeField]
	private float lifeTime = 1f;

	private void Start()
	{
		ParticleSystem ps = GetComponent<ParticleSystem>();
		if (ps == null)
		{
			ps = GetComponentInChildren<ParticleSystem>();
		}
		lifeTime = ps.duration;
		Destroy(gameObject, lifeTime);
	}
}
