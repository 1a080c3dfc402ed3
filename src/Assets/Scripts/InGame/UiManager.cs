/*
 * Reskins the shared in-game UI for the current package. Initialize picks the package by PackageId
 * in SOLO mode or by SkinId in other modes. SetImage then loads each named sprite from that
 * package into the serialized Images, and SetTextColor tints the listed texts. GameManager calls
 * Initialize during its setup, after GameStarter has loaded the package assets.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UiManager : SingletonMonoBehaviour<UiManager> {
	#region private var
	/// <summary>
	/// Sprite names looked up inside the current package.
	/// </summary>
	private const string gridImageName = "Bg_Space";
	private const string guideImageName = "IMG_Guide";
	private const string timeLineImageName = "IMG_Timeline";
	private const string squareCountImageName = "IMG_Squarecount";
	private const string playerBgImageName = "UI_Player_Back";
	private const string enemyBgImageName = "UI_Enemy_Back";
	private const string clearGuageImageName = "UI_Enemy_Gauge_Charge";
	private const string clearGuageBgImageName = "UI_Enemy_Gauge_Back";
	private const string squareImageName = "UI_SquareGauge";
	private const string equalizerImageName = "IMG_Equalizer";
	private const string scoreBackName = "IMG_Score_Back";
	#endregion

	#region ゲーム中の共通UIイメージ読み込み変数
	[SerializeField]
	private Image gridBgImage;
	[SerializeField]
	private Image guideImage;
	[SerializeField]
	private Image timeLineImage;
	[SerializeField]
	private Image squareCountImage;
	[SerializeField]
	private Image playerBgImage;
	[SerializeField]
	private Image enemyBgImage;
	[SerializeField]
	private Image clearGuageImage;
	[SerializeField]
	private Image clearGuageBgImage;
	[SerializeField]
	private Image scoreBack;
	/// <summary>
	/// Every element of this array and of equalizerImage gets the same sprite. The actual lengths
	/// come from the serialized data.
	/// </summary>
	[SerializeField]
	private Image[] squareCounter = new Image[2];
	[SerializeField]
	private Image[] equalizerImage = new Image[12];
	#endregion

	#region Text色
	[SerializeField]
	private List<Text> changeColorTextList = new List<Text> ();
	#endregion

	/// <summary>
	/// Set only by Initialize; SetImage and SetTextColor read it, so Initialize must run first.
	/// </summary>
	private PackageMaster.Package package;

	public void Initialize() {
		if (GameInfomationManager.GameMode == PlayerData.eGameMode.SOLO) {
			package = PackageManager.GetPackage (GameInfomationManager.PackageId);
		} else {
			package = PackageManager.GetPackageBySkinId (GameInfomationManager.SkinId);
		}
		SetImage ();
		SetTextColor ();
	}

	private void SetImage() {
		string cueSheet = package.PackageName + "_InGame";
		// Each sprite is fetched by package id and name.
		gridBgImage.sprite = AssetBundlePackageResouces.GetSprite (package.Id, gridImageName);
		guideImage.sprite = AssetBundlePackageResouces.GetSprite (package.Id, guideImageName);
		timeLineImage.sprite = AssetBundlePackageResouces.GetSprite (package.Id, timeLineImageName);
		squareCountImage.sprite = AssetBundlePackageResouces.GetSprite (package.Id, squareCountImageName);
		playerBgImage.sprite = AssetBundlePackageResouces.GetSprite (package.Id, playerBgImageName);
		enemyBgImage.sprite = AssetBundlePackageResouces.GetSprite (package.Id, enemyBgImageName);
		clearGuageImage.sprite = AssetBundlePackageResouces.GetSprite (package.Id, clearGuageImageName);
		clearGuageBgImage.sprite = AssetBundlePackageResouces.GetSprite (package.Id, clearGuageBgImageName);
		scoreBack.sprite = AssetBundlePackageResouces.GetSprite (package.Id, scoreBackName);
		for (int i = 0; i < squareCounter.Length; i++) {
			squareCounter[i].sprite = AssetBundlePackageResouces.GetSprite (package.Id, squareImageName);
		}
		for (int i = 0; i < equalizerImage.Length; i++) {
			equalizerImage[i].sprite = AssetBundlePackageResouces.GetSprite (package.Id, equalizerImageName);
		}


	}

	private void SetTextColor() {
		Color font;
		// Package 1 gets cyan text; every other package id gets white.
		if (package.Id == 1) {
			font = new Color32 (0, 255, 255, 255);
		} else if (package.Id == 2) {
			font = new Color32 (255, 255, 255, 255);
		} else {
			font = new Color32 (255, 255, 255, 255);
		}
		for (int i = 0;  i < changeColorTextList.Count; i++) {
			changeColorTextList [i].color = font;
		}
	}



}
