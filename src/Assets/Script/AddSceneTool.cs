/*
 * Lets a scene enter the out-game flow: on its first Update it registers itself once with
 * OutGameScene, passing the footer and header flags, and forwards the entry and exit staging calls
 * to the configured UnityEvents.
 */
using UnityEngine;
using UnityEngine.Events;

public class AddSceneTool : MonoBehaviour
{
	[SerializeField,Tooltip("追加ロードしたシーン名")]
	string sceanName;

	[SerializeField,Tooltip("シーン開始演出処理")]
	UnityEvent evEntryScreenStaging;

	[SerializeField,Tooltip("シーン終了演出処理")]
	UnityEvent evExitScreenStaging;

	[SerializeField,Tooltip("フッターが追加される")]
	bool useFooter;

	[SerializeField,Tooltip("ヘッダーが追加される")]
	bool useHeader;

	bool isEntried;

	void Awake ()
	{
		// Without an out-game scene, hands sceanName to SceneChanger instead.
		if (!SceneChanger.ExistOutGameScene ()) {
			SceneChanger.ChangeScene (this.sceanName);
		}
	}

	void Update ()
	{
		if(this.isEntried){
			return;
		}

		this.isEntried = true;
		OutGameScene.RequestEntryScene (this, this.useFooter, this.useHeader);
	}

	public void OnEntryScreenStaging ()
	{
		this.evEntryScreenStaging.Invoke ();
	}

	public void OnExitScreenStaging()
	{
		this.evExitScreenStaging.Invoke ();
	}

	public string GetSceneName ()
	{
		return this.sceanName;
	}
}
