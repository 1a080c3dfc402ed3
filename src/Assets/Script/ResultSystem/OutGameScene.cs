/*
 * Static hub for out-of-game scenes. RequestEntryScene records the new AddSceneTool as current,
 * runs its entry staging and then the previous scene's exit staging. It also loads, refreshes or
 * unloads the additive common menu scene according to the header and footer flags. A barrier
 * object found in Awake is shown, tinted through its Image, or hidden around transitions. Start
 * loads any UI scene name queued by SetReLoadSceneName. All state is static, so it outlives the
 * component instance and scene that set it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// ゲーム外でのシーンの管理を行う
/// </summary>
public class OutGameScene : MonoBehaviour
{
	//------------------------------------------------------------------------
	//	定数
	//-------------------------------------------------------------------------

	//!ゲーム外シーン共通メニュー
	private const string CommonMenuSceneName = "UICommonMenuScene";

	//------------------------------------------------------------------------
	//	Static変数
	//-------------------------------------------------------------------------

	//!現在のシーン
	private static AddSceneTool currentScene = null;

	//!前のシーン
	private static AddSceneTool previousScene = null;

	//!表示するUIのSceneName
	private static string preLoadUISceneName = null;

	//! Scene遷移時のバリアActiveSceneObject
	private static GameObject barrierScene = null;

	//! Scene遷移時のバリア
	private static Image barrierImage = null;

	//-------------------------------------------------------------------------
	//	メンバー関数
	//-------------------------------------------------------------------------

	public static void SetReLoadSceneName (string name)
	{
		// Start reads this value, and nothing here clears it, so it is loaded again on each later
		// Start until it is replaced.
		preLoadUISceneName = name;
	}

	public static void RequestEntryScene (AddSceneTool newScene, bool useFooter, bool useHeader)
	{
		
		LoadMenu (useFooter, useHeader);
		previousScene = currentScene;
		currentScene = newScene;
		currentScene.OnEntryScreenStaging ();
		// Null on the first request, when no scene has been entered yet.
		if (previousScene != null) {
			previousScene.OnExitScreenStaging ();
		}

	}

	//ロード
	private static void LoadMenu (bool footer, bool header)
	{
		// If either flag is set, the menu stays. The flags are stored on CommonMenuScene before
		// loading so a freshly loaded menu can read them, while an already loaded menu is told to
		// Refresh.
		if (footer || header) {
			CommonMenuScene.useFooter = footer;
			CommonMenuScene.useHeader = header;
			if (!SceneManager.GetSceneByName (CommonMenuSceneName).isLoaded) {
				SceneManager.LoadScene (CommonMenuSceneName, LoadSceneMode.Additive);
			} else {
				CommonMenuScene.Refresh ();
			}
		} else {
			SceneManager.UnloadScene (CommonMenuSceneName);
			Resources.UnloadUnusedAssets ();
		}
	}

	/// <summary>
	/// Sceneの削除
	/// </summary>
	/// <param name="name">Name.</param>
	public static void DeleteSceneBySceneName (string name)
	{
		//Scene削除
		SceneManager.UnloadScene (name);
		//アセット削除
		Resources.UnloadUnusedAssets ();
	}

    /// <summary>
    /// Scene遷移時にバリアを張る。
    /// </summary>
    public static void ShowBarrier()
    {
        ShowBarrier( Color.clear );
    }

    /// <summary>
    /// Scene遷移時にバリアを張る。
    /// </summary>
    public static void ShowBarrier( Color col )
    {
        // barrierScene is null until some OutGameScene has run Awake, and until then both barrier
        // calls do nothing.
        if (null != barrierScene)
        {
            barrierScene.SetActive(true);
            barrierImage.color = col;
        }
    }

    /// <summary>
    /// Scene遷移時のバリアを消す。
    /// </summary>
    public static void HideBarrier()
    {
        if (null != barrierScene)
        {
            barrierScene.SetActive(false);
        }
    }

	//-------------------------------------------------------------------------
	//	Unity上の処理
	//-------------------------------------------------------------------------

	/// <summary>
	/// 初期化処理
	/// </summary>
	private void Awake ()
	{
        barrierScene = GameObject.Find( "SceneBarrier" );
        barrierImage = barrierScene.GetComponent<Image>();
        HideBarrier();
	}

	/// <summary>
	/// 開始処理
	/// </summary>
	private void Start ()
	{
        if (preLoadUISceneName != null)
        {
            SceneChanger.LoadLevelAdditive(preLoadUISceneName);
        }
	}
}
