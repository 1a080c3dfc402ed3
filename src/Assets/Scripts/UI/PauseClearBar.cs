/*
 * One clear-progress slot with three displays: cleared, next to clear, or not reached, toggling
 * three child objects.
 */
using UnityEngine;

public class PauseClearBar : MonoBehaviour {

	[SerializeField]
	private GameObject bgObject;

	[SerializeField]
	private GameObject clearObject;

	[SerializeField]
	private GameObject nextClearObject;

	public void Clear() {
		bgObject.SetActive (true);
		clearObject.SetActive (true);
		nextClearObject.SetActive (false);
	}

	public void NextClear () {
		bgObject.SetActive (true);
		clearObject.SetActive (false);
		nextClearObject.SetActive (true);

	}

	public void NotClear() {
		bgObject.SetActive (false);
		clearObject.SetActive (false);
		nextClearObject.SetActive (false);
	}
}
