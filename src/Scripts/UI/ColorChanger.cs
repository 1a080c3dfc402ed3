/*
 * Fades this object's Image toward a colour chosen by the level under a ScrollSnap selector. Each
 * frame Update maps the snap index to a level and passes it to FadeNextColor, which returns early
 * while the level is unchanged. Otherwise it takes the level's colour from colorDic when the
 * package has unlocked that level, or UnlockColor as both start and end when it has not. It then
 * stops any running fade and starts a coroutine that steps the colour over changeFrameTime frames.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Mobcast.Coffee.UI;

public class ColorChanger : MonoBehaviour
{	
	Image img;
	[SerializeField]float changeTime;
	[SerializeField]int changeFrameTime;
	[SerializeField]ScrollSnap selector;
	[SerializeField]Color EasyColor;
	[SerializeField]Color NormalColor;
	[SerializeField]Color HardColor;
	[SerializeField]Color EndlessColor;
	[SerializeField]Color UnlockColor;
	IDictionary<PlayerData.eGameLevel,Color> colorDic = new Dictionary<PlayerData.eGameLevel,Color>();
	/// <summary>
	/// Starting at EASY means that when the selector first rests on EASY no fade runs and the image
	/// keeps its own colour.
	/// </summary>
	PlayerData.eGameLevel currentLevel = PlayerData.eGameLevel.EASY;
	//画面のフェードインが完了して入力受付できる時間
	private float stopTime = -1;
	Coroutine fadeCoroutine;

	void Awake()
	{
		this.img = this.GetComponent<Image>();
		colorDic.Add(PlayerData.eGameLevel.EASY,EasyColor);
		colorDic.Add(PlayerData.eGameLevel.NORMAL,NormalColor);
		colorDic.Add(PlayerData.eGameLevel.HARD,HardColor);
		colorDic.Add(PlayerData.eGameLevel.ENDLESS,EndlessColor);
	}

	void Update()
	{
		//ScrollSnapがセットされていなければ処理を行わない。
		var index = this.selector.snapIndex;
		if(index == -1) return;
		// The index is offset by one when cast to the level, so index 2 gives the level whose
		// value is 3.
		var nextLevel = (PlayerData.eGameLevel)(index+1);
		FadeNextColor(nextLevel);
	}

	public void FadeNextColor(PlayerData.eGameLevel nextLevel)
	{
		if(currentLevel == nextLevel)return;

		// For a locked level from and to are both UnlockColor, so the step is zero and the image
		// simply turns UnlockColor on the first stepped frame.
		Color from = UnlockColor;
		Color to   = UnlockColor;

		if(PackageStateManager.GetUnLockLevel(GameInfomationManager.PackageId) >= nextLevel)
		{
			from = this.img.color;
			to = colorDic[nextLevel];
		}

		currentLevel = nextLevel;

		// Stopping the previous fade keeps two coroutines from writing the colour at once; the new
		// fade starts from the image's current, possibly mid-fade, colour.
		if(fadeCoroutine != null) StopCoroutine(fadeCoroutine);
		fadeCoroutine = StartCoroutine(CoFadeNextColor(from,to,changeFrameTime));
	}

	//changeOneFrameTimeが大きいほどゆっくりと色を変化する
	IEnumerator CoFadeNextColor(Color from ,Color to,int changeOneFrameTime)
	{
		// The per-frame step is the difference divided by the frame count; e.g. black to white
		// over 10 frames adds 0.1 per channel each frame, ending at the target up to float
		// rounding. A count of 0 skips the loop and leaves the colour as it is.
		Color dc = (to - from) / changeOneFrameTime;
		Color c = from;
		for( int i = 0 ; i < changeOneFrameTime ; i ++ )
		{
			yield return null;
			c += dc;
			this.img.color = c;
		}
	}
}
