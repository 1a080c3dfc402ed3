/*
 * Counts cleared block rows and feeds the square counter that Fever watches.
 */
using UnityEngine;


public class GameEvent : MonoBehaviour
{

	private int breakOneWaveBlockRowNum;

	[SerializeField]
	private Grid grid;

	[SerializeField]
	private InputEvent inputEvent;

	[SerializeField]
	private SkillManager skill;

	[SerializeField]
	private Fever fever;

	private bool isSingleGameClear = false;

	private int breakBlockRowNum;

	private void AddBreakBlockRow(bool isForceFever = false)
	{

		// The wave counter always grows; the total and TempSquareNum grow only outside fever, so
		// rows cleared during fever do not build the next one.
		breakOneWaveBlockRowNum++;

		if (!Fever.feverFlag)
		{
			breakBlockRowNum++;
			PlayInfo.TempSquareNum++;
		}
	}

}
