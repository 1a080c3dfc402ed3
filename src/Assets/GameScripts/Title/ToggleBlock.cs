/*
 * Binds a toggle to UserSettings.blockControls with inverted sense, so the toggle is on when
 * blockControls is false. Each change stores the value, saves the settings, and plays a sound
 * outside the Game scene.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// トグルボタン
/// </summary>
public class ToggleBlock : MonoBehaviour
{
    [SerializeField]
    Toggle toggleL;

    void Start()
    {
        // svaeFileから保存値をよみこみ
        toggleL.isOn = !UserSettings.data.blockControls;
        toggleL.onValueChanged.AddListener(ChangeToggle);
    }

    //テストのために右側のtoggle、右側にあるときに呼ぶ関数だけ記入
    public void ChangeToggle(bool isLeft)
    {
        if(SceneChanger.CurrentScene!=SceneChanger.eScene.Game)
        {
            PlaySoundManager.PlayOutGameSe(SeType.eOutGameId.Positive);
        }
        UserSettings.data.blockControls = !isLeft;
        UserSettings.SaveFile();
    }
}
