/*
 * At Start, instantiates eventSystemPrefab unless an active GameObject named EventSystem already
 * exists.
 */
using UnityEngine;

public class AttachEventSystem : MonoBehaviour
{
	[SerializeField]
	GameObject eventSystemPrefab;

	void Start ()
	{
		GameObject eventSystem = GameObject.Find ("EventSystem");
		if (eventSystem != null) return;

		GameObject.Instantiate (this.eventSystemPrefab);
	}
}
