namespace Opencoding.WebService
{
	/// <summary>
	/// テストデータ
	/// </summary>
	public class TestData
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
