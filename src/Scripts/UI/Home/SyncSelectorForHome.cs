/*
 * Shows the listed objects only while the scroll view is still, and shows the next and previous
 * buttons according to the snap component's flags.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Mobcast.Coffee.UI;

public class SyncSelectorForHome : MonoBehaviour {

	[SerializeField]
	private ScrollRect            selector;
	[SerializeField]
	private List<GameObject>      gameObjectList;
	[SerializeField]
	private GameObject            nextButtonObject;
	[SerializeField]
	private GameObject            prevButtonObject;

	private bool isStopPrefState;

	private void Update() {
		// The cached previous state keeps SetActive from running every frame; only a change
		// between moving and stopped updates the objects.
		bool isStop = (selector.velocity.magnitude) <= 0f;
		if(isStopPrefState == isStop) {
			return;
		}

		isStopPrefState = isStop;
		foreach(GameObject obj in gameObjectList) {
			obj.SetActive(isStop);
		}
	}

	public void OnSnap(ScrollSnap snap) {
		nextButtonObject.SetActive(false);
		prevButtonObject.SetActive(false);
		nextButtonObject.SetActive(snap.canNextSnap);
		prevButtonObject.SetActive(snap.canPrevSnap);
	}

}
