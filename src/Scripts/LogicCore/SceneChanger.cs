/*
 * Keeps the current and previous scene ID and turns a scene ID into a Unity scene load. Negative
 * IDs are out-game pages: they load additively on top of "OutGameScene" when it is active;
 * otherwise "OutGameScene" is loaded first and told which page to reload. Positive IDs load the
 * scene whose name matches the enum member. Names are turned back into IDs by enum name first,
 * then by `sceneDic`.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ゲーム内シーン遷移管理関数
/// </summary>
public static class SceneChanger
{
	/// <summary>
	/// シーンの種類を表すEnum型
	/// </summary>
	public enum eScene
	{
		/// <summary>
		/// The sign of each value picks the loading path in `ChangeScene`. Every negative member
		/// has a name in `sceneDic`, so `IdToSceneName` finds each one.
		/// </summary>
		TITLE = -1,
		HOME = -2,
		SELECTMODE = -3,
		RESULT = -4,
		SINGLESKIN = -5,
		REWARD = -6,
		AVATAR = -7,
		WELCOME = -8,
		None = 0,
		OutGameScene = 1,
		/// <summary>
		/// Negative like the out-game pages, so "Game" also goes through the "OutGameScene" path,
		/// not a direct load.
		/// </summary>
		Game = -9,
		SandBoxScene = 10,
	}

	public static eScene		PrevScene = eScene.None;
	static eScene				currentScene = eScene.None;
	public static eScene		CurrentScene 
	{
		get { return currentScene; }
		private set { currentScene = value; }
	}
	
	//シーン名とIDの関連付け
	static IDictionary<eScene, string> sceneDic = new Dictionary<eScene, string>() { { eScene.TITLE, "UITitleScene" },
		{ eScene.HOME, "UIHomeScene"},
		{ eScene.SELECTMODE, "UISelectModeScene"},
		{ eScene.RESULT, "UIResultScene"},
		{ eScene.SINGLESKIN, "UISingleSkinScene"},
		{ eScene.REWARD, "UIRewardScene"},
		{ eScene.AVATAR, "UISetAvatarScene"},
		{ eScene.WELCOME, "UIWelcomeScene"},
		{ eScene.Game, "Game"},
		{ eScene.SandBoxScene, "SandBoxScene"}
	};

	//アウトゲームの初期化シーンを示す
	const string OutGameBaseSceneName = "OutGameScene";


	//シーンを追加読み込みする
	public static void LoadLevelAdditive(string sceneName)
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName, UnityEngine.SceneManagement.LoadSceneMode.Additive);
	}

	/// シーンを変更する
	public static void ChangeScene( eScene nextSceneId )
	{
		string currentSceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
		// Both IDs are updated before the load. `None` (0) matches no branch, so it changes these
		// fields and loads nothing.
		PrevScene = CurrentScene;
		CurrentScene = nextSceneId;

		//絶対ロードではかつOutGame起動時(OutGameから遷移ではない)
		if(currentSceneName != OutGameBaseSceneName && (int)nextSceneId < 0)
		{
			//アウトゲーム用シーンをロードし終わってから、次のシーンをロードする
			OutGameScene.SetReLoadSceneName( IdToSceneName(nextSceneId) );
			//アウトゲーム用が開いていなかったら絶対読み込みでアウトゲームを開始する
			UnityEngine.SceneManagement.SceneManager.LoadScene(OutGameBaseSceneName );
		}
		//絶対ロードではかつOutGame中("OutGameScene"から遷移)
		else if(currentSceneName == OutGameBaseSceneName && (int)nextSceneId < 0)
		{
			// Example: with "OutGameScene" active, RESULT (-4) loads "UIResultScene" additively.
			// The same call from "Game" would instead reload "OutGameScene" with "UIResultScene"
			// queued.
			LoadLevelAdditive(IdToSceneName(nextSceneId));
			//相対読み込みでアウトゲームを次ページへ遷移する
		}
		else if((int)nextSceneId > 0)
		{
			// Positive members are loaded by their enum name, so OutGameScene (1) loads
			// "OutGameScene" and SandBoxScene (10) loads "SandBoxScene".
			UnityEngine.SceneManagement.SceneManager.LoadScene(nextSceneId.ToString());
		}


	}
	
	// シーンIDからシーン名を取得
	private static string IdToSceneName(eScene id)
	{
		//各アウトゲーム内のシーンは辞書から
		if ((int)id < 0)
		{
			return sceneDic[id];
		}

		return id.ToString();
	}
	
	// シーン名からシーンIDを取得
	private static eScene SceneNameToId(string name)
	{
		//ゲームシーンの場合
		if ( System.Enum.IsDefined( typeof( eScene ), name ) )
			return (eScene)System.Enum.Parse(typeof(eScene), name);

		//アウトゲームシーンの場合
		foreach(KeyValuePair<eScene, string> pair in sceneDic)
		{
			// Reached only when the name is not an enum member. For example, "UIHomeScene" maps to
			// HOME, and an unknown name falls through to `None`, which loads nothing.
			if (pair.Value == name)
				return pair.Key;
		}
		
		//シーン名をIDに置き換えられなかった場合
		return eScene.None;
	}
	
	//アウトゲームのシーンであるか
	public static bool ExistOutGameScene()
	{
		//アウトゲームが起動状態であるか
		string currentSceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
		// Additive loads keep "OutGameScene" as the active scene, so this stays true while
		// out-game pages are stacked on it.
		return ( currentSceneName == SceneChanger.eScene.OutGameScene.ToString() );
	}


	// 指定した名称のシーンに遷移する(中でシーン名をSceneIdに置き換える)
	public static void ChangeScene( string name )
	{

		ChangeScene(SceneNameToId(name));
	}
}
