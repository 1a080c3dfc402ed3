/*
 * Writes one integer value into every slider in the array, all sharing maxValue as their top;
 * Start sets that maximum and empties them. Unity's Slider clamps any value outside its range.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ゲージ
/// </summary>
public class SquareGauge : MonoBehaviour
{

    [SerializeField]
    private Slider[] slider = new Slider[2];

    [SerializeField]
    private int maxValue = 8;

    private void Start()
    {
        SetMaxValue();
        SetSliderValue(0);
    }

    private void SetMaxValue()
    {
        for (int i = 0; i < slider.Length; i++)
        {
            slider[i].maxValue = maxValue;
        }
    }

    public void SetSliderValue(int value)
    {
        for (int i = 0; i < slider.Length; i++)
        {
            slider[i].value = value;
        }
    }
}
