/*
 * Keeps at most one intro object, in Download mode, under the configured canvas. Starting twice or
 * ending when none exists does nothing, and SetActiveTaps only affects an open intro.
 */
using UnityEngine;

public class IntroDownload : SingletonMonoBehaviour<IntroDownload>
{
	[SerializeField]
	private GameObject introPrefab;
	[SerializeField]
	private GameObject canvas;
	
	GameObject introGo;

	public static void StartIntro()
	{
		if (Instance.introGo != null) { return; }

		Instance.introGo = PrefabTools.LoadPrefab(Instance.introPrefab, Instance.canvas);
		Instance.introGo.GetComponent<IntroPrefab>().Mode = IntroPrefab.eMode.Download;
	}

	public static void EndIntro()
	{
		if (Instance.introGo == null) { return; }
		Destroy(Instance.introGo);
		Instance.introGo = null;
	}

	public static void SetActiveTaps()
	{
		if (Instance.introGo == null) { return; }

		Instance.introGo.GetComponent<IntroPrefab>().ActiveTaps = true;
	}
}
