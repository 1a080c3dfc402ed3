/*
 * Lets the player view and edit their name by switching between a display group and an input
 * group. Saving rejects an empty field with a localized error dialog and stays in input mode;
 * otherwise it stores the name through PlayerData and shows it. SetViewName writes both the label
 * and the field, so editing starts from the current name.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeUserNameWithUserInfo : MonoBehaviour {

    [SerializeField] private GameObject nameInputParts;
    [SerializeField] private Text nameText;
	[SerializeField] private GameObject nameDisplayParts;
    [SerializeField] private InputField nameInputArea;


	// Use this for initialization
	void Start () {
		nameInputParts.SetActive(false);
		nameDisplayParts.SetActive(true);
		
		// 端末に保持された情報を表示する
		SetViewName(PlayerData.GetPlayerName());
	}

	//名前入力ボタンが押された時に呼ばれるコールバックメソッド
	public void OnStartNameInputButton()
	{
		nameInputParts.SetActive(true);
		nameDisplayParts.SetActive(false);
	}
	
	public void OnSaveNameButton()
	{
		if(!CheckInputName())
        {
			PopupMenuLoader.LoadDialogPopup (LocalizeManager.Text("ERROR_NO_NAME_TITLE"), LocalizeManager.Text("ERROR_NO_NAME_DESCRIPTION"),null);
            return;
        }
		
		nameInputParts.SetActive(false);
		nameDisplayParts.SetActive(true);
		
		string name = nameInputArea.text;

		// 保存
		PlayerData.ChangePlayerName(name);
		
		//画面表示情報を書き換える
		SetViewName(name);
	}

	private void SetViewName(string _name)
	{
		nameText.text = _name;
		nameInputArea.text = _name;
	}
	
	private bool CheckInputName()
	{
		string name = nameInputArea.text;
		
		// Only null or empty is rejected; a name made of spaces passes.
		if (string.IsNullOrEmpty(name)) {
			return false;
		}
			
		return true;
	}
}
