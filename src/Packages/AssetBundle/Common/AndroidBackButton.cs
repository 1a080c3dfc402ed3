/*
 * Survives scene loads and polls the Escape key once per frame, the key Unity reports for the
 * Android back button. A one-shot action, when set, takes precedence and is cleared after it runs;
 * otherwise the persistent action runs. Both actions are static, so any code can set them.
 */
using UnityEngine;

public class AndroidBackButton : MonoBehaviour {

	static System.Action backButtonAction;
	static System.Action oneShotBackAction;

	// Use this for initialization
	void Awake () {
		DontDestroyOnLoad(this.gameObject);
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			// The one-shot is set to null after it is invoked. A new one-shot registered from
			// inside that action is therefore cleared at once.
			if (oneShotBackAction != null)
			{
				oneShotBackAction();
				oneShotBackAction = null;
			}
			else if(backButtonAction != null)
			{
				backButtonAction ();
			}
		}
	}

	public static void SetBackButtonAction(System.Action action)
	{
		backButtonAction = action;
	}

	public static void SetOneShotBackButtonAction(System.Action action)
	{
		oneShotBackAction = action;
	}

	public static void DeleteOneShotAction()
	{
		oneShotBackAction = null;
	}
}
