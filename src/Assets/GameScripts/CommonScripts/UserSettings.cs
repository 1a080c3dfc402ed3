/*
 * Holds block moving speed, image quality, BGM and SE volume and the blockControls flag as one
 * serializable object, reached through the static data property. The first read of data loads it
 * from Global.userSettingsPath through FileSaver and falls back to defaults when nothing loads.
 * SaveFile writes the current object back to that path. Only when that save succeeds does it pass
 * the serialized string to CloudOnce player settings and ask AlletraCloud to save to cloud
 * storage.
 */
using System;
using UnityEngine.Purchasing;

/// <summary>
/// ユーザー設定
/// </summary>
[System.Serializable]
public class UserSettings
{
    // 移動速度
    public enum eBlockMovingSpeed
    {
        Normal,   // 通常
        Fast,     // 速い
        Fastest,  // 最速
    }
    public eBlockMovingSpeed blockMovingSpeed;

    // 画質
    public enum eQuality
    {
        Hd,  // HD画質
        Sd,  // SD画質
    }
    public eQuality quality;

    // BGM
    public float bgmVolume = 0.3f;

    // SE
    public float seVolume = 0.3f;

    // 左利モード
    public bool blockControls = true;

    static UserSettings _data;
    public static UserSettings data
    {
        get
        {
            if (_data == null)
            {
                Initialize();
            }
            return _data;
        }
        // Assigning null makes the next read reload from the file.
        set { _data = value; }
    }

    /// <summary>
    /// 読み込み
    /// </summary>
    public static Boolean Initialize()
    {
        LoadFile();
        return true;
    }
    public static Boolean SaveFile()
    {
        string stringData = null;
        if (FileSaver.Save(Global.userSettingsPath, _data, out stringData))
        {
            Trollpants.CloudOnce.CloudVariables.PlayerSettings = stringData;
            SingletonMonoBehaviour<AlletraCloud>.Instance.SaveToClousStorage();
            return true;
        }
        else
        {
            return false;
        }
    }
    public static void LoadFile()
    {
        _data = FileSaver.Load<UserSettings>(Global.userSettingsPath);
        if (_data == null)
        {
            _data = new UserSettings();
        }
    }
}
