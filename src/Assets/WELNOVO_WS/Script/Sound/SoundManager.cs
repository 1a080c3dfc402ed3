using System.Linq;
using UnityEngine;

/// <summary>
/// サウンド管理
/// </summary>
public class SoundManager
{
    /// <summary>
    /// サウンドマスター
    /// </summary>
    [SerializeField]
    static SoundMaster soundMaster;

    /// <summary>
    /// 初期化
    /// </summary>
    /// <returns>成功したらtrueを返す</returns>
    public static bool Initialize()
    {
        soundMaster = AssetBundleResouces.GetSoundMaster();
        return soundMaster != null;
    }

    /// <summary>
    /// サウンドを取る
    /// </summary>
    /// <returns>サウンドクラス</returns>
    /// <param name="id">ID</param>
    public static SoundMaster.Sound GetSound( int id )
    {
        if( soundMaster == null )
        {
            // The result is ignored; if loading returns null, the lookup below throws
            // NullReferenceException.
            Initialize();
        }

        // First throws InvalidOperationException when no entry has this id; with duplicate ids the
        // earliest entry wins.
        return soundMaster.SoundList.First( s => s.Id == id );
    }

    /// <summary>
    /// サウンドの名前を返す
    /// </summary>
    /// <returns>サウンドの名前</returns>
    /// <param name="soundId">サウンドID</param>
    public static string GetSoundName( int soundId )
    {
        var sound = GetSound( soundId );
        return sound.Name;
    }

}
