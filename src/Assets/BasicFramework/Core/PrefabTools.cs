using UnityEngine;

/// <summary>
/// プレハブ操作の共通処理
/// </summary>
public static class PrefabTools
{
	/// <summary>
	/// プレハブを生成して親の下に置く
	/// </summary>
	/// <returns>生成したオブジェクト</returns>
	/// <param name="prefab">生成するプレハブ</param>
	/// <param name="parent">親（nullならルートに置く）</param>
	public static GameObject LoadPrefab(GameObject prefab, GameObject parent)
	{
		if (prefab == null)
		{
			return null;
		}

		GameObject go;
		if (parent != null)
		{
			// プレハブのローカル位置・スケールのまま親の下に置く
			go = Object.Instantiate(prefab, parent.transform, false);
		}
		else
		{
			go = Object.Instantiate(prefab);
		}

		// 名前はプレハブと同じにする（"(Clone)"を付けない）
		go.name = prefab.name;
		return go;
	}
}
