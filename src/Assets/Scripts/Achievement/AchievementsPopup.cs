/*
 * Builds the achievements popup. Start shows the Lumi total, hides the selection frame, routes the
 * Android back button to OnBack and starts a coroutine. That coroutine makes sure the achievement
 * icon atlas is cached, then spawns one icon per achievement in sorted order. Tapping an icon
 * calls OnTaps, which moves the frame onto that icon, shows its description and marks the
 * achievement confirmed; the icon itself removes its "new" badge.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using System.Linq;

public class AchievementsPopup : MonoBehaviour
{
    private const string ACIEVEMENT_ICON_FORMAT = "Icon_Achievement_{0}";

	[SerializeField] GameObject contents;

	[SerializeField] GameObject achievementIconPrefab;

	[SerializeField] AchievementsDescription descriptin;

	[SerializeField] Text unLockedText;

	[SerializeField] Text lumiText;

	[SerializeField] RectTransform frameRect;

	AlletraCloud alletraCloud;


	void Start ()
	{
		int maxLumiCount = AchievementManager.GetMaxLumiCount();
		int haveLumiCount = GameInfomationManager.GetStatisticsDataAccess().GetAllLumi();

		SetLumiText(maxLumiCount, haveLumiCount);

		frameRect.gameObject.SetActive (false);

		//Androidの時の戻る処理
		AndroidBackButton.SetBackButtonAction (OnBack);

		//Cloudから持ってくる
		if (alletraCloud == null) {
			alletraCloud = SingletonMonoBehaviour<AlletraCloud>.Instance;
		}

		StartCoroutine (IERoadIcon ());
	}

    IEnumerator IERoadIcon()
    {
        // The atlas is assembled only when AtlasCache lacks it; otherwise the coroutine goes
        // straight to building the icons.
        if (!AtlasCache.dictionary.ContainsKey(Global.achievementIconAtlasImage))
        {
            List<Sprite> sprites = new List<Sprite>();
            var packageList = PackageManager.GetPackageList();
            foreach (var package in packageList)
            {
                // Each package's bundle is opened and the package's icon atlas and its sub-sprites
                // are read. The bundle is then unloaded with false so the sprites already loaded
                // stay usable.
                AssetBundleCreateRequest req = AssetBundle.LoadFromFileAsync(Global.PackageAssetBundlePath(package.Id));
                yield return req;

                AssetBundle bundle = req.assetBundle;
                // 未購入でファイルのないパッケージは飛ばす
                if (bundle == null) continue;
                string atlasName = GetAchievementIconAtlasName(package.Id);

                AssetBundleRequest bundleReq = bundle.LoadAssetWithSubAssetsAsync<Sprite>(atlasName);
                yield return bundleReq;

                Sprite asset = bundleReq.asset as Sprite;
                if (asset != null)
                {
                    sprites.Add(asset);
                }
                Object[] subAsset = bundleReq.allAssets;
                if (subAsset != null)
                {
                    sprites.AddRange(subAsset.Select(c => c as Sprite));
                }
                bundle.Unload(false);
            }

            // Icons shared by all packages come from Resources and join the same cached atlas, so
            // AchievementIcon and AchievementsDescription can look up both kinds under one key.
            Sprite[] sp = Resources.LoadAll<Sprite>(Global.achievementIconAtlasCommonImage);

            sprites.AddRange(sp);

            AtlasCache.SetAtlasByAssetBundle(Global.achievementIconAtlasImage, sprites.ToArray(), AtlasCache.eType.Achievement);
        }

        var achievedCount = AchievementManager.GetAchievedAchievement().Count;

        List<int> all = AchievementManager.GetSortedAllAchievement();

        //Textの表示
        var allAchievementCount = all.Count;
        SetAchievedText(allAchievementCount, achievedCount);

        foreach (int id in all)
        {
            AddAchievementIcon(id);
        }
        // Waits one frame so the layout has sized the contents before its height is read.
        yield return null;
        var height = contents.GetComponent<RectTransform>().rect.height;
        // Offsets the list by half its height: a height of 800 gives -400.
        contents.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -height / 2);
    }

    string GetAchievementIconAtlasName(int packageId)
    {
        PackageMaster.Package package = PackageManager.GetPackage(packageId);
        // Atlas names are Icon_Achievement_ followed by the package name.
        return string.Format(ACIEVEMENT_ICON_FORMAT, package.PackageName);
    }
	void AddAchievementIcon(int id){
		GameObject obj = Instantiate (achievementIconPrefab);
		AchievementIcon icon = obj.GetComponent<AchievementIcon> ();
		icon.SetAchievement(id,OnTaps);
		obj.transform.SetParent(contents.transform, false);
        obj.transform.localPosition = Vector2.zero;
        obj.transform.localScale = Vector2.one;
    }

	void SetAchievedText(int all, int achieved){
		unLockedText.text = string.Format ("{0} of {1} unlocked", achieved, all);
	}

	void SetLumiText(int all, int have){
		lumiText.text = string.Format ("{0} of {1} got Lumi", have, all);
	}
	
	public void OnCloud ()
	{
		alletraCloud.ShowAchievement ();
	}

	public void OnBack ()
	{
		PlaySoundManager.PlayOutGameSe (SeType.eOutGameId.Negative);
		PopupMenuLoader.CloseTopMenu();
	}		

	public void OnTaps(int achievementId, RectTransform rect){
		PlaySoundManager.PlayOutGameSe (SeType.eOutGameId.Positive);
		// The frame is moved in world space onto the tapped cell before it is shown.
		frameRect.position = rect.position;
		frameRect.gameObject.SetActive (true);
		descriptin.SetDescription (achievementId);
		// Confirming here is what makes the icon start without its "new" badge on later openings.
		AchievementManager.SetConfirm (achievementId);
	}

	public void HideFrame(){
		frameRect.gameObject.SetActive (false);
	}
}
