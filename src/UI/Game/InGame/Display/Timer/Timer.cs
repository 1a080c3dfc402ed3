/*
 * Counts whole seconds while running and shows them as hours, minutes and seconds, so 3725 becomes
 * "01:02:05". TimerStop holds the loop before its next display and keeps the count.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Timer : SingletonMonoBehaviour<Timer> {

	[SerializeField]
	private Text timeText;

	private bool isMove;

	IEnumerator Start() {

		int timer = 0;

		while(true) {
			yield return new WaitWhile(()=> !isMove);

			DisplayTimer(timer);
			yield return new WaitForSeconds(1f);

			timer++;
		}
	}

	public void TimerStart() {
		isMove = true;
	}

	public void TimerStop() {
		isMove = false;
	}

	private void DisplayTimer(int time) {
		timeText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", time / 60 / 60, time / 60 % 60, time % 60);
	}

}
