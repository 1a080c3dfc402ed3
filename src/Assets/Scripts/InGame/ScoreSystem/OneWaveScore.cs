/// <summary>
/// Scores one cleared square as its square count times 40, times the numeric value of its
/// size-based bonus tier, times a streak multiplier. sequenceBonus is the only state: it counts
/// consecutive scoring calls that reached a bonus tier and resets on any call that did not, so
/// GetComboType reflects the latest GetScore call. A streak of 2 or 3 multiplies by 2 or 3, and a
/// streak of 4 or more is capped at 4.
/// </summary>
public class OneWaveScore
{
    private uint sequenceBonus = 0;

    private readonly uint oneSquareScore = 40;

    private readonly uint halfSquareScore = 20;

    public readonly uint limitScore = 999999999;

    public uint GetScore(int squareNum)
    {
        return CalcScore(squareNum);
    }

    private uint CalcScore(int squareNum)
    {
        // Order matters: CalcBonusScore updates sequenceBonus before CalcComboBounsScore reads it,
        // so the current clear counts toward its own streak.
        uint score = 0;
        score = CalcBaseScore(squareNum);
        score = CalcBonusScore(score, squareNum);
        score = CalcComboBounsScore(score);
        return score;
    }

    private uint CalcBaseScore(int squareNum)
    {
        return (uint)squareNum * oneSquareScore;
    }

    private uint CalcBonusScore(uint score, int squareNum)
    {

        var bonusType = GetBonusTypeBySquareNum(squareNum);
        if (bonusType != Bonus.Type.None)
        {
            sequenceBonus++;
        }
        else
        {
            sequenceBonus = 0;
        }

        // The tier's enum value is the multiplier; for example, 5 squares give 200 ×
        // (uint)Bonus.Type.Bonus before the streak is applied.
        return score * (uint)bonusType;
    }

    private uint CalcComboBounsScore(uint score)
    {

        // For example, a third bonus in a row (sequenceBonus 3) triples the score, a fifth (5) is
        // held at ×4, and 0 or 1 leaves it unchanged.
        if (sequenceBonus >= 2 && sequenceBonus < 4)
        {
            score = score * sequenceBonus;
        }
        else if (sequenceBonus >= 4)
        {
            score = score * 4;
        }

        return score;
    }

    public Bonus.Type GetBonusTypeBySquareNum(int squareNum)
    {
        // Tiers are 0–3 squares None, 4–5 Bonus, 6–8 SuperBonus, and 9 or more UltraBonus.
        var bonusType = Bonus.Type.None;

        //最短正方形
        if (squareNum >= 4 && squareNum < 6)
        {
            bonusType = Bonus.Type.Bonus;
        }
        else if (squareNum >= 6 && squareNum < 9)
        {
            bonusType = Bonus.Type.SuperBonus;
        }
        else if (squareNum >= 9)
        {
            bonusType = Bonus.Type.UltraBonus;
        }

        return bonusType;
    }

    public Bonus.Combo GetComboType()
    {
        var combotype = Bonus.Combo.None;
        // These thresholds match CalcComboBounsScore, so the combo shown always agrees with the
        // multiplier applied.
        if (sequenceBonus == 2)
        {

            combotype = Bonus.Combo.DoubleBonus;
        }
        else if (sequenceBonus == 3)
        {
            combotype = Bonus.Combo.TripleBonus;
        }
        else if (sequenceBonus >= 4)
        {
            combotype = Bonus.Combo.QuadrupleBonus;
        }

        return combotype;
    }
}
