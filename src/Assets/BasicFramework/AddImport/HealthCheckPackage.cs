/*
 * Checks installed additional files one per frame and passes back the distinct entries that
 * failed. HealthCheck sets validFileList, and StartHealthCheck resets idx and the result list.
 * HealthCheck() then examines the entry at idx, NextFile waits a frame, and CheckComplete records
 * any failure, advances idx and calls HealthCheck() again until every entry is done. A failing
 * file that belongs to a zip is reported as that zip.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using UnityEngine.Events;

/// <summary>
/// パッケージデータのヘルスチェック
/// </summary>
public class HealthCheckPackage : SingletonMonoBehaviour<HealthCheckPackage>
{
    /// <summary>
    /// CRC16計算クラス
    /// </summary>
    [SerializeField] private CRCCalculator calculator;

	/// <summary>
	/// ヘルスチェックでステータスバー表示などに使用
	/// </summary>
	private ProgressPopup progress;
    
    /// <summary>
    /// 現在インストールされているファイルリスト
    /// </summary>
    List<AdditionalFileVersion> validFileList;

    /// <summary>
    /// 不備のあるリスト
    /// </summary>
    List<AdditionalFileVersion> resultFileList;

    /// <summary>
    /// コールバックメソッド
    /// </summary>
    UnityAction<List<AdditionalFileVersion>> healthCheckCallback;

    /// <summary>
    /// Position in validFileList, shared by HealthCheck, OnCompleteCalcCRC16 and CheckComplete; it
    /// advances only in CheckComplete.
    /// </summary>
    int idx = 0;
    
    /// <summary>
    /// 装着されているファイルがおかしくないかチェック  とりあえず問題のあるリストをコールバックする
    /// </summary>
    /// <param name="list">装着されているファイルリスト</param>
	/// <param name="callback">終了時にコールバックするメソッド</param>
	public static void HealthCheck(List<AdditionalFileVersion> list, UnityAction<List<AdditionalFileVersion>> callback)
    {
        Instance.validFileList = list;
        Instance.StartHealthCheck(callback);
    }

    private void StartHealthCheck(UnityAction<List<AdditionalFileVersion>> callback)
    {
        progress = FileDownloader.LoadProgressBarPopup(ProgressPopup.eStatus.FileCheck);
        idx = 0;
        resultFileList = new List<AdditionalFileVersion>();
        healthCheckCallback = callback;
        HealthCheck();
    }

    private void HealthCheck()
    {
        if( validFileList.Count <= idx )
        {
            FileDownloader.CloseProgressBar();
            
            // Distinct collapses a zip reported by several of its members, and an empty list means
            // every file passed.
            healthCheckCallback(resultFileList.Distinct().ToList());
            
            return;
        }

		progress.SetValue(0.0f);

        var af = validFileList[idx];

        // Zip entries themselves are not inspected and always pass.
        if(af.type == AdditionalFileVersion.eFileType.zip)
        {
            NextFile(true);
            return;
        }
       
        var path = AdditionalFileVersionManager.FilePath(af);
        
        if(!File.Exists(path))
        {
            NextFile(false);
            return;
        }
        
        // A file passes only if it exists and its length in bytes equals fileSize. For example, a
        // listed size of 1024 with 1000 bytes on disk fails.
        var fileinfo = new FileInfo(path);
        var filesize = fileinfo.Length;
        
        //サイズの整合性チェック
        //サイズが異なっていれば問題あり
        if( af.fileSize != filesize)
        {
            NextFile(false);
            return;
        }

        //サイズが合っていて、リストのCRCの値が0ならOK
        if(af.Crc == 0)
        {
            NextFile(true);
            return;
        }

        //正常終了とする
        NextFile(true);
    }

    private void NextFile(bool isOk)
    {
        StartCoroutine(CoNextFile(isOk));
    }

    private IEnumerator CoNextFile(bool isOk)
    {
        //これがないとプログレスバーが変化しない
        yield return null;
        CheckComplete(isOk);
    }

    /// <summary>
    /// 対象ファイルのCRCを算出した時点のコールバック
    /// </summary>
    /// <param name="crc"></param>
    private void OnCompleteCalcCRC16(ushort crc)
    {
        // A computed CRC of 0, or one equal to the listed Crc, counts as passing.
        var af = validFileList[idx];

        //算出したCRCが0か、リストのCRCと一致すればtrueとする
        CheckComplete( crc == 0 || af.Crc == crc);
    }

    /// <summary>
    /// ひとつのファイルのチェック終了時に呼ばれる
    /// </summary>
    private void CheckComplete(bool isOk)
    {
		progress.SetValue(1.0f);
        var file = validFileList[idx];

        if(!isOk)
        {
            // A failed entry with no parent zip is reported itself. Otherwise First finds the zip
            // by name in validFileList and throws if that zip is not in the list.
            if( file.parentZipFileName == string.Empty )
            {
                resultFileList.Add( file );
            }
            else
            {
                resultFileList.Add( validFileList.First( c => c.name == file.parentZipFileName ) );
            }
        }

        idx ++;
        
        HealthCheck();
    }
}
