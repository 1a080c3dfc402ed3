/*
 * Shows the rewards earned in the last game in two tap-driven phases. Start picks the first panel:
 * the image panel when avatars or skins were earned, otherwise the text panel for lumi with the
 * image phase marked done. IESlide splits the achieved rewards into lumi and item lists, slides
 * each item in from the right and waits for a tap before sliding it out, then waits for the image
 * phase to end and shows lumi titles in pages of up to five. OnTap advances the phases through
 * three flags shared with IESlide and, on the final tap, changes scene, stopping recording first
 * when it is on.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

//スキン・アバター報酬獲得時に表示するシーンのUI
public class UIRewardScene : MonoBehaviour , IUIScene
{
	[SerializeField] private FadeCanvas fadeCanvas;
	[SerializeField] private UIRewardText uiRewardText;
	[SerializeField] private UIRewardImage uiRewardImage;
	[SerializeField] private RectTransform slideRewardImage;
	[SerializeField] private Image rewardImage;
	[SerializeField] private Text titleText;
	[SerializeField] private Text unlockText;
	[SerializeField] private GameObject recordingObject;
	/// <summary>
	/// Each reward list is filled in step with its title list, so the same index gives a reward and
	/// the title of the achievement that granted it.
	/// </summary>
	private List<RewardMaster.Reward> lumiRewardList = new List<RewardMaster.Reward>();
	private List<string> lumiRewardTitleList = new List<string>();
	private List<RewardMaster.Reward> itemRewardList = new List<RewardMaster.Reward>();
	private List<string> itemRewardTitleList = new List<string>();
	/// <summary>
	/// isRewardImageEnd marks the item phase finished; isRewardImageTap and isRewardTextTap are set
	/// by OnTap and consumed by the waits in IESlide.
	/// </summary>
	private bool isRewardImageEnd = false;
	private bool isRewardImageTap = false;
	private bool isRewardTextTap = false;

	void Start ()
	{
		uiRewardText.gameObject.SetActive( false );

		bool isAchievementDataExists = false;
		
		if ( AchievementManager.GetLastGameAvatarCount() > 0
		    || AchievementManager.GetLastGameSkinCount() > 0 )
		{
			isAchievementDataExists = true;
		}
		else
		{
			isAchievementDataExists = false;
		}

		uiRewardImage.gameObject.SetActive( isAchievementDataExists );

		if ( AchievementManager.GetLastGameLumiCount() > 0 )
		{
			if ( isAchievementDataExists )
			{
				uiRewardText.gameObject.SetActive( false );
			}
			else
			{
				// With only lumi rewards the image phase is skipped by marking it ended, so
				// IESlide goes straight to the text pages; with no rewards at all both panels stay
				// hidden.
				isRewardImageEnd = true;
				uiRewardText.gameObject.SetActive( true );
			}
		}

		StartCoroutine( IESlide() );

		//Everyplayボタンを表示する設定なら表示
		recordingObject.SetActive( PlayerData.GetRecordingType() != PlayerData.eRecordingType.Off );
	}

	private IEnumerator IESlide()
	{
		List<AchievementMaster.AchievementConditionTable> lastAchivedIdList = AchievementManager.GetLastAchivedIdList();
		for ( int i = 0; i < lastAchivedIdList.Count; i++ )
		{
			for ( int j = 0; j < lastAchivedIdList[i].RewardIdList.Count; j++ )
			{
				RewardMaster.Reward reward = AchievementManager.GetReward( lastAchivedIdList[i].RewardIdList[j] );
				if ( reward.Type == RewardMaster.eRewardType.Lumi )
				{
					lumiRewardList.Add( reward );
					lumiRewardTitleList.Add( lastAchivedIdList[i].Title );
				}
				else
				{
					itemRewardList.Add( reward );
					itemRewardTitleList.Add( lastAchivedIdList[i].Title );
				}
			}
		}

		// Each item reward sets its sprite and unlock text; a type other than Avatar or Skin is
		// skipped before its title and slide.
		for ( int i = 0; i < itemRewardList.Count; i++ )
		{
			switch ( itemRewardList[i].Type )
			{
				case RewardMaster.eRewardType.Avatar:
					PackageMaster.Package package = PackageManager.GetPackageByAvatarId( itemRewardList[i].Param );
					rewardImage.sprite = AssetBundlePackageResouces.Avatar.GetAvatarSprite(itemRewardList[i].Param, "Avatar_Icon_on_" + itemRewardList[i].Param, AssetBundleAvatar.eAtlasType.Icon);
					unlockText.text = LocalizeManager.ReplaceIdText("REWARD_UNLOCK_AVATAR", "[AVATAR_NAME]", AvatarManager.GetAvatar(itemRewardList[i].Param).DisplayName);
					break;
				case RewardMaster.eRewardType.Skin:
					SkinMaster.Skin skin = SkinManager.GetSkin( itemRewardList[i].Param );
					rewardImage.sprite = AssetBundlePackageResouces.Skin.GetSprite(skin.Id, "IMG_SkinJacket_" + skin.SkinName + "_on", AssetBundleSkin.eAtlasType.Jacket);
					unlockText.text = LocalizeManager.ReplaceIdText("REWARD_UNLOCK_SKIN", "[SKIN_NAME]", skin.DisplayName);
					break;
				default:
					//ここには来ないはずだぞ
					continue;
			}
			titleText.text = itemRewardTitleList[i];
			// The image starts 1000 units to the right and moves 100 units per frame, reaching 0
			// after 10 frames, where it is clamped.
			slideRewardImage.anchoredPosition = new Vector2( 1000, 0 );
			yield return new WaitWhile( () => 
			{
				slideRewardImage.anchoredPosition = new Vector2( slideRewardImage.anchoredPosition.x - 100, 0 );
				if ( slideRewardImage.anchoredPosition.x <= 0 )
				{
					slideRewardImage.anchoredPosition = new Vector2( 0, 0 );
					return false;
				}
				return true;
			} );

			// The last item stays on screen with no tap wait or slide-out, so the next tap reaches
			// OnTap's image-end branch.
			if ( i == itemRewardList.Count - 1 ) break;//最後の一人のアニメーションは行わない

			yield return new WaitWhile( () => 
			{
				return !isRewardImageTap;
			} );
			isRewardImageTap = false;
			yield return new WaitWhile( () => 
			{
				slideRewardImage.anchoredPosition = new Vector2( slideRewardImage.anchoredPosition.x - 100, 0 );
				if ( slideRewardImage.anchoredPosition.x <= -1000 )
				{
					slideRewardImage.anchoredPosition = new Vector2( -1000, 0 );
					return false;
				}
				return true;
			} );

		}

		//最後はタップで次に行くのでこちらのアニメーションは行わない分強制的に終了するようにしておく
		isRewardImageTap = true;

		// Waits until OnTap sets isRewardImageEnd; since isRewardImageTap was forced true above,
		// the first tap after the last item appears ends the image phase.
		yield return new WaitWhile( () => 
			{
				return !isRewardImageEnd;
			} );

		List<string> lumiList = new List<string>();
		for ( int i = 0; i < lumiRewardList.Count; i++ )
		{
			switch ( lumiRewardList[i].Type )
			{
				case RewardMaster.eRewardType.Lumi:
					lumiList.Add( lumiRewardTitleList[i] );
					break;
				default:
					//ここには来ないはずだぞ
					continue;
			}

			// Titles are shown in pages of five and the coroutine waits for a tap between pages;
			// e.g. 12 titles give pages of 5 and 5 inside the loop, then 2 after it.
			if ( lumiList.Count >= 5 )
			{
				uiRewardText.Initialize( lumiList );
				lumiList.Clear();
				uiRewardText.SlideIn();

				// No tap wait follows the final title, so a count that is a multiple of five ends
				// without an extra empty page.
				if ( i == lumiRewardList.Count - 1 ) break;//最後の一人のアニメーションは行わない

				yield return new WaitWhile( () => 
				{
					return !isRewardTextTap;
				} );
				isRewardTextTap = false;
			}
		}
		if ( lumiList.Count > 0 )
		{
			uiRewardText.Initialize( lumiList );
			uiRewardText.SlideIn();
		}

		//最後はタップで次に行くのでこちらのアニメーションは行わない分強制的に終了するようにしておく
		isRewardTextTap = true;
	}

	public void OnTap()
	{
		PlaySoundManager.PlayOutGameSe(SeType.eOutGameId.Positive);
		int lumiCount = AchievementManager.GetLastGameLumiCount();
		if ( isRewardImageEnd)
		{
			// In the text phase the first tap stops the running slides and sets isRewardTextTap,
			// which also releases IESlide's wait and lets it show the next page; once IESlide
			// leaves the flag set, the next tap leaves the scene.
			if ( !isRewardTextTap )
			{
				isRewardTextTap = true;
				uiRewardText.SlideStop();
			}
			else
			{
				OutGameScene.ShowBarrier();
				//Everyplayオフの場合は即座に移行
				if(PlayerData.GetRecordingType() == PlayerData.eRecordingType.Off)
				{
					//シーン移行
					if(GameInfomationManager.GameMode == PlayerData.eGameMode.SOLO)
					{
						SceneChanger.ChangeScene(SceneChanger.eScene.SELECTMODE);
					}
					else
					{
						SceneChanger.ChangeScene(SceneChanger.eScene.SINGLESKIN);
					}
					return;
				}

				StartCoroutine(IEStopRecording());
			}
		}
		else
		{
			// In the image phase a tap releases IESlide's wait so the current item slides out;
			// once the last item is up the flag is already true, so the tap ends the image phase.
			if ( !isRewardImageTap )
			{
				isRewardImageTap = true;
			}
			else
			{
				isRewardImageEnd = true;
				// Without lumi rewards the text phase is marked done and OnTap recurses once into
				// the leave branch, so a single tap ends the image phase and changes scene.
				if ( lumiRewardList.Count <= 0 )
				{
					isRewardTextTap = true;
					OnTap();
				}
				else
				{
					uiRewardImage.gameObject.SetActive( false );
					uiRewardText.gameObject.SetActive( true );
					// The text panel starts with every label hidden; IESlide fills it after its
					// wait on isRewardImageEnd is released.
					uiRewardText.Initialize( new List<string>() );
				}
			}
		}
	}

	/// <summary>
	/// Stops the face camera session first when FullOn, waiting one frame, then stops recording and
	/// changes scene by the same mode rule as OnTap.
	/// </summary>
	private IEnumerator IEStopRecording()
	{
		if(PlayerData.GetRecordingType() == PlayerData.eRecordingType.FullOn)
		{
			Everyplay.FaceCamStopSession();
			yield return null;
		}
		Everyplay.StopRecording();

		//シーン移行
		if(GameInfomationManager.GameMode == PlayerData.eGameMode.SOLO)
		{
			SceneChanger.ChangeScene(SceneChanger.eScene.SELECTMODE);
		}
		else
		{
			SceneChanger.ChangeScene(SceneChanger.eScene.SINGLESKIN);
		}
	}

	public void OnStopRecording()
	{

		if(PlayerData.GetRecordingType() != PlayerData.eRecordingType.Off)
		{
			StartCoroutine(IERecording());
		}
	}

	/// <summary>
	/// Same sequence as on the result screen: stop face camera for FullOn, stop recording, play the
	/// last recording and pause sound until the viewer closes.
	/// </summary>
	private IEnumerator IERecording()
	{
		if(PlayerData.GetRecordingType() == PlayerData.eRecordingType.FullOn)
		{
			Everyplay.FaceCamStopSession();
			yield return null;
		}

		Everyplay.StopRecording();
		yield return null;
		Everyplay.PlayLastRecording();
		TotalAnalytics.CustomEvent("UT_Client_EveryPlay" , "feed" , true , TotalAnalytics.eType.All);// UT計測
		PlaySoundManager.Pause();
		Everyplay.WasClosed += CloseEveryplay;
	}
	private void CloseEveryplay()
	{
		PlaySoundManager.Resume();
		Everyplay.WasClosed -= CloseEveryplay;
	}

	public void OnEntryScreenStaging()
	{
		// EntryのFadeStart
		fadeCanvas.StartFadeIn();
	}
	public void OnExitScreenStaging()
	{
		StartCoroutine( ExitStaging() );
	}
	private IEnumerator ExitStaging()
	{
		// フェード時間取得
		float t = fadeCanvas.FadeOutSec;
		// フェード開始
		fadeCanvas.StartFadeOut();
		// 指定されたフェード時間分待つ
		yield return new WaitForSeconds(t);

		// オブジェクトの削除
		OutGameScene.DeleteSceneBySceneName( gameObject.GetComponent<AddSceneTool>().GetSceneName() );
		OutGameScene.HideBarrier();
	}

	public void OnSNSClick(int type){

		SocialManager.Instance.OnClickFeedImage(type);

		string sns="";
		// The SNS label prefix depends on the phase, SNS_2 while items show and SNS_3 afterwards,
		// and the type digit is appended; e.g. Twitter in the text phase logs SNS_32.
		if(isRewardImageEnd)
		{
			sns = "SNS_3";
		}
		else
		{
			sns = "SNS_2";
		}

		switch( (SocialManager.Type)type){
		case SocialManager.Type.Facebook:
			TotalAnalytics.CustomEvent("UT_Client_SNS" , "sns" , sns + "1"  , TotalAnalytics.eType.All);
			break;
		case SocialManager.Type.Twitter:
			TotalAnalytics.CustomEvent("UT_Client_SNS" , "sns" , sns + "2"  , TotalAnalytics.eType.All);
			break;
		default:
			TotalAnalytics.CustomEvent("UT_Client_SNS" , "sns" , sns + "3"  , TotalAnalytics.eType.All);
			break;
		}
	}
}
