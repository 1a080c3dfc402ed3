/*
 * Base for web API requests. Each subclass names its API through apiId and fills requestParams by
 * passing its own constructor's argument values to RequestParamConvert. Using reflection, that
 * method stores each value under the name of the matching constructor parameter.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Opencoding.WebService
{
	/// <summary>
	/// WebAPIリクエストの基底クラス
	/// 派生クラスはコンストラクタの引数をリクエストパラメータとして渡し、apiIdでAPIを示す
	/// </summary>
	/// <typeparam name="TResponse">レスポンスデータの型</typeparam>
	public abstract class BaseAPI<TResponse> where TResponse : ResponseDataBase
	{
		/// <summary>
		/// リクエストパラメータ（パラメータ名と値）
		/// </summary>
		private Dictionary<string, object> requestParams = new Dictionary<string, object>();

		protected BaseAPI()
		{
		}

		/// <summary>
		/// APIのID（派生クラスで指定する）
		/// </summary>
		public virtual string apiId { get { return string.Empty; } }

		/// <summary>
		/// コンストラクタの引数の値を、引数名をキーにしたリクエストパラメータに変換する
		/// </summary>
		/// <typeparam name="T">引数名を取るAPIクラス（値と同じ数の引数を持つコンストラクタ）</typeparam>
		/// <param name="values">コンストラクタの引数の値（引数の順）</param>
		protected void RequestParamConvert<T>(object[] values)
		{
			// The first public or non-public constructor with a matching argument count wins, and
			// reflection does not guarantee constructor order. Example: (string userId, int score)
			// with {"a", 10} gives userId = "a" and score = 10.
			var ctor = typeof(T).GetConstructors(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
				.FirstOrDefault(c => c.GetParameters().Length == values.Length);
			if (ctor == null)
			{
				throw new System.ArgumentException(typeof(T).Name + " に引数 " + values.Length + " 個のコンストラクタがありません");
			}

			// Clearing first makes each call replace the earlier parameters rather than merge with
			// them.
			requestParams.Clear();
			var parameters = ctor.GetParameters();
			for (int i = 0; i < parameters.Length; i++)
			{
				requestParams[parameters[i].Name] = values[i];
			}
		}
	}
}
