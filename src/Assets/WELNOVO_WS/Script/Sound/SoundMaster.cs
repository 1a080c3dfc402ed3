using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// サウンドセットの読み込み
/// </summary>
/// <remarks>
/// データはAssetBundleリソースからロードされます
/// </remarks>
public class SoundMaster : ScriptableObject
{
    /// <summary>
    /// サウンドのマスター
    /// </summary>
    [SerializeField]
    List<Sound> soundList = new List<Sound>();

    /// <summary>
    /// サウンドのリスト
    /// </summary>
    public List<Sound> SoundList
    {
        // Returns the live list, not a copy, so callers' changes alter the asset's data.
        get { return soundList; }
    }

    /// <summary>
    /// サウンドの再生タイプ
    /// </summary>
    public enum eType
    {
        /// <summary>
        /// The constructor casts an int to this enum, so order matters: 0 is Bgm, 1 Se, 2 Intro.
        /// </summary>
        Bgm,
        Se,
        Intro,
    } // eType

    /// <summary>
    /// サウンドのデータ
    /// </summary>
    [Serializable]
    public class Sound
    {
        // ここから変数定義

        /// <summary>
        /// サウンドのID
        /// </summary>
        [SerializeField]
        int id;

        /// <summary>
        /// サウンドの再生のタイプ
        /// </summary>
        [SerializeField]
        eType type;

        /// <summary>
        /// サウンドのキューシートの名前
        /// </summary>
        [SerializeField]
        string name;

        /// <summary>
        /// 詳細
        /// </summary>
        [SerializeField]
        string detail;

        /// <summary>
        /// コンストラクター
        /// </summary>
        public Sound( int _id, int _type, string _name, string _detail )
        {
            id = _id;
            // No range check: an int outside 0 to 2 is stored as an unnamed eType value.
            type = ( SoundMaster.eType )_type;
            name = _name;
            detail = _detail;
        }

        /// <summary>
        /// サウンドのID
        /// </summary>
        public int Id
        {
            get { return id; }
        } // int Id

        /// <summary>
        /// サウンドのデータタイプ
        /// </summary>
        public SoundMaster.eType Type
        {
            get { return type; }
        } // eType Type

        /// <summary>
        /// キューシートの名前
        /// </summary>
        public string Name
        {
            get { return name; }
        } // string Name

        /// <summary>
        /// サウンドシーケンスの詳細
        /// </summary>
        public string Detail
        {
            get { return detail; }
        } // string Detail

    } // class Sound

    /// <summary>
    /// サウンドのデータ追加
    /// </summary>
    /// <param name="sound">サウンドのクラス</param>
    public void ImportCsv( Sound sound )
    {
        // Appends without checking ids, so duplicates are kept and SoundManager.GetSound returns
        // the first.
        soundList.Add( sound );
    } // void ImportCsv( Sound sound )

} // class SoundMaster : ScriptableObject
