namespace Opencoding.WebService
{
	/// <summary>
	/// AAAAデータ
	/// </summary>
	public class AAAAData
	{
		/// <summary>
		/// レスポンスデータ
		/// </summary>
		[System.Serializable]
		public class ResponseData : ResponseDataBase
		{
		}
	}
}
