/// <summary>
/// 環境の定数を保持する
/// </summary>
public static class EnvironmentManager
{
	/// <summary>
	/// アプリのバージョン
	/// </summary>
	public const string bundleVersion = "1.2.16";

	/// <summary>
	/// システムが読み込むゲームのバージョンと、表示する用のビルドのバージョン
	/// </summary>
	public const string buildVersion = "1.2.16";

	/// <summary>
	/// サーバーのURLの{0}に入る文字列 prod or stage
	/// </summary>
	const string serverEnviroment = "prod";

	/// <summary>
	/// サーバー内にあるデータが存在するディレクトリ DATA
	/// </summary>
	const string serverDirectory = "DATA";

	/// <summary>
	/// サーバー内のデータディレクトリ内にあるデータのバージョン
	/// </summary>
	const string Platform = "a";

	/// <summary>
	/// DATAディレクトリまでのURLの定数
	/// </summary>
	static readonly string ServerBaseUrl = (System.Environment.GetEnvironmentVariable("PATCH_SERVER_URL") ?? "http://patch.cdn.example") + "/DATA";

	/// <summary>
	/// ダウンロードディレクトリまでのURLの定数　format
	/// </summary>
	static readonly string DownloadBaseUrl = ServerBaseUrl + "/{0}/a";

	/// <summary>
	/// バージョン取得URLの定数　format
	/// </summary>
	static readonly string DownloadListUrl = ServerBaseUrl + "/{0}/a/version_list.dat";

	/// <summary>
	/// バージョン取得URLの定数
	/// </summary>
	public static readonly string VersionPath = ServerBaseUrl + "/alletra1.2.16";

	/// <summary>
	/// 初期化する（常に成功）
	/// </summary>
	public static bool Initialize()
	{
		return true;
	}

	/// <summary>
	/// バージョンファイルのダウンロードURIを取得する
	/// </summary>
	/// <returns>The download file list UR.</returns>
	public static string GetDownloadFileListURI(int listVersion)
	{
		return string.Format(DownloadListUrl, listVersion);
	}

	/// <summary>
	/// ダウンロードのBaseURIを取得する
	/// </summary>
	/// <returns>The download data base URI.</returns>
	/// <param name="listVersion">List version.</param>
	public static string GetDownloadDataBaseUri(int listVersion)
	{
		return string.Format(DownloadBaseUrl, listVersion);
	}
}
