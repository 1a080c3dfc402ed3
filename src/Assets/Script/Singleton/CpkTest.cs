/*
 * Downloads a CPK archive from RemoteUrl into CriWare.installTargetPath, binds it through a
 * CriFsBinder and shows an image read from it. OnEnable creates the binder and paths, and
 * OnDisable stops pending installs, unbinds and disposes the binder in that order. The install
 * button chains install, bind and load as one coroutine, and the load runs only when binding
 * produced a nonzero bindId.
 */
using System.IO;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CpkTest : MonoBehaviour
{
    #region URL
    static readonly string RemoteUrl = (System.Environment.GetEnvironmentVariable("PATCH_SERVER_URL") ?? "http://203.0.113.56") + "/AssetBundleTest/";
    const string ImageFilename = "bg/bg_title_01.png";
    const string CpkFilename = "test.cpk";
    #endregion URL

    string localCpkPath;
    string localImagePath;
    string remoteCpkPath;

    CriFsBinder binder;
    /// <summary>
    /// Zero means nothing is bound; UnbindCpk and InstallAndBindCpk both rely on this.
    /// </summary>
    uint bindId;
    Sprite sprite;
    public Image image;

    /// <summary>
    /// One slot per request_index; Install fills a slot while its request runs and clears it
    /// afterward, so reset can stop whatever is still in flight.
    /// </summary>
    CriFsInstallRequest[] installRequest = new CriFsInstallRequest[2] { null, null };
    void OnEnable ()
    {
		this.binder				= new CriFsBinder();
		this.localCpkPath		= Path.Combine(CriWare.installTargetPath, CpkFilename);
		this.localImagePath		= Path.Combine(CriWare.installTargetPath, ImageFilename);
		this.remoteCpkPath		= Path.Combine(CpkTest.RemoteUrl, CpkFilename);
	}

	void OnDisable ()
    {
        this.reset();
        this.UnbindCpk();
		// Unbinding above happens before the binder is disposed.
		this.binder.Dispose();
		this.binder = null;
	}

    #region リセット
	void reset ()
    {
        foreach (var r in this.installRequest)
        {
            if (r != null)
            {
                r.Stop();
            }
        }
        if (this.sprite) this.sprite = null;

        this.UnbindCpk();
    }

    void UnbindCpk ()
    {
        if (this.bindId > 0) {
			CriFsBinder.Unbind(this.bindId);
			this.bindId = 0;
		}
    }
    #endregion


    #region  ダウンロード
    public void OnClickInstallButton ()
    {
        StartCoroutine(this.InstallAndBindCpk());
    }

    IEnumerator InstallAndBindCpk ()
    {
        this.UnbindCpk();

        // ダウンロード開始
        yield return this.StartCoroutine(this.Install(this.remoteCpkPath, this.localCpkPath, 0));

        // ダウンロードしてきたCPKファイルをバインド
        yield return this.StartCoroutine(this.BindCpk(this.localCpkPath));

        // BindしたCPKファイル内にあるデータを読み込む
        if (this.bindId > 0)
            this.StartCoroutine(this.LoadImageFile(this.localImagePath));
    }

	IEnumerator Install (string src_path, string install_path, int request_index)
    {
		// An install error is only logged, so InstallAndBindCpk still goes on to bind; bindId then
		// stays zero unless that bind succeeds.
		this.installRequest[request_index] = CriFsUtility.Install(null, src_path, install_path);
		yield return this.installRequest[request_index].WaitForDone(this);
		if (this.installRequest[request_index].error != null)
        {
			Debug.LogError("Install failed: " + this.installRequest[request_index].error);
		}
		this.installRequest[request_index] = null;
	}

    IEnumerator BindCpk (string path)
    {
		// 既にバインド済みなら解除。
		this.UnbindCpk();

		// 追加していたCPKファイルを名前(バインド時に指定したFullpath)を元にしてバインド
		var request = CriFsUtility.BindCpk(this.binder, path);
		yield return request.WaitForDone(this);
		if (request.error == null)
        {
			// バインドIDを保存しておく
			this.bindId = request.bindId;
		}
		else
			Debug.LogError("Bind failed: " + request.error);
	}

    IEnumerator LoadImageFile(string path)
    {
        var request = CriFsUtility.LoadFile(this.binder, "/" + ImageFilename, 1024 * 1024);
        yield return request.WaitForDone(this);
        if (request.error == null)
        {
            // LoadImage resizes this 1×1 placeholder to the decoded image, so the fixed 1440×1920
            // rect below assumes an image at least that large; Vector2.zero puts the pivot at the
            // bottom-left.
            var texture = new Texture2D(1, 1);
            texture.LoadImage(request.bytes);
            this.image.sprite = Sprite.Create(texture, new UnityEngine.Rect(0, 0, 1440, 1920), Vector2.zero);
        }
    }
    #endregion ダウンロード
}
