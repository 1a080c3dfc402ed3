/*
 * Shows a list of splash images one after another, then moves to the title scene. FixedUpdate runs
 * each image through three phases on shared timers: a blank interval, a fade-in where the cover's
 * alpha falls from 1 to 0, and a display period that ends with the alpha rising back to 1.
 * ChangeSplash then either loads the next sprite through InitSplash or, after the last one, hides
 * the image and changes scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SplashScene : MonoBehaviour
{
    [SerializeField] Image spriteImage;//スプライト
    [SerializeField] List<Sprite> splashSpriteList = new List<Sprite>();//表示する画像
    [Header("表示時間")]
    [SerializeField] float displayTime;//表示時間
    [Header("切り替えに要する時間")]
    [SerializeField] float fadeTime;//切り替えに要する時間
    [SerializeField] Image fadeCover;//暗転布
    [SerializeField] [Header("表示しない間隔の時間")]
    float intervalTime;	//表示しない間隔の時間

    /// <summary>
    /// Index of the next sprite to show; InitSplash reads it and then increments it.
    /// </summary>
    int cnt = 0;//何枚目か

    bool changeIntervalFLg = true;//スプラッシュの切り替え中か

    float timer;//時間計測

    float fadeTimer;//フェードを切り替える時間

    bool fadeInFlg;//フェードインのflg


    void Awake()
    {
        UniAndroidPermission.RequestPremission(AndroidPermission.READ_PHONE_STATE, null, null);
        this.InitSplash();//初期化

        // With no fade and no interval the cover is never needed, so it is hidden from the start.
        if (fadeTime == 0 && intervalTime == 0)
        {
            fadeCover.enabled = false;
        }
    }

    void InitSplash()
    {
        spriteImage.sprite = splashSpriteList[cnt];
        cnt++;
        fadeInFlg = fadeTime > 0;//フェードするのか
        fadeTimer = fadeTime;
    }

    /// <summary>
    /// スプラッシュの切り替え
    /// </summary>
    void ChangeSplash()
    {
        if (cnt >= splashSpriteList.Count)
        {
            ChangeScene();
            return;
        }

        changeIntervalFLg = true;//間隔の開始

        this.InitSplash();//初期化
    }

    void FixedUpdate()
    {
        //フェードインで表示しない時間を描画する
        if (changeIntervalFLg)
        {
            timer += Time.fixedDeltaTime;

            if (timer >= intervalTime)
            {
                changeIntervalFLg = false;//間隔の終了
                timer = 0;//時間の初期化
            }
            return;
        }

        //画像のフェードイン処理
        if (fadeInFlg)
        {
            fadeTimer -= Time.fixedDeltaTime;
            if (fadeTimer <= 0)
            {
                fadeTimer = 0f;
                fadeInFlg = false;
            }
            else
            {
                var c = fadeCover.color;
                // Alpha counts down from 1; for example fadeTime 0.5 and fadeTimer 0.2 give 0.4.
                c.a = fadeTimer / fadeTime;
                fadeCover.color = c;
            }
            return;
        }

        //画像を表示する処理
        timer += Time.fixedDeltaTime;
        if (timer >= displayTime)
        {
            // The fade-out reuses fadeTimer, which the fade-in left at 0, so alpha climbs back
            // toward 1; with fadeTime 0 the first step already reaches it and the sprite changes
            // at once.
            fadeTimer += Time.fixedDeltaTime;
            if (fadeTimer >= fadeTime)
            {
                timer = 0f;
                fadeTimer = fadeTime;
                ChangeSplash();
            }
            else
            {
                var c = fadeCover.color;
                c.a = fadeTimer / fadeTime;
                fadeCover.color = c;

            }
        }
    }

    void ChangeScene()
    {
        spriteImage.enabled = false;
        SceneChanger.ChangeScene(SceneChanger.eScene.TITLE);
    }

    /// <summary>
    /// 表示中の画像をスキップ
    /// </summary>
    public void OnClick()
    {
        // フェードインは飛ばせないようにする
        if (fadeInFlg)
        {
            return;
        }
        // Moving timer to displayTime makes the next FixedUpdate start the fade-out; the interval
        // phase uses the same timer, so a click there counts toward the interval instead.
        timer = displayTime;
    }
}
