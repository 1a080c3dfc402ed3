/*
 * Turns each cleared square into score, caps a running tally, and refreshes the on-screen score,
 * the score pop-up and the bonus and combo effects. CalcTiming handles each clear; AllClearBonus,
 * OnlyColorBonus and FallBlockBonus add other awards through the same cap-then-display steps.
 * Award amounts come from GameInfomationManager, and the displayed number is read back from it
 * rather than from the local totalScore. The bonus effect plays at once and the combo effect
 * follows after delayTime; each reads its current type from GameInfomationManager at the moment it
 * fires.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameScore : MonoBehaviour
{
    private int totalScore = default;

    [SerializeField]
    private Text scoreText = default;

    [SerializeField]
    private Text addScoreText = default;

    [SerializeField]
    private Animator animator = default;

    /// <summary>
    /// Only its limitScore (999,999,999) is read here, as the ceiling for totalScore.
    /// </summary>
    private OneWaveScore oneWaveScore = new OneWaveScore();

    [Header("コンボ遅延時間")]
    [SerializeField]
    private float delayTime = 0.5f;

    public void CalcTiming(int squareNum)
    {
        var addScore = GameInfomationManager.AddScore(squareNum);
        totalScore += addScore;
        // The cap runs before display so totalScore never passes the limit, however many awards
        // pile up.
        LimitTotalScore();
        PlayAddScoreEffect(addScore);
        SetTotalScore();
        // A new coroutine starts for every clear, so rapid clears run overlapping coroutines that
        // each fire their own bonus and then combo effect.
        StartCoroutine(BonusEffectDelay());
    }

    private IEnumerator BonusEffectDelay()
    {

        BonusEffect();
        yield return new WaitForSeconds(delayTime);
        ComboEffect();
    }

    private void PlayAddScoreEffect(int addScore)
    {
        // Awards of 10 or less get no pop-up: an award of 40 shows "40", while 8 shows nothing.
        if (addScore > 10)
        {
            addScoreText.text = addScore.ToString();
            // Restarting at normalized time 0 on layer 0 retriggers the pop-up even while an
            // earlier one is still playing.
            animator.Play("ScoreUp",0,0f);
        }
    }

    private void SetTotalScore()
    {
        // A score at or above maxScore, or a negative one, is shown as maxScore.
        if (GameInfomationManager.GetScore() >= GameInfomationManager.maxScore || GameInfomationManager.GetScore() < 0)
        {
            // The format pads to nine digits with group separators, so 1234 renders as 000,001,234
            // under a culture that uses commas.
            scoreText.text = string.Format("{0:000,000,000}", GameInfomationManager.maxScore);
        }
        else
        {
            scoreText.text = string.Format("{0:000,000,000}", GameInfomationManager.GetScore());
        }
    }

    private void LimitTotalScore()
    {
        // int and uint are both promoted to long for this comparison, so no sign wrap occurs.
        if (totalScore >= oneWaveScore.limitScore)
        {
            totalScore = (int)oneWaveScore.limitScore;
        }
    }

    private void BonusEffect()
    {
        var bonusType = GameInfomationManager.GetCurrentBonusType();

        if (bonusType != Bonus.Type.None)
        {
            // GetComponentInParent searches this object first, so the effect is anchored to this
            // object's own Transform.
            EffectManager.PlayBonusEffect(GetComponentInParent<Transform>(), bonusType);
            PlaySoundManager.PlayInGameSe(SeType.eInGameId.bonus, Beat.Type.Beat8);

        }
    }

    private void ComboEffect()
    {
        var type = GameInfomationManager.GetCurrentComboType();
        if (type != Bonus.Combo.None)
        {
            EffectManager.PlayComboEffect(GetComponentInParent<Transform>(), type);

        }
    }

    public void AllClearBonus()
    {
        totalScore += GameInfomationManager.AddAllCrearBounus();
        LimitTotalScore();
        SetTotalScore();
    }

    public void OnlyColorBonus()
    {
        totalScore += GameInfomationManager.AddUniColorBounus();
        LimitTotalScore();
        SetTotalScore();
    }

    public void FallBlockBonus(int gridNum)
    {
        totalScore += GameInfomationManager.AddSwipeFall(gridNum);
        LimitTotalScore();
        SetTotalScore();
    }

    /// <summary>
    /// Plays a fixed Bonus effect and, after delayTime, a DoubleBonus combo effect without changing
    /// any score.
    /// </summary>
    public void TestBonusEffect()
    {
        StartCoroutine(TestBonusEffectDelay());
    }

    private IEnumerator TestBonusEffectDelay()
    {

        EffectManager.PlayBonusEffect(GetComponentInParent<Transform>(), Bonus.Type.Bonus);
        PlaySoundManager.PlayInGameSe(SeType.eInGameId.bonus, Beat.Type.Beat8);
        yield return new WaitForSeconds(delayTime);
        EffectManager.PlayComboEffect(GetComponentInParent<Transform>(), Bonus.Combo.DoubleBonus);
    }
}
