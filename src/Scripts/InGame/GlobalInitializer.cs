/*
 * Runs the app's startup once per launch: registers initializers with an order number, runs those
 * under 100, then chooses an online or offline path from network reachability. Online, it fetches
 * version info and messages, then the list of changed files. It downloads non-package files and
 * package files in two health-checked phases and reruns any initializer that has not yet succeeded
 * after each phase. Offline, it runs the remaining initializers and health-checks the files
 * already on the device. Both paths end by registering sound cue sheets, loading the extra
 * language dictionary and hiding the out-game barrier. `initStateList` and `done` are static, so
 * they outlive scene reloads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

//バージョン情報と追加ファイルバージョン情報を照合し、全てのシステム設定を実行する
//アウトゲームもこのシーンから遷移する
public class GlobalInitializer : SingletonMonoBehaviour<GlobalInitializer>
{
	//開発用アプリ起動時のレベルとモード
	[SerializeField]
	[Header("注意:アプリ起動時に１度だけ設定されます")]
	PlayerData.eGameLevel	gameLevel;
	[SerializeField]
	PlayerData.eGameMode	gameMode;

	//盤面ID
	[SerializeField]
	int			packageId;
	//アバターID
	[SerializeField]
	int			avatarId;
	//スキンID
	[SerializeField]
	int			skinId;

	/// <summary>
	/// Static, so an instance created after a scene reload skips initialization; only `ReStart`
	/// clears it.
	/// </summary>
	static bool done;

	//初期化機能クラス
	class InitializeState{
		public string name;			//初期化クラス名
		public int order;			//初期化順
		public bool isSuccess;		//初期化実行の結果
		/// <summary>
		/// Returns true on success; entries left false are retried in every later pass that filters
		/// on `!isSuccess`.
		/// </summary>
		public System.Func<bool>	initializeFunc;	//登録する初期化の関数ポインタ
		public InitializeState(string name, int order, System.Func<bool> func){
			this.name = name;
			this.order = order;
			this.initializeFunc = func;
		}
	}

	//初期化クラス登録リスト
	static List<InitializeState> initStateList;

	//現在の更新リスト
	List<AdditionalFileVersion> differntVersionList;

	protected override void Awake ()
	{
		base.Awake ();

		//（多重再生成防止）アプリケーション初回起動のみ初期化を行い、シーン間で保持する
		if(done)
			return;
		// Set before any initializer runs, so if `StartInitialize` throws, a later instance does
		// not try again.
		done = true;

		//初期化機能関数コールバックリスト
		if(null == initStateList)
			RegisterInitilizeFunction();

		//初期化処理開始
		StartInitialize();
	}

	/// <summary>
	/// Clearing `done` before loading the splash scene lets the next `Awake` rerun startup. The
	/// static registration list is kept, so it is not rebuilt.
	/// </summary>
	public static void ReStart()
	{
		done = false;
		UnityEngine.SceneManagement.SceneManager.LoadScene("SplashScene");

	}

	//データクリア用オブジェクト生成
	public static void CleanAndReStart()
	{
		// Files are removed before the reload, so the restart finds no packages or sounds and must
		// fetch them again.
		DeletePackageAndSoundFile();
		ReStart();
	}

	//盤面、ステージと音源ファイルの削除
	private static void DeletePackageAndSoundFile()
	{
		FileTools.CleanDirectory( Global.PackageDirPath );
		FileTools.CleanDirectory( Global.soundBaseDir );
	}

	//初期化クラスのリストに機能を登録
	void RegisterInitilizeFunction ()
	{
		// The same name may appear twice with different orders: local data at 20, asset bundle
		// data at 110.
		initStateList = new List<InitializeState>();

		initStateList.Add(new InitializeState("AdditionalFileVersionManager", 
		                                      10,
		                                      AdditionalFileVersionManager.Initialize));
							   
		initStateList.Add(new InitializeState("EnvironmentManager", 
		                                      5,
		                                      EnvironmentManager.Initialize));

		initStateList.Add(new InitializeState("LocalizeManager", 
		                                      20,
		                                      LocalizeManager.Initialize));

		initStateList.Add(new InitializeState("PlayerData", 
		                                      20, 
		                                      PlayerData.Initialize));
		
		initStateList.Add(new InitializeState("PackageManager", 
		                                      110, 
		                                      PackageManager.InitializeAssetBundle));		

		initStateList.Add(new InitializeState("PackageManager",
		                                      20,
		                                      PackageManager.InitializeLocalData));


		initStateList.Add(new InitializeState("SkillManager", 
		                                      110, 
		                                      SkillManager.Initialize));
		initStateList.Add(new InitializeState("SoundManager", 
		                                      110, 
		                                      SoundManager.Initialize));
		
		initStateList.Add(new InitializeState("DefaultRankingManager",
		                                      110,
		                                      DefaultRankingManager.Initialize));


		initStateList.Add(new InitializeState("AvatarManager", 
		                                      110, 
		                                      AvatarManager.Initialize));

		initStateList.Add(new InitializeState("GameInfomationManager", 
		                                     20, 
		                                     GameInfomationManager.Intialize ));

		// 盤面別ベストスコアを管理するマネージャーを追加
		initStateList.Add(new InitializeState("PackageStateManager", 
		                                      20,
		                                      PackageStateManager.Initialize));
			
		initStateList.Add(new InitializeState("AchievementManager",
		                                      110, 
		                                      AchievementManager.InitializeAssetBundle));

		initStateList.Add(new InitializeState("AchievementManager",
		                                      20, 
		                                      AchievementManager.InitializeLocalData));


		// Order 100 lies outside the first pass (`order < 100`) and sorts ahead of every 110 entry
		// in later passes. `DefaultRankingManager.Initialize` reads its master through
		// `AssetBundleResouces`.
		initStateList.Add(new InitializeState("AssetBundleResouces", 100,
		                                      AssetBundleResouces.Initialize));
		
		initStateList.Add(new InitializeState("UserSettings", 20, UserSettings.Initialize));

		initStateList.Add(new InitializeState("AssetBundlePackageResouces", 110,
		                                      AssetBundlePackageResouces.InstantiatePreLoadPackage));
		
	}

	//登録されている初期化機能を指定した順序でメソッド実行を行う
	void StartInitialize()
	{
		//起動に必要なモジュールの初期化を行い、scheduleIDで各初期化モジュールの優先度を割り当てている
		List<InitializeState> stateList = initStateList.Where( c => ( c.order < 100))
			.OrderBy(c => c.order).ToList();
		// Equal orders keep registration order, since `OrderBy` is stable. The first pass runs
		// EnvironmentManager (5), then AdditionalFileVersionManager (10), then the order-20
		// entries. It ignores `isSuccess` and always runs every entry below 100.
		foreach( var state in stateList ){
			state.isSuccess = state.initializeFunc.Invoke();
		}

		//クラウド（CloudOnce）の初期化、保存されている自動サインインを行う
		SingletonMonoBehaviour<AlletraCloud>.Instance.Initialize();

		// Logs the unique-user step only for players not yet registered; step 11 in
		// `OnCompleteDownload` closes the same count.
		if(!PlayerData.IsPlayerRegistered()){
			//ユニークユーザーカウント step1
			TotalAnalytics.CustomEvent("UT_Client_Inilialize","step","Step1",
			                           TotalAnalytics.eType.All);
		}

		// The three `NetworkReachability` values are all handled: no network goes offline, and
		// carrier or LAN goes online.
		switch(Application.internetReachability){
			//オフラインモード
		case NetworkReachability.NotReachable:
			//通信中なしの状態
			StartOffLineInitialize();
			break;
		case NetworkReachability.ReachableViaCarrierDataNetwork:
			//キャリア通信
		case NetworkReachability.ReachableViaLocalAreaNetwork:
			//WiFi通信
			DownloadVersionAndMessage.StartDownloadVersionAndMessage( OnDownLoadVersionAndMessageCallBack );
			break;
		}

	}

	//更新版の確認と、お知らせ情報の取得後の処理
	private void OnDownLoadVersionAndMessageCallBack( bool res )
	{
		// Both failure and a server message lead to a dialog whose close callback starts offline
		// mode; only a clean result with no message continues online.
		if( !res ){
			//情報取得に失敗したのでダイアログを出して、オフラインモード開始
			PopupMenuLoader.LoadDialogPopup(LocalizeManager.Text("COMMON_ERROR"),LocalizeManager.Text("ERROR_DOWNLOAD_DESC_01"),OnErrorToOffLineModeDialogCallBack);
			return;
		}
		
		//お知らせ情報があるかを判定
		if( null != DownloadAndInitializeStatus.Message ){
			//お知らせがあるので、表示後にオフラインモード開始
			PopupMenuLoader.LoadDialogPopup(LocalizeManager.Text("COMMON_ERROR"),DownloadAndInitializeStatus.Message,OnErrorToOffLineModeDialogCallBack);
			return;
		}

		//オンラインモードを開始
		StartOnLineInitialize();
	}

	//オフラインモード開始フックコールバック
	private void OnErrorToOffLineModeDialogCallBack()
	{
		// Offline startup waits one frame through the coroutine, so it begins after the dialog
		// callback has returned.
		StartCoroutine( CoStartOffLineInitialize() );	
	}
	
	private IEnumerator CoStartOffLineInitialize()
	{
		yield return null;
		StartOffLineInitialize();
	}

	//ネットワーク通信が可能な状態で需要なファイルをダウンロードして起動を行う
	private void StartOnLineInitialize()
	{	
		//ダウンロード対象ファイルのリストを取得
		//アプリ初回起動時にイントロダウンロードを走らせる
		if(!PlayerPrefs.HasKey("isFirst")){
			// The key is set before the intro starts, so the intro runs only on the first online
			// launch after install or after PlayerPrefs is cleared.
			PlayerPrefs.SetInt("isFirst", 1);
			IntroDownload.StartIntro();
		}
		// The intro and the file-list download both start here; this method does not wait for the
		// intro.
		DownLoadAdditionalFileList.StartDownloadListFile( OnDownLoadAdditionalFileCallBack );
	}
	
	//追加ダウンロードファイルリストファイルダウンロードコールバック
	private void OnDownLoadAdditionalFileCallBack( List<AdditionalFileVersion> diffList )
	{
		
		// A null list means the download failed. An empty list is a valid result and still
		// continues to the health check.
		if( null == diffList ){
			//情報取得に失敗したのでダイアログを出して、オフラインモード開始
			PopupMenuLoader.LoadDialogPopup(LocalizeManager.Text("COMMON_ERROR"),LocalizeManager.Text("ERROR_DOWNLOAD_DESC_02"),OnErrorToOffLineModeDialogCallBack);
			return;
		}
		//現在の更新リストを保存
		differntVersionList = diffList;
		
		//現在ダウンロードが必要なファイルリストを取得
		List<AdditionalFileVersion> list = AdditionalFileVersionManager.GetFirstDownloadTargetFile();

		//ヘルスチェック
		HealthCheckPackage.HealthCheck(list,OnHelthCheckAdditionalFileCallBack);
	}
	
	//追加ファイルヘルスチェックコールバック
	private void OnHelthCheckAdditionalFileCallBack( List<AdditionalFileVersion> list )
	{
		if(null != differntVersionList){
			// Changed entries with `PackageId <= 0` join this first phase. Entries above 0 wait
			// for `OnHelthCheckPackageCallBack`, so each changed entry belongs to exactly one
			// phase.
			list.AddRange( differntVersionList.Where( c=> c.PackageId <= 0 ) );
		}
		//ヘルスチェック結果でファイルのダウンロードを行う
		//結果は完了通知コールバック
		DownLoadAdditionalFile.StartDownloadFile(list.Distinct().ToList(),OnCompletePreDownload);
	}


	//一括ダウンロード完了通知コールバック
	private void OnCompletePreDownload(bool success)
	{
		//一括ダウンロード後、アウトゲーム以降の初期化を行い起動イベントを切り替える
		List<InitializeState> stateList = initStateList.Where( c => (!c.isSuccess))
			.OrderBy(c => c.order).ToList();
		foreach( var state in stateList ){
			state.isSuccess = state.initializeFunc.Invoke();
		}

		// Package downloads start one frame later in `OnInitializePurchasing`, after this pass's
		// initializers have run.
		StartCoroutine(OnInitializePurchasing());
	}

	//購入盤面のダウンロード
	private IEnumerator OnInitializePurchasing()
	{
		yield return null;
		OnDownloadPurchasedPackageFile();

		yield break;
	}

	private void OnDownloadPurchasedPackageFile()
	{
		List<AdditionalFileVersion> list 
			= AdditionalFileVersionManager.GetDownloadTargetPackageFile();

		//ヘルスチェック
		HealthCheckPackage.HealthCheck(list,OnHelthCheckPackageCallBack);
	}

	//購入リスト盤面ファイルのヘルスチェックコールバック
	private void OnHelthCheckPackageCallBack( List<AdditionalFileVersion> list )
	{
		if(null != differntVersionList){
			// Second phase: only changed entries with a positive `PackageId`. `Distinct` then
			// drops entries that compare equal, so a file that is both stale and changed is listed
			// once.
			list.AddRange( differntVersionList.Where( c=> c.PackageId > 0 ) );
		}

		//ヘルスチェック結果でファイルのダウンロードを行う
		//結果は完了通知コールバック
		DownLoadAdditionalFile.StartDownloadFile(list.Distinct().ToList(),OnCompleteDownload);
	}

	//追加ファイルリストダウンロード完了通知コールバック
	private void OnCompleteDownload(bool success)
	{
		// The version list is saved only when the whole download succeeded. After a failure, the
		// initializers still run, but the stored versions stay as they were.
		if(success){
			//取得に成功したVersion更新リストをバイナリに保存する
			AdditionalFileVersionManager.Save();
		}


		//通信による初期化が完了しているので、Localを更新して未完了の機能を初期化を行う
		List<InitializeState> stateList = initStateList.Where( c => (!c.isSuccess))
			.OrderBy(c => c.order).ToList();
		foreach( var state in stateList ){
			// A third pass retries anything that failed after the pre-download pass; successful
			// entries are skipped.
			state.isSuccess = state.initializeFunc.Invoke();
		}

		//新しい言語リスト追加
		LocalizeManager.Initialize();

		// `LocalizeManager.Initialize` is called again here, outside the list, so its state is
		// rebuilt after the new asset bundles arrive. The additional language dictionary is then
		// loaded for the current language.
		LocalizeManager.LoadAdditionalLangDictionary( AssetBundleResouces.GetLangDictionary(LocalizeManager.GetCurrentLang()) );

		//音源ファイルの登録
		RegistSoundData();

		//表示を遷移
		OutGameScene.HideBarrier();
		IntroDownload.SetActiveTaps();

		PlaySoundManager.PlayOutGameSe(SeType.eOutGameId.Title);

		if(!PlayerData.IsPlayerRegistered()){
			//ユニークユーザーカウント step11
			TotalAnalytics.CustomEvent("UT_Client_Inilialize","step","Step11",
			                           TotalAnalytics.eType.All);
		}

		//オンライン起動をカウント
		TotalAnalytics.CustomEvent("UT_Client_Play_Online","on",1,
		                           TotalAnalytics.eType.All);

		//オフラインモード起動をカウント
		if(PlayerData.GetOfflineNum() > 0){
			// Reports offline launches saved since the last online start, then resets the count.
			// For example, three offline launches followed by an online one sends 3 and stores 0.
			TotalAnalytics.CustomEvent("UT_Client_Play_Offline","off",PlayerData.GetOfflineNum(),
			                           TotalAnalytics.eType.All);
			PlayerData.ChangeOfflineNum(0);
		}

	}

	//オフラインモードの初期化、起動
	private void StartOffLineInitialize()
	{
		
		//ネットワーク通信を行わない初期化を行う
		List<InitializeState> stateList = initStateList.Where( c => (!c.isSuccess))
			.OrderBy(c => c.order).ToList();
		foreach( var state in stateList ){
			// Runs every entry not yet successful, including the 100 and 110 entries, without
			// downloading anything.
			state.isSuccess = state.initializeFunc.Invoke();
		}

		//プレイ可能は盤面ファイルリストの取得
		List<AdditionalFileVersion> list = AdditionalFileVersionManager.GetOffLineModeFile();

		//ダウンロード済みの情報がない
		if(null == list || list.Count == 0){
			//エラー表示
			PopupMenuLoader.LoadDialogPopup(LocalizeManager.Text("COMMON_ERROR"),LocalizeManager.Text("ERROR_DOWNLOAD_DESC_03"),ReStart);
			return;
		}

		//ヘルスチェックを行い、プレイ可能か確認する
		HealthCheckPackage.HealthCheck(list,OnHelthCheckOffLineFileCallBack);
	}

	//プレイ可能な盤面ファイルチェック完了コールバック
	private void OnHelthCheckOffLineFileCallBack( List<AdditionalFileVersion> list )
	{

		// The health check returns the files that still need fetching, as the online path shows by
		// passing its result to the download. Any entry left here means a file is missing, and
		// offline mode cannot fetch it.
		if(null == list || list.Count > 0){
			//必要なファイルがなく、起動できない
			PopupMenuLoader.LoadDialogPopup(LocalizeManager.Text("COMMON_ERROR"),LocalizeManager.Text("ERROR_DOWNLOAD_DESC_04"),ReStart);
			return;
		}

		//音源ファイルの登録
		RegistSoundData();

		//新しい言語リスト追加
		LocalizeManager.Initialize();

		LocalizeManager.LoadAdditionalLangDictionary( AssetBundleResouces.GetLangDictionary(LocalizeManager.GetCurrentLang()) );

		//アウトゲーム表示を遷移
		OutGameScene.HideBarrier();

		// Counts this offline launch; the total is reported and cleared on the next online start.
		PlayerData.ChangeOfflineNum(PlayerData.GetOfflineNum() + 1);

	}

	//音源のデータ登録
	private void RegistSoundData()
	{
		// Order does not matter: each directory's cue sheets are added on their own.
		string [] targetDirArray = new string[]{  Global.soundDataBGMDir,Global.soundDataINTRODir,Global.soundDataSEDir};
		foreach(string dir in targetDirArray) RegistSoundDatainDir(dir);
	}

	//dirにある音源ファイルをデータベースに登録
	private void RegistSoundDatainDir( string dirPath )
	{
		var dir = new System.IO.DirectoryInfo(dirPath);

		// Searches subfolders too. The cue sheet takes the file name without its extension, so
		// `bgm01.acb` is registered as `bgm01`. No separate awb path is given.
		foreach(var fileInfo in dir.GetFiles("*.acb",System.IO.SearchOption.AllDirectories))
		{
			string name = System.IO.Path.GetFileNameWithoutExtension(fileInfo.Name);
			CriAtom.AddCueSheet(name,fileInfo.FullName,string.Empty);
		}
	}

}
