/*
 * On Start, shows the local player's name from PlayerData. A coroutine can load the selected
 * avatar's sprite from Resources.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GamePlayerData : MonoBehaviour {

	[SerializeField]
	private Text nameText;
	[SerializeField]
	private Image charaImage;

	// Use this for initialization
	void Start()
	{
		Initialize();
	}

	public void Initialize()
	{
		SetPlayerName();
		SetPlayerChara();
	}

	private void SetPlayerName()
	{
		nameText.text = PlayerData.GetPlayerName ();
	}

	private void SetPlayerChara()
	{
	}

	IEnumerator IESetPlayerChara()
	{
		// The path is "Chara/" followed directly by the avatar id, with no "chara" prefix.
		ResourceRequest request = Resources.LoadAsync<Sprite>("Chara/" + PlayerData.GetSelectAvatarId());
		yield return new WaitWhile(() => request.isDone == false);

		charaImage.sprite = request.asset as Sprite;
	}
}
