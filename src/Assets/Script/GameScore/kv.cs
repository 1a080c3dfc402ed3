/// <summary>
/// スキンIDとその数の組（統計の集計用）
/// </summary>
public class kv<TKey, TValue>
{
	/// <summary>
	/// スキンID（キー）
	/// </summary>
	public TKey SkinId { get; private set; }

	/// <summary>
	/// 数
	/// </summary>
	public TValue Num { get; private set; }

	public kv(TKey skinId, TValue num)
	{
		SkinId = skinId;
		Num = num;
	}
}
