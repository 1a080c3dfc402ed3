/*
 * Drives the fever mode of the puzzle screen, which starts once PlayInfo.TempSquareNum reaches
 * feverSquareNum and ends after feverDuration seconds. Update checks that threshold, scrolls any
 * grid effect objects, and while feverFlag is set it runs down a gauge through
 * DisplayReduceFeverGage until EndFever. The static feverFlag is shared with other classes:
 * GameEvent stops adding to TempSquareNum while it is true. The Animator bool "Chargebool" is the
 * latch between the two gauge methods, so the fill-up and drain switches fire once per change of
 * direction.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using System.Collections.Generic;


public class Fever : MonoBehaviour
{
	/// <summary>
	/// Static, so one fever state is shared by every Fever instance and read directly by GameEvent.
	/// </summary>
	public static bool feverFlag = false;

	/// <summary>
	/// Threshold compared against PlayInfo.TempSquareNum in Update.
	/// </summary>
	private int feverSquareNum = 20;

	[SerializeField]
	private RawImage bgMask;

	[SerializeField]
	private Grid grid;

	[SerializeField]
	private Transform charaTransform;

	private GameObject charaEffect;

	private GameObject[] gridEffects;

	[SerializeField]
	private GameObject feverCutIn;

	[SerializeField]
	private Image[] feverGage = new Image[2];
	[SerializeField]
	private Image[] feverGageTop = new Image[2];

	[SerializeField]
	private Sprite feverGageSpriteBlue;
	[SerializeField]
	private Sprite feverGageSpriteRed;

	// fever関連
	public float feverTimer = 0.0f;
	/// <summary>
	/// Fever length in seconds compared against feverTimer; left at 0, the first fever frame with a
	/// positive deltaTime ends the fever at once.
	/// </summary>
	public float feverDuration = 0.0f;

	[SerializeField]
	private GameObject enemyFeverObjct = null;

	void Update()
	{
        
		// Only checked while not in fever, so StartFever runs once per threshold crossing;
		// EndFever resets the counter that re-arms it.
		if (!feverFlag && PlayInfo.TempSquareNum >= feverSquareNum)
		{
			StartFever();
		}

		// The array holds null slots after StartGridEffect, so each element is checked before use.
		if (gridEffects != null)
		{
			foreach (var effect in gridEffects)
			{
				if (effect == null)
				{
					continue;
				}

				effect.transform.localPosition = new Vector3(effect.transform.localPosition.x, effect.transform.localPosition.z);

				// Wraps an effect from y 160 or above back to -140, so it loops over a 300-unit
				// band.
				if (effect.transform.localPosition.y >= 160.0f)
				{
					effect.transform.localPosition = new Vector3(effect.transform.localPosition.x, -140.0f, effect.transform.localPosition.z);
				}
			}
		}

		if (feverFlag)
		{
			feverTimer += Time.deltaTime;
			if (feverTimer <= feverDuration)
			{
				// Gauge gets the remaining time; e.g. duration 10 and timer 4 give
				// DisplayReduceFeverGage(10, 6), a fill of 0.6.
				DisplayReduceFeverGage(feverDuration, feverDuration - feverTimer);
			}
			else
			{
				EndFever();
			}
		}
	}

	static Fever()
	{
	}

	public void StartFever()
	{
		feverFlag = true;
		feverTimer = 0.0f;
		StartBackGroundEffect();
		StartGridEffect();
		StartCharaEffect();
	}

	void StartBackGroundEffect()
	{
		bgMask.enabled = true;
	}

	void StartGridEffect()
	{
		// コード内で使用する定数
		const int INDEX_MAX = 12;

		// Allocates 12 empty slots; EndGridEffect destroys whatever they hold and drops the array.
		gridEffects = new GameObject[INDEX_MAX];
	}

	void StartCharaEffect()
	{
	}

	void StartCutIn()
	{
		feverCutIn.SetActive(true);

		// The cut-in is hidden again one second later by EndFeverCutin.
		StartCoroutine(EndFeverCutin());
	}

	public void EndFever()
	{
		// Resetting the square count here keeps Update from restarting fever on the next frame.
		PlayInfo.ResetTempSquareNum();
		feverFlag = false;
		EndBackGroundEffect();
		EndGridEffect();
		EndCharaEffect();
	}

	void EndBackGroundEffect()
	{
		bgMask.enabled = false;
	}

	void EndGridEffect()
	{
		if (gridEffects != null)
		{
			foreach (var effect in gridEffects)
			{
				Destroy(effect);
			}
			gridEffects = null;
		}
	}

	void EndCharaEffect()
	{
		Destroy(charaEffect);
	}

	public IEnumerator EndFeverCutin()
	{
		yield return new WaitForSeconds(1.0f);
		feverCutIn.SetActive(false);
	}

	//現在ゲージのパーセントを計算して，表示
	public void DisplayFeverGage(int nowGage, int gageMax)
	{
		//気持ち悪いhackでゴメン
		//floatにしたい予定のをint
		float percent = (float)nowGage / (float)gageMax;

		// Each gauge image must carry an Animator; e.g. nowGage 15 of 20 gives 0.75, used for fill
		// and ChargePoint, and expects gageMax above zero.
		foreach (var image in feverGage)
		{
			image.fillAmount = percent;
			var animater = image.gameObject.GetComponent<Animator>();
			// First call after a drain turns the gauge blue, fires "Charge" once and shows the top
			// markers.
			if (!animater.GetBool("Chargebool"))
			{
				image.sprite = feverGageSpriteBlue;
				animater.SetTrigger("Charge");
				animater.SetBool("Chargebool", true);
				foreach (var img in feverGageTop)
				{
					if (!img.enabled)
					{
						img.enabled = true;
					}
				}
			}
			animater.SetFloat("ChargePoint", percent);
		}

		foreach (var image in feverGageTop)
		{
			if (SystemInfo.deviceModel.Contains("iPad"))
			{
				// Marker height scales with percent: 0.75 gives 532.5 here or 543.75 on other
				// devices.
				image.rectTransform.localPosition = new Vector2(image.rectTransform.localPosition.x, 710 * percent);
			}
			else
			{
				image.rectTransform.localPosition = new Vector2(image.rectTransform.localPosition.x, 725 * percent);
			}
		}
	}

	//現在ゲージのパーセントを計算して，表示
	public void DisplayReduceFeverGage(float gageMax, float nowGage)
	{
		// Arguments come max first, then the remaining amount; e.g. (10, 6) gives 0.6.
		float percent = nowGage / gageMax;
		foreach (var image in feverGage)
		{
			image.fillAmount = percent;
			var animater = image.gameObject.GetComponent<Animator>();
			// Fires once when draining begins: red sprite, "FeverDown" trigger, and the top
			// markers hidden.
			if (animater.GetBool("Chargebool"))
			{
				image.sprite = feverGageSpriteRed;
				animater.SetTrigger("FeverDown");
				animater.SetBool("Chargebool", false);
				foreach (var img in feverGageTop)
				{
					if (img.enabled)
					{
						img.enabled = false;
					}
				}
			}
		}
		//気持ち悪いhackでゴメン2
		foreach (var image in feverGageTop)
		{
			// Markers here move on a 310 scale, so 0.6 places them at 186.
			image.rectTransform.localPosition = new Vector2(image.rectTransform.localPosition.x, 310 * percent);
		}
	}


	//feverゲージがgageMaxに達したら
	public void DisplayEnemyFever(bool isDisplay)
	{
		// Shows or hides the enemy fever object as given.
		enemyFeverObjct.SetActive(isDisplay);
	}
}
