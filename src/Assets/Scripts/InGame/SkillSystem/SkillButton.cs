/*
 * Moves one skill slot through a cycle of charging, ready, in effect, and back to charging. While
 * in game, Update fills onImage with charge progress until the charge time has passed, then
 * SetSkillButton enables the button and fires evNotifyFilledChargeSkill. A click starts the skill
 * and drains the fill over its EffectTime; when that runs out, ResetSkillButton clears the flags
 * so charging begins again. SetSkillButtonProperty must be called first, since a slot that is
 * still empty never charges.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// スキルボタン
/// </summary>
public class SkillButton : MonoBehaviour
{
    private Button button = null;

    [Serializable]
    public class EvSkillButtonFilledCharge : UnityEngine.Events.UnityEvent<int> { }

    [SerializeField]
    private Image onImage;

    [SerializeField]
    private Image offImage;

    [Header("スキル充填完了コールバック設定")]
    [SerializeField]
    private EvSkillButtonFilledCharge evNotifyFilledChargeSkill = default;     //!< スキル充填完了を通知するコールバック

    [Serializable]
    public class EvSkillButtonClicked : UnityEngine.Events.UnityEvent<int> { }

    [Header("スキルボタンクリックコールバック設定")]
    [SerializeField]
    private EvSkillButtonClicked evOnClick = default;       //!< スキルボタン押下を通知するコールバック

    private int skillId;

    /// <summary>
    /// Seconds needed for a full charge; also the divisor for the fill ratio.
    /// </summary>
    private float skillCharge;

    /// <summary>
    /// Seconds charged so far; set to zero on reset and when the charge completes.
    /// </summary>
    private float getSkillTime = 0;

    private float useSkillTime = 0;

    private bool showFlag = false;

    /// <summary>
    /// True from full charge until the click, and blocks further charging.
    /// </summary>
    private bool canUseFlag = false;

    /// <summary>
    /// True while a clicked skill's effect time runs; it blocks charging and drives the drain.
    /// </summary>
    private bool skillUseFlag = false;

    private float skillTime = default;

    private bool isEmpty = true;

    public bool IsEmpty { get { return isEmpty; } }

    private void Awake()
    {
        // Hidden until the owner calls Show(true).
        Show(false);

        button = GetComponent<Button>();
        button.onClick.AddListener(OnClick);
        onImage.fillAmount = 0f;
    }

    private void Update()
    {
        if (GameStateManager.IsInGame())
        {
            CountDownSkillTime();
            DecreaseSkillTime();
        }
    }

    private void SetCountDownNumber(float charge)
    {
        onImage.fillAmount = charge / skillCharge;
    }

    public void SetSkillButtonProperty(int skillId,float chargeTime)
    {
        isEmpty = false;
        this.skillId = skillId;
        this.skillCharge = chargeTime;
    }

    public void SetImage(Sprite onSprite,Sprite offSprite)
    {
        onImage.sprite = onSprite;
        offImage.sprite = offSprite;
    }

    public void ResetSkillButton()
    {
        getSkillTime = 0;
        onImage.fillAmount = 0;

        canUseFlag = false;
        skillUseFlag = false;

        SetButtonInteractable(false);
    }

    public void SetSkillButton()
    {
        onImage.fillAmount = 1;
        SetButtonInteractable(true);

        evNotifyFilledChargeSkill.Invoke(skillId);
        getSkillTime = 0;

        canUseFlag = true;
    }

    private void SetButtonInteractable(bool f)
    {
        button.interactable = f;
    }

    public void Show(bool f)
    {
        showFlag = f;
        gameObject.SetActive(f);
    }

    public void OnClick()
    {
        var skill = SkillManager.GetSkill(skillId);
        // The effect duration is read before the skill runs, so DecreaseSkillTime drains the fill
        // over exactly the skill's EffectTime.
        skillTime = skill.EffectTime;
        skillUseFlag = true;

        canUseFlag = false;
        SetButtonInteractable(false);

        SkillStarter.RunSkill(skillId);

        GameInfomationManager.CountUpUsedSkill(skillId);
    }

    private void CountDownSkillTime()
    {
        if (!showFlag
            || canUseFlag
            || skillUseFlag)
        {
            return;
        }

        if (IsEmpty)
        {
            return;
        }

        getSkillTime += Time.deltaTime;

        // Progress is only drawn after the first 0.1 s, so the fill stays at 0 just after a reset.
        if (getSkillTime > 0.1f)
        {
            var remainingTime = skillCharge - getSkillTime;
            // Fill is elapsed over total; for example, 2.5 s into a 10 s charge gives 0.25.
            SetCountDownNumber(getSkillTime);

            if (remainingTime <= 0)
            {
                SetSkillButton();
            }
        }
    }

    private void DecreaseSkillTime()
    {
        if (!skillUseFlag)
        {
            return;
        }

        useSkillTime += Time.deltaTime;

        if (skillTime <= useSkillTime)
        {
            // Cleared first so the next use starts its drain from zero.
            useSkillTime = 0;
            ResetSkillButton();
        }
        else
        {
            // The fill shrinks from 1 to 0; for example, 2 s into a 5 s effect gives (5−2)/5 =
            // 0.6.
            onImage.fillAmount = (skillTime - useSkillTime) / skillTime;
        }
    }
}
