using UnityEngine;

/// <summary>
/// アプリ内でWebページを開く
/// </summary>
public class WebView : SingletonMonoBehaviour<WebView>
{
	/// <summary>
	/// 指定したURLのページを開く
	/// </summary>
	/// <param name="url">開くページのURL</param>
	public void Create(string url)
	{
		if (string.IsNullOrEmpty(url))
		{
			Debug.LogWarning("WebView: URLがありません");
			return;
		}

		Application.OpenURL(url);
	}
}
