/*
 * Fills the game clear screen's two texts with localized strings chosen by the current game level.
 * Each level has a serialized pair of localization ids, which SetText picks and passes through
 * LocalizeManager.Text.
 */
using UnityEngine;
using UnityEngine.UI;


public class GameClear : MonoBehaviour
{
    [SerializeField]
    Text mainText;

    [SerializeField]
    Text subText;

    [SerializeField]
    string easyMainTextId;

    [SerializeField]
    string easySubTextId;

    [SerializeField]
    string normalMainTextId;

    [SerializeField]
    string normalSubTextId;

    [SerializeField]
    string hardMainTextId;

    [SerializeField]
    string hardSubTextId;

    void Start()
    {
        // Runs once when the component starts, so the text follows the level set at that moment.
        SetText();
    }

    void SetText()
    {
        string mainStr = string.Empty;
        string subStr = string.Empty;


        switch (GameInfomationManager.GameLevel)
        {
            case PlayerData.eGameLevel.EASY:
                mainStr = easyMainTextId;
                subStr = easySubTextId;
                break;
            case PlayerData.eGameLevel.NORMAL:
                mainStr = normalMainTextId;
                subStr = normalSubTextId;
                break;
            case PlayerData.eGameLevel.HARD:
                mainStr = hardMainTextId;
                subStr = hardSubTextId;
                break;
            // Levels outside EASY, NORMAL and HARD fall back to the hard texts.
            default:
                mainStr = hardMainTextId;
                subStr = hardSubTextId;
                break;
        }

        SetMainText(mainStr);
        SetSubText(subStr);
    }

    void SetMainText(string text)
    {
        // The field holds a localization id, not display text; LocalizeManager.Text turns it into
        // the shown string.
        mainText.text = LocalizeManager.Text(text);
    }

    void SetSubText(string text)
    {
        subText.text = LocalizeManager.Text(text);
    }
}
