/// <summary>
/// アウトゲームのUIシーンが持つ画面演出（AddSceneToolのイベントから呼ばれる）
/// </summary>
public interface IUIScene
{
	/// <summary>
	/// シーン開始演出
	/// </summary>
	void OnEntryScreenStaging();

	/// <summary>
	/// シーン終了演出（終わったら自分のシーンを削除する）
	/// </summary>
	void OnExitScreenStaging();
}
