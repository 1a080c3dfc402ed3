/// <summary>
/// ActivePlatformObjectで表示するプラットフォーム
/// </summary>
public enum eActivePlatform
{
	None,			// どこでも表示しない
	All,			// すべて
	Android,		// Android
	iOS,			// iOS
	UnityEditor,	// Unityエディタ
}
