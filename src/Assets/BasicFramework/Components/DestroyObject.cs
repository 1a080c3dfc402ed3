/*
 * Destroys its own object, either immediately or after a delay in seconds.
 */
using UnityEngine;

public class DestroyObject : MonoBehaviour
{
	public void DestroyGameObject()
	{
		Destroy(gameObject);
	}
	public void DestroyGameObjectForTime(float time)
	{
		Destroy(gameObject, time);
	}
}
