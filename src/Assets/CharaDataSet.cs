/*
 * Stores character entries in a ScriptableObject and indexes them by id when the asset is enabled.
 * CharaDataManager's static getters reach that set through the singleton instance and return one
 * field of the matching entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharaDataSet : ScriptableObject
{

	public enum eId
	{
		India = 0,
		Space,
		Ny,
		Disco
	}

	[SerializeField]
	CharaData[] data;
	private Dictionary<eId, CharaData> dic = new Dictionary<eId, CharaData> ();

	private void OnEnable ()
	{
		foreach (CharaData d in data)
		{
			// If two entries share an id, the later one in the array overwrites the earlier.
			dic [d.id] = d;
		}
	}

	public CharaData this [CharaDataSet.eId id]
	{
		get
		{
			// An id with no entry throws KeyNotFoundException. Every CharaDataManager getter
			// passes through this lookup.
			return dic [id];
		}
	}
}

public class CharaData : ScriptableObject {

    public CharaDataSet.eId id;
    public string name;
    public GameObject spainDataObject;
    public string homeName;
    public string detail;
}

public class CharaDataManager : SingletonMonoBehaviour<CharaDataManager> {

    [SerializeField] CharaDataSet charaDataSet;

    /// <summary>
    /// These getters need the CharaDataManager instance to exist and its charaDataSet to be
    /// assigned.
    /// </summary>
    public static CharaData GetCharaData(CharaDataSet.eId id) {
        return SingletonMonoBehaviour<CharaDataManager>.Instance.charaDataSet[id];
    }
    public static string GetCharaName(CharaDataSet.eId id) {
        return SingletonMonoBehaviour<CharaDataManager>.Instance.charaDataSet[id].name;
    }
    public static GameObject GetCharaSpainObject(CharaDataSet.eId id) {
        return SingletonMonoBehaviour<CharaDataManager>.Instance.charaDataSet[id].spainDataObject;
    }
    public static string GetCharaHome(CharaDataSet.eId id) {
        return SingletonMonoBehaviour<CharaDataManager>.Instance.charaDataSet[id].homeName;
    }
    public static string GetCharaDetail(CharaDataSet.eId id) {
        return SingletonMonoBehaviour<CharaDataManager>.Instance.charaDataSet[id].detail;
    }
}
