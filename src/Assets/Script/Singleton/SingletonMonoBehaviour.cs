using UnityEngine;

/// <summary>
/// シーン上に一つだけ存在するコンポーネントの基底クラス
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	static T instance;

	public static T Instance
	{
		get
		{
			//破棄済み、または未登録ならシーンから探す（Awakeを隠した派生クラスもここで見つかる）
			if(instance == null)
				instance = (T)FindObjectOfType(typeof(T));
			return instance;
		}
	}

	protected virtual void Awake()
	{
		// The first instance to wake keeps the slot; later ones never replace it.
		if(instance == null)
			instance = this as T;
	}

	protected virtual void OnDestroy()
	{
		// Only the registered instance clears the slot, so destroying a duplicate leaves it
		// intact.
		if(instance == this)
			instance = null;
	}
}
