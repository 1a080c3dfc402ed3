/*
 * Fills this object's Text with the localized string for localizeId once, in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizeText : MonoBehaviour {

	[SerializeField]
	string localizeId;

	void Awake(){

		var text = gameObject.GetComponent<Text> ();

		if (text == null) {
			return;
		}

		

		text.text = LocalizeManager.Text (localizeId);

	}

}
