/*
 * Keeps a stack of popup windows built from prefabs under one canvas, with a backdrop image that
 * shows while any popup is open. Each static loader picks a prefab and passes it to the instance
 * LoadPopupMenu. That method refuses a second copy of an already open name, then instantiates,
 * parents and pushes the copy, and blocks input on the popup that was on top. The typed loaders
 * then configure the component on the new object. Closing pops the top popup or removes one by
 * name, hides the backdrop once the stack is empty, re-activates the new top and gives it input
 * back, then destroys the closed object. Every static call goes through the singleton Instance, so
 * a loader must exist in the scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using System.Linq;
using UnityEngine.UI;

public class PopupMenuLoader : SingletonMonoBehaviour<PopupMenuLoader> {
	public enum ePopupType
	{
		Settings = 0,
		Sound,
		Ranking,
		Achievement,
		PlayHistory,
		OptionTop,
		OptionSettings,
		Language,
		HowToPlay,
		Support,
		OtherSettings,
		GameData,
		Load,
		TitleDataRestore,
	}

	[SerializeField]
	private	Canvas popupCanvas;
	[SerializeField]
	private Image popupGroundImage;

	[Header("設定メニューのプレハブ")]
	[SerializeField]
	private GameObject popupMenuSettingPref;
	[Header("サウンドメニューのプレハブ")]
	[SerializeField]
	private GameObject popupMenuSoundPref;
	[Header("ランキングのプレハブ")]
	[SerializeField]
	private GameObject popupMenuRankingPref;
	[Header("アチーブメントのプレハブ")]
	[SerializeField]
	private GameObject popupMenuAchievementsPref;

	[Header("ダイアログのプレハブ")]
	[SerializeField]
	private GameObject popupDialogPref;

	[Header("プレイ履歴のプレハブ")]
	[SerializeField]
	private GameObject popupPlayHistoryPref;

	[Header("オプションメニューTOPのプレハブ")]
	[SerializeField]
	private GameObject popupOptionTopPref;
	[Header("オプションメニューSETTINGのプレハブ")]
	[SerializeField]
	private GameObject popupOptionSettingPref;
	[Header("オプションメニュー言語設定のプレハブ")]
	[SerializeField]
	private GameObject popupOptionLanguagePref;
	[Header("オプションHowToPlay設定のプレハブ")]
	[SerializeField]
	private GameObject popupOptionHowToPlayPref;
	[Header("オプションHowToPlay説明設定のプレハブ")]
	[SerializeField]
	private GameObject popupOptionHowToPlayDescriptionPref;
	[Header("オプションメニューSUPPORTのプレハブ")]
	[SerializeField]
	private GameObject popupOptionSupportPref;
	[Header("オプションメニューOtherSettingのプレハブ")]
	[SerializeField]
	private GameObject popupOptionOtherSettingPref;
	[Header("オプションメニューゲームデータのプレハブ")]
	[SerializeField]
	private GameObject popupOptionGameDataPref;
	[Header("共通確認プレハブ")]
	[SerializeField]
	private GameObject popupOptionQuitPref;

	[Header("チュートリアルプレハブ")]
	[SerializeField]
	private GameObject popupTutorialPref;

	[Header("パッケージポップアッププレハブ")]
	[SerializeField]
	private GameObject popupPackagePref;

	[Header("ロード画面プレハブ")]
	[SerializeField]
	private GameObject loadPref;

	[Header("タイトル画面データ復元プレハブ")]
	[SerializeField]
	private GameObject titleDataRestorePref;

	/// <summary>
	/// Open popups, most recent on top. Each entry's name equals its prefab's name, which the
	/// duplicate check and CloseMenuByName compare against.
	/// </summary>
	Stack<GameObject> popupMenuStack = new Stack<GameObject>();

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
		// The backdrop stays hidden until the first popup is pushed.
		popupGroundImage.enabled = false;
	}

	#region Static

	/// <summary>
	/// トップメニューを閉じる
	/// </summary>
	public static void CloseTopMenu()
	{
		// With nothing open this only refreshes CommonMenuScene and returns.
		SingletonMonoBehaviour<PopupMenuLoader>.Instance.UnLoadPopupMenu();
	}

	/// <summary>
	/// Closes the menues to first.
	/// </summary>
	public static void CloseMenuesToFirst(){
		// The count is read once because each unload shrinks the stack. The loop runs Count - 1
		// times and leaves the first-opened popup, so 3 open popups give 2 pops.
		int Count = SingletonMonoBehaviour<PopupMenuLoader>.Instance.popupMenuStack.Count;
		for(int i=Count; i>1; i--){
			SingletonMonoBehaviour<PopupMenuLoader>.Instance.UnLoadPopupMenu();
		}
	}

	/// <summary>
	/// Closes the menues all.
	/// </summary>
	public static void CloseMenuesAll(){
		// Runs Count times, emptying the stack; 0 open means no calls.
		int Count = SingletonMonoBehaviour<PopupMenuLoader>.Instance.popupMenuStack.Count;
		for(int i=Count; i>0; i--){
			SingletonMonoBehaviour<PopupMenuLoader>.Instance.UnLoadPopupMenu();
		}
	}

	/// <summary>
	/// 名前指定でポップアップを閉じる
	/// </summary>
	/// <param name="name">Name.</param>
	public static void CloseMenuByName(string name)
	{
		// メニューが1つも開かれていない
		if(SingletonMonoBehaviour<PopupMenuLoader>.Instance.popupMenuStack.Count == 0){
			return;
		}

		// Stack enumeration goes from top to bottom, so FirstOrDefault takes the topmost popup
		// with that name.
		GameObject cloaseObject = SingletonMonoBehaviour<PopupMenuLoader>.Instance.popupMenuStack.Where(p=>p.name == name).FirstOrDefault();
		// Holds the remaining popups in top-to-bottom order.
		List<GameObject> list = SingletonMonoBehaviour<PopupMenuLoader>.Instance.popupMenuStack.Where(p=>p.name != name).ToList();

		SingletonMonoBehaviour<PopupMenuLoader>.Instance.popupMenuStack.Clear();

		// Pushing from the last index back to 0 rebuilds the stack in its original order. For
		// example, [A(top), C] is pushed as C then A, so A is on top again.
		for(int i = (list.Count - 1); i >= 0; i--){
			SingletonMonoBehaviour<PopupMenuLoader>.Instance.popupMenuStack.Push(list[i]);
		}

		// リムーブで0個になった時はバックも消す
		if(SingletonMonoBehaviour<PopupMenuLoader>.Instance.popupMenuStack.Count == 0){
			SingletonMonoBehaviour<PopupMenuLoader>.Instance.popupGroundImage.enabled = false;
		}

		CommonMenuScene.Refresh();
		// Refresh and input are restored on whatever is now on top, even when the removed popup
		// was lower in the stack.
		SingletonMonoBehaviour<PopupMenuLoader>.Instance.RefreshTopMenu();
		SingletonMonoBehaviour<PopupMenuLoader>.Instance.enableTopMenuRayCast(true);
		GameObject.Destroy(cloaseObject);
	}

	/// <summary>
	/// 2DカメラでのポップアップメニューのLoad
	/// </summary>
	/// <param name="type">Type.</param>
	public static void LoadPopupMenu(ePopupType type){

		// If the chosen prefab field is left unassigned in the inspector, pref stays null and
		// nothing opens.
		GameObject pref = null;

		switch(type)
		{
			case ePopupType.Settings:
				pref = SingletonMonoBehaviour<PopupMenuLoader>.Instance.popupMenuSettingPref;
				break;

			case ePopupType.Sound:
				pref = SingletonMonoBehaviour<PopupMenuLoader>.Instance.popupMenuSoundPref;
				break;

			case ePopupType.Ranking:
				pref = SingletonMonoBehaviour<PopupMenuLoader>.Instance.popupMenuRankingPref;
				break;

			case ePopupType.Achievement:
				pref = SingletonMonoBehaviour<PopupMenuLoader>.Instance.popupMenuAchievementsPref;
				break;

			case ePopupType.PlayHistory:
				pref = SingletonMonoBehaviour<PopupMenuLoader>.Instance.popupPlayHistoryPref;
				break;

			case ePopupType.OptionTop:
				pref = SingletonMonoBehaviour<PopupMenuLoader>.Instance.popupOptionTopPref;
				break;

			case ePopupType.OptionSettings:
				pref = SingletonMonoBehaviour<PopupMenuLoader>.Instance.popupOptionSettingPref;
				break;

			case ePopupType.Language:
				pref = SingletonMonoBehaviour<PopupMenuLoader>.Instance.popupOptionLanguagePref;
				break;

			case ePopupType.HowToPlay:
				pref = SingletonMonoBehaviour<PopupMenuLoader>.Instance.popupOptionHowToPlayPref;
				break;

			case ePopupType.Support:
				pref = SingletonMonoBehaviour<PopupMenuLoader>.Instance.popupOptionSupportPref;
				break;

			case ePopupType.OtherSettings:
				pref = SingletonMonoBehaviour<PopupMenuLoader>.Instance.popupOptionOtherSettingPref;
				break;
				
			case ePopupType.GameData:
				pref = SingletonMonoBehaviour<PopupMenuLoader>.Instance.popupOptionGameDataPref;
				break;

			case ePopupType.Load:
				pref = SingletonMonoBehaviour<PopupMenuLoader>.Instance.loadPref;
				break;

			case ePopupType.TitleDataRestore:
				pref = SingletonMonoBehaviour<PopupMenuLoader>.Instance.titleDataRestorePref;
				break;
		}

		if( pref != null)
		{
			SingletonMonoBehaviour<PopupMenuLoader>.Instance.LoadPopupMenu(pref);
		}
	}


	/// <summary>
	/// ダイアログポップアップの表示
	/// </summary>
	public static void LoadDialogPopup(string title, string message, UnityAction callBack = null){

		// A null result means a popup with the dialog prefab's name is already open, so only one
		// dialog shows at a time and this call is dropped.
		GameObject popup = SingletonMonoBehaviour<PopupMenuLoader>.Instance.LoadPopupMenu(SingletonMonoBehaviour<PopupMenuLoader>.Instance.popupDialogPref);
		if( popup == null ){
			return;
		}

		DialogPopup dialog = popup.GetComponent<DialogPopup>();
		if( dialog == null){
			return;
		}
		dialog.SetMessage(title, message, callBack);
	}

	/// <summary>
	/// Loads the select dialog popup.
	/// </summary>
	/// <param name="title">Title.</param>
	/// <param name="message">Message.</param>
	/// <param name="noCallBack">No call back.</param>
	/// <param name="yesCallBack">Yes call back.</param>
	public static void LoadSelectDialogPopup(string title, string message, UnityAction noCallBack = null, UnityAction yesCallBack = null){
		
		GameObject popup = SingletonMonoBehaviour<PopupMenuLoader>.Instance.LoadPopupMenu(SingletonMonoBehaviour<PopupMenuLoader>.Instance.popupDialogPref);
		if( popup == null ){
			return;
		}
		
		DialogPopup dialog = popup.GetComponent<DialogPopup>();
		if( dialog == null){
			return;
		}
		// Same dialog prefab as LoadDialogPopup, configured with the no/yes button pair.
		dialog.SetMessageSelectButton(title, message, noCallBack, yesCallBack);
	}

	public static void LoadSelectTwoButtonDialogPopup(string title, string message, string buttonA, string buttonB, UnityAction ButtonACallBack, UnityAction ButtonBCallBack){
		
		GameObject popup = SingletonMonoBehaviour<PopupMenuLoader>.Instance.LoadPopupMenu(SingletonMonoBehaviour<PopupMenuLoader>.Instance.popupDialogPref);
		if( popup == null ){
			return;
		}
		
		DialogPopup dialog = popup.GetComponent<DialogPopup>();
		if( dialog == null){
			return;
		}
		// Same dialog prefab with caller-supplied labels for the two buttons.
		dialog.SetMessageSelectButton(title, message, buttonA, buttonB, ButtonACallBack, ButtonBCallBack);
	}

	/// <summary>
	/// Option HowToPlayDescription表示処理
	/// </summary>
	/// <param name="howToPlay">How to play.</param>
	public static void LoadOptionHowToPlayDescriptionPopup(HowToPlayMaster.HowToPlay howToPlay){
		GameObject obj = SingletonMonoBehaviour<PopupMenuLoader>.Instance.LoadPopupMenu(SingletonMonoBehaviour<PopupMenuLoader>.Instance.popupOptionHowToPlayDescriptionPref);
		if( obj == null ){
			return;
		}
		// The prefab must carry HowToPlayDescriptionPopup; there is no null check here.
		HowToPlayDescriptionPopup popup = obj.GetComponent<HowToPlayDescriptionPopup>();
		popup.Set(howToPlay);
	}

	/// <summary>
	/// 世界共通で使う確認ポップアップ
	/// </summary>
	/// <param name="text">Text.</param>
	public static void LoadOptionQuitPopup(string text, System.Action callback = null){
		GameObject obj = SingletonMonoBehaviour<PopupMenuLoader>.Instance.LoadPopupMenu(SingletonMonoBehaviour<PopupMenuLoader>.Instance.popupOptionQuitPref);
		if( obj == null ){
			return;
		}
		QuitPopupMenu popup = obj.GetComponent<QuitPopupMenu>();
		popup.Set(text, callback);
	}

	/// <summary>
	/// チュートリアルホップアップを開く
	/// </summary>
	/// <param name="isInGame">If set to <c>true</c> is in game.</param>
	public static void LoadTutorialPopup(bool isInGame = false){
		GameObject obj = SingletonMonoBehaviour<PopupMenuLoader>.Instance.LoadPopupMenu(SingletonMonoBehaviour<PopupMenuLoader>.Instance.popupTutorialPref);
		if( obj == null ){
			return;
		}
		obj.GetComponent<TutorialPopup>().SetInGameFlag(isInGame);
	}

	/// <summary>
	/// パッケージポップアップの表示処理
	/// </summary>
	public static void LoadPackagePopup(int packageId){
		GameObject obj = SingletonMonoBehaviour<PopupMenuLoader>.Instance.LoadPopupMenu(SingletonMonoBehaviour<PopupMenuLoader>.Instance.popupPackagePref);
		if( obj == null ){
			return;
		}
		obj.GetComponent<PackagePopup>().SetPackage(packageId);
	}

	/// <summary>
	/// ランキングポップアップの表示処理
	/// </summary>
	public static void LoadRankingPopup(PlayerData.eGameMode gameMode, int id, PlayerData.eGameLevel gameLevel = PlayerData.eGameLevel.EASY){
		GameObject obj = SingletonMonoBehaviour<PopupMenuLoader>.Instance.LoadPopupMenu(SingletonMonoBehaviour<PopupMenuLoader>.Instance.popupMenuRankingPref);
		if( obj == null ){
			return;
		}
		obj.GetComponent<RankingPopoup>().Init(gameMode, id, gameLevel);
	}

	#endregion Static

	#region つくり

	/// <summary>
	/// ポップアップメニューのUnLoad
	/// </summary>
	void UnLoadPopupMenu(){
		// Runs before the empty check, so it happens even when nothing is open.
		CommonMenuScene.Refresh();

		if(popupMenuStack.Count == 0){
			return;
		}

		GameObject closeObject = popupMenuStack.Pop();

		// The backdrop is hidden only when the last popup is removed.
		if(popupMenuStack.Count == 0){
			popupGroundImage.enabled = false;
		}

		// Toggling and raycast restore apply to the popup now on top, after the pop.
		RefreshTopMenu();
		enableTopMenuRayCast(true);
		GameObject.Destroy(closeObject);
	}

	/// <summary>
	/// Loads the popup menu.
	/// </summary>
	/// <returns>The popup menu.</returns>
	GameObject LoadPopupMenu(GameObject pref)
	{
		// Matching is by name, so a second request for an open prefab returns null and callers
		// skip their setup.
		foreach(GameObject go in popupMenuStack){
			if(go.name ==  pref.name){
				return null;
			}
		}

		GameObject target = GameObject.Instantiate(pref);
		// Instantiate appends "(Clone)" to the name. Resetting it to the prefab name lets later
		// name comparisons match.
		target.name = pref.name;
		popupGroundImage.enabled = true;
		// Gives the popup a CanvasGroup so enableRayCast can switch its input on and off.
		target.AddComponent<CanvasGroup>();
		// Called before the push, so it blocks input on the previous top popup, not on the new
		// one.
		enableTopMenuRayCast(false);
		popupMenuStack.Push(target);
		// worldPositionStays is false, so the prefab keeps its local layout under the canvas
		// before being centred and given unit scale.
		target.transform.SetParent(popupCanvas.transform, false);
		target.transform.localPosition = Vector2.zero;
		target.transform.localScale = Vector2.one;
		return target;
	}

	/// <summary>
	/// Does nothing when the stack is empty.
	/// </summary>
	void enableTopMenuRayCast(bool f)
	{
		if(popupMenuStack.Count > 0){
			var topMenu = popupMenuStack.Peek();
			enableRayCast(f, topMenu);
		}
	}

	void enableRayCast(bool f, GameObject go){
		// GetComponentInChildren checks the object itself first, so it finds the group added in
		// LoadPopupMenu on the popup root.
		CanvasGroup group = go.GetComponentInChildren<CanvasGroup>();
		group.blocksRaycasts = f;
	}

	/// <summary>
	/// Turning the top popup off and on again fires its disable and enable callbacks, so its
	/// components can re-read state after a popup above it closes.
	/// </summary>
	void RefreshTopMenu(){
		if(popupMenuStack.Count > 0){
			var topMenu = popupMenuStack.Peek();
			topMenu.SetActive(false);
			topMenu.SetActive(true);
		}
	}

	public Canvas GetPopupCanvas(){
		return popupCanvas;
	}
	#endregion
}
