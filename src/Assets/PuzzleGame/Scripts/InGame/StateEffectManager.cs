/*
 * Creates the start, game clear and game over effects under the game UI. The start effect is timed
 * to destroy itself, and a coroutine switches to InGame 3.3 seconds later; clear and over effects
 * come from AssetBundlePackageResouces.
 */
using UnityEngine;
using System.Collections;

public class StateEffectManager : SingletonMonoBehaviour<StateEffectManager>
{

    [SerializeField]
    Transform gameUITranform;

    [SerializeField]
    StateEffectSet stateEffectSet;

    //ゲーム開始の時
    public void InstantiateStartEffect()
    {
        //3,2,1

        GameObject effect = Instantiate(stateEffectSet[StateEffectSet.eStateEffectId.Start].effectObject);
        // The start effect comes from the StateEffectSet asset's Start entry.
        InitalizeEffect(effect.GetComponent<RectTransform>());
        AnimationLifeTime animeLiefTime = effect.AddComponent<AnimationLifeTime>();
        animeLiefTime.DestroyObjectByAnimationTime();

        StartCoroutine(GameStart());
        
    }

    IEnumerator GameStart()
    {
        yield return new WaitForSeconds(3.3f);
        // Ends the countdown by entering InGame.
        GameStateManager.ChangeGameState(GameStateManager.eState.InGame);
    }


    //ゲームクリアの時
    public void InstantiateGameClearEffect()
    {
        GameObject effect = Instantiate(SingletonMonoBehaviour<AssetBundlePackageResouces>.Instance.GameClear);
        InitalizeEffect(effect.GetComponent<RectTransform>());
    }

    //ゲームオーバーの時
    public void InstantiateGameOverEffect()
    {
        GameObject effect = Instantiate(SingletonMonoBehaviour<AssetBundlePackageResouces>.Instance.GameOver);
        InitalizeEffect(effect.GetComponent<RectTransform>());
    }

    void InitalizeEffect(RectTransform rectTransform)
    {
        // Reparenting keeps the world position, so local position and scale are reset next to
        // center the effect in the UI.
        rectTransform.transform.SetParent(gameUITranform);
        rectTransform.localPosition = Vector3.zero;
        rectTransform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
    }
}
