/*
 * Downloads a manifest bundle from ServerUrl, then each bundle it lists, and shows a sprite from
 * them in image. Both buttons run DownloadAndCache and differ only in the manifest bundle URL;
 * OnGUI prints persistentDataPath on screen.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class AssetBundleTest : MonoBehaviour
{
    public Image image;
    /// <summary>
    /// Taken from the PATCH_SERVER_URL environment variable, falling back to a fixed address when
    /// it is unset.
    /// </summary>
    static readonly string ServerUrl = System.Environment.GetEnvironmentVariable("PATCH_SERVER_URL") ?? "http://203.0.113.56";

	public void OnLoadImage()
    {
            StartCoroutine(DownloadAndCache(ServerUrl + "/AssetBundleTest/iOS", "bg_title_01", 0));
    }
    public void OnLoadImage2()
    {
        StartCoroutine(DownloadAndCache(ServerUrl + "/AssetBundleTest/bg", "bg_title_01", 0));
    }

    IEnumerator DownloadAndCache(string bundleURL, string assetName, int version)
    {
        // Waits frame by frame until the cache system is ready.
        while (!Caching.ready)
            yield return null;

        using (WWW www = new WWW(bundleURL))
        {
            yield return www;
            // A failed manifest download throws, which ends the coroutine.
            if (www.error != null)
                throw new UnityException("WWW download had an error" + www.error);
            AssetBundle bundle = www.assetBundle;
            var assetList = bundle.GetAllAssetNames();
            foreach (var asset in assetList)
            {
                // Every asset in the first bundle is loaded as an AssetBundleManifest, and each
                // bundle it lists is fetched in turn.
                var bundleManifest = bundle.LoadAsset<AssetBundleManifest>(asset);
                var bundleNames = bundleManifest.GetAllAssetBundles();
                foreach (var bundleName in bundleNames)
                {
                    var downLoad = new WWW(ServerUrl + "/AssetBundleTest/" + bundleName);
                    yield return downLoad;
                    if (downLoad.error != null)
                    {
                        // A failed bundle is logged and skipped rather than stopping the loop.
                        Debug.LogError("WWW download had an error" + downLoad.error);
                        downLoad.Dispose();
                        continue;
                    }
                    AssetBundle assetBundle = downLoad.assetBundle;
                    var nameList = assetBundle.GetAllAssetNames();
                    foreach (var name in nameList)
                    {
                        if (assetName == string.Empty)
                            continue;

                        // Bundle asset names come back as lowercase project paths, so matching
                        // uses that form while loading uses assetName.
                        if (name == "assets/images/bg/bg_title_01.png")
                            image.sprite = assetBundle.LoadAsset<Sprite>(assetName);
                    }  
                    // Unload(false) frees the bundle but keeps the already loaded sprite alive.
                    assetBundle.Unload(false);
                    downLoad.Dispose();
                }
            }
            bundle.Unload(false);
        }
    }
    void OnGUI()
    {
        GUILayout.Label(Application.persistentDataPath.ToString());
    }
}
