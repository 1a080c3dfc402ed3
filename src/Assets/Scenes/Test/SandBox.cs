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
        if(score.Length <= 0)
        {
            return;
        }

        testBaseScore = int.Parse(score);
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
