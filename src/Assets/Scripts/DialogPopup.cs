/*
 * A generic popup with a title, a message and up to two buttons. Each setup method stores the
 * callbacks, sets the button labels and registers a one-shot Android back action that closes the
 * top menu without running any callback. The "no" button doubles as the single OK button. Only
 * that button closes the popup itself; the "yes" button just runs its callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogPopup : MonoBehaviour 
{
	[SerializeField]
	private Text titleText;
	[SerializeField]
	private Text messageText;
	[SerializeField]
	private Text noText;
	[SerializeField]
	private GameObject noObject;
	[SerializeField]
	private Text yesText;
	[SerializeField]
	private GameObject yesObject;
	private UnityEngine.Events.UnityAction noAction;
	private UnityEngine.Events.UnityAction yesAction;

    /// <summary>
    /// Set message to display.
    /// </summary>
    /// <param name="title">Title.</param>
    /// <param name="message">Message.</param>
    public void SetMessage(string title, string message, UnityEngine.Events.UnityAction cb = null)
	{
		titleText.text = title;
		messageText.text = message;
		noAction = cb;

		// The single-button form uses the "no" slot, so OnCancelClick handles its press.
		noText.text = "OK";
		noObject.SetActive (true);
		yesObject.SetActive (false);

		SetAndroidBack();
	}

	public void SetMessageSelectButton(string title, string message, UnityEngine.Events.UnityAction noCallBack = null, UnityEngine.Events.UnityAction yesCallBack = null)
	{
		titleText.text = title;
		messageText.text = message;
		noAction = noCallBack;
		yesAction = yesCallBack;

		noText.text = "No";
		noObject.SetActive (true);
		yesText.text = "Yes";
		yesObject.SetActive (true);

		SetAndroidBack();
	}

	public void SetMessageSelectButton(string title, string message, string bunttonA,string buttonB, UnityEngine.Events.UnityAction ButtonACallBack, UnityEngine.Events.UnityAction ButtonBCallBack)
	{
		titleText.text = title;
		messageText.text = message;
		// Button A maps to the "no" slot and button B to the "yes" slot.
		noAction = ButtonACallBack;
		yesAction = ButtonBCallBack;

		noText.text = bunttonA;
		noObject.SetActive (true);
		yesText.text = buttonB;
		yesObject.SetActive (true);

		SetAndroidBack();
	}

	//Deleteは自分で書いてください
	void SetAndroidBack(){
		AndroidBackButton.SetOneShotBackButtonAction(() => {
            PopupMenuLoader.CloseTopMenu();
        });
	}

	public void OnCancelClick()
	{
		if (noAction != null) {
			noAction();
			noAction = null; // unityでDelegateが破棄されないバグ対策				
		}
		// The sound and the close happen even when no callback was set.
		PlaySoundManager.PlayOutGameSe(SeType.eOutGameId.Negative);
        PopupMenuLoader.CloseTopMenu();
        AndroidBackButton.DeleteOneShotAction();
    }	

    public void OnSuccessClick()
    {
        // Without a "yes" callback, this press plays no sound and leaves the popup open.
        if (yesAction != null) {
        	PlaySoundManager.PlayOutGameSe (SeType.eOutGameId.Positive);
            yesAction();
			yesAction = null; // unityでDelegateが破棄されないバグ対策    
        }
        // Removes the back action registered in SetAndroidBack.
        AndroidBackButton.DeleteOneShotAction();
    }
}
