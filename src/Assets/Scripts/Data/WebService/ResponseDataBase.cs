namespace Opencoding.WebService
{
	/// <summary>
	/// WebAPIレスポンスデータの基底クラス
	/// </summary>
	[System.Serializable]
	public class ResponseDataBase
	{
	}
}
