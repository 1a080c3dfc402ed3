/*
 * Debug screen that edits a static base score shared with other code and returns to the previous
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class SandBox : MonoBehaviour {
    [SerializeField] InputField baseScore;
    public static int testBaseScore = 0;

    void Start()
    {
        baseScore.text = testBaseScore.ToString();
    }

    public void OnInValue(string score)
    {
        // Empty or non-numeric input leaves testBaseScore unchanged.
        if(score.Length <= 0)
        {
            return;
        }

        if (int.TryParse(score, out int value))
            testBaseScore = value;
    }

    public void OnApplyButton()
    {
        SceneChanger.ChangeScene(SceneChanger.PrevScene);
    }

    public void OnBackButton()
    {
        SceneChanger.ChangeScene(SceneChanger.PrevScene);
    }
}
