/*
 * Creates visual effects through static calls on the singleton instance. Block and level effects
 * take prefabs from the EffectSet asset by EffectId number. Bonus and combo effects take prefabs
 * from AssetBundlePackageResouces. Each call instantiates the prefab, parents it under the UI
 * base, the block effect container or a caller's transform, then sets its position and scale. Most
 * calls attach a lifetime component. Calls that return the GameObject attach none, leaving the
 * object with the caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// effectId is the key EffectSet uses to find this entry. EffectManager passes EffectId values cast
/// to int.
/// </summary>
[Serializable]
public class EffectData
{
    public int effectId;
    public GameObject prefab;
}

public class EffectManager : SingletonMonoBehaviour<EffectManager>
{
    /// <summary>
    /// These values are cast to int and used as EffectSet keys, so the presets must carry the same
    /// numbers: Conform is 0, and so on up to Stop at 10.
    /// </summary>
    private enum EffectId
    {
        Conform = 0,
        DisBlock1,
        DisBlcok2,
        SquareConform,
        LvUp,
        SkillCutIn,
        FallBlock,
        Chain,
        Shuffle,
        Slow,
        Stop
    }

    [SerializeField]
    private EffectSet effect;
    [SerializeField]
    private Transform uiBaseParent;
    [SerializeField]
    private Transform blockEffectParent;

    /// <summary>
    /// ブロック破壊時のエフェクトを呼ぶ
    /// </summary>
    public static void PlayBreakEffect(Vector3 position)
    {
        // Uses key 2 (DisBlcok2).
        EffectData data = EffectManager.Instance.effect[(int)EffectId.DisBlcok2];
        // Spawned at the origin and placed afterwards through its RectTransform, once it sits
        // under the block container.
        var effect = Instantiate(data.prefab, Vector3.zero, Quaternion.identity);
        effect.transform.SetParent(EffectManager.Instance.blockEffectParent);
        var rect = effect.GetComponent<RectTransform>();
        // The given position is used as an anchored position inside blockEffectParent, with z
        // pulled back by 10.
        rect.anchoredPosition3D = new Vector3(position.x, position.y, position.z - 10);
        // Takes on the container's own scale rather than 1.
        effect.transform.localScale = EffectManager.Instance.blockEffectParent.localScale;
        // Of the block-container methods, only this one attaches EffectParticleLifeTime.
        effect.AddComponent<EffectParticleLifeTime>();
    }

    /// <summary>
    /// ブロックを結合したときのエフェクトを呼ぶ
    /// </summary>
    public static void PlayBlockConnectEffect(Vector3 position)
    { 
        // Same placement as the break effect, with no lifetime component added.
        var blockConnectSeEffect = Instantiate(EffectManager.Instance.effect[(int)EffectId.Conform].prefab, Vector3.zero, Quaternion.identity);
        blockConnectSeEffect.transform.SetParent(EffectManager.Instance.blockEffectParent);
        var rect = blockConnectSeEffect.GetComponent<RectTransform>();
        rect.anchoredPosition3D = new Vector3(position.x, position.y, position.z - 10);
        blockConnectSeEffect.transform.localScale = SingletonMonoBehaviour<EffectManager>.Instance.blockEffectParent.transform.localScale;
    }

    /// <summary>
    /// The prefab must carry an Image and a RectTransform. The caller's sprite replaces the image,
    /// and the returned object stays with the caller.
    /// </summary>
    public static GameObject PlayConformEffect(Vector3 position, Sprite sprite)
    {
        GameObject effectPlayerBlock = Instantiate(EffectManager.Instance.effect[(int)EffectId.SquareConform].prefab, Vector3.zero, Quaternion.identity);

        effectPlayerBlock.transform.SetParent(EffectManager.Instance.blockEffectParent);

        RectTransform rect = effectPlayerBlock.GetComponent<RectTransform>();
        var image = effectPlayerBlock.GetComponent<Image>();
        image.sprite = sprite;

        rect.anchoredPosition3D = new Vector3(position.x, position.y, position.z - 10);

        effectPlayerBlock.transform.localScale = SingletonMonoBehaviour<EffectManager>.Instance.blockEffectParent.transform.localScale;

        return effectPlayerBlock;
    }

    /// <summary>
    /// ボーナス時のエフェクトを呼ぶ
    /// </summary>
    public static void PlayBonusEffect(Transform parent, Bonus.Type type)
    {
        // A null parent creates nothing. The effect itself always goes under uiBaseParent.
        if (parent != null)
        {
            GameObject effect;
            // An unlisted type falls back to the plain bonus effect.
            switch (type)
            {
                case Bonus.Type.Bonus:
                    effect = Instantiate(SingletonMonoBehaviour<AssetBundlePackageResouces>.Instance.BonusEffect);
                    break;
                case Bonus.Type.SuperBonus:
                    effect = Instantiate(SingletonMonoBehaviour<AssetBundlePackageResouces>.Instance.SuperBonusEffect);
                    break;
                case Bonus.Type.UltraBonus:
                    effect = Instantiate(SingletonMonoBehaviour<AssetBundlePackageResouces>.Instance.UltraBonusEffect);
                    break;
                default:
                    effect = Instantiate(SingletonMonoBehaviour<AssetBundlePackageResouces>.Instance.BonusEffect);
                    break;
            }

            effect.transform.SetParent(EffectManager.Instance.uiBaseParent);

            // Scale is reset to 1 and the effect is centred in uiBaseParent.
            effect.transform.localScale = new Vector3(1, 1, 1);
            effect.transform.localPosition = new Vector3(0f, 0f, 0f);
            // The added Canvas sorts on its own. Bonus uses order 30, combo 40, and chain and
            // shuffle 200, so a higher order draws above a lower one.
            var canvas = effect.AddComponent<Canvas>();
            canvas.overrideSorting = true;
            canvas.sortingOrder = 30;
            var life = effect.AddComponent<AnimationLifeTime>();
            life.DestroyObjectByAnimationClipTime();
        }
    }

    /// <summary>
    /// コンボ時のエフェクトを呼ぶ
    /// </summary>
    public static void PlayComboEffect(Transform parent, Bonus.Combo combo)
    {
        if (parent != null)
        {
            GameObject effect;

            switch (combo)
            {
                case Bonus.Combo.DoubleBonus:
                    effect = Instantiate(SingletonMonoBehaviour<AssetBundlePackageResouces>.Instance.ComboEffect);
                    // Each listed combo also plays its sound effect on Beat8. The default case
                    // plays none.
                    PlaySoundManager.PlayInGameSe(SeType.eInGameId.combo1, Beat.Type.Beat8);
                    break;
                case Bonus.Combo.TripleBonus:
                    effect = Instantiate(SingletonMonoBehaviour<AssetBundlePackageResouces>.Instance.TripleComboEffect);
                    PlaySoundManager.PlayInGameSe(SeType.eInGameId.combo2, Beat.Type.Beat8);
                    break;
                case Bonus.Combo.QuadrupleBonus:
                    effect = Instantiate(SingletonMonoBehaviour<AssetBundlePackageResouces>.Instance.QuadrupleComboEffect);
                    PlaySoundManager.PlayInGameSe(SeType.eInGameId.combo3, Beat.Type.Beat8);
                    break;
                default:
                    effect = Instantiate(SingletonMonoBehaviour<AssetBundlePackageResouces>.Instance.ComboEffect);
                    break;
            }
            effect.transform.SetParent(EffectManager.Instance.uiBaseParent);
            effect.transform.localScale = new Vector3(1, 1, 1);
            effect.transform.localPosition = new Vector3(0f, 0f, 0f);
            var canvas = effect.AddComponent<Canvas>();
            canvas.overrideSorting = true;
            canvas.sortingOrder = 40;
            var life = effect.AddComponent<AnimationLifeTime>();
            life.DestroyObjectByAnimationClipTime();
        }
    }


    /// <summary>
    /// 全消しボーナスのエフェクトを呼ぶ
    /// </summary>
    public static void PlayAllClearBonusEffect()
    {
        // No Canvas is added here, so draw order follows the parent hierarchy.
        GameObject effect = Instantiate(SingletonMonoBehaviour<AssetBundlePackageResouces>.Instance.AllClearBonusEffect);
        effect.transform.SetParent(EffectManager.Instance.uiBaseParent);
        effect.transform.localScale = new Vector3(1, 1, 1);
        effect.transform.localPosition = new Vector3(0f, 0f, 0f);
        var life = effect.AddComponent<AnimationLifeTime>();
        life.DestroyObjectByAnimationTime();
    }

    /// <summary>
    /// 単色消しボーナスのエフェクトを呼ぶ
    /// </summary>
    public static void PlayOnlyColorBonusEffect()
    {
        GameObject effect = Instantiate(SingletonMonoBehaviour<AssetBundlePackageResouces>.Instance.OnlyColorBonusEffect);
        effect.transform.SetParent(EffectManager.Instance.uiBaseParent);
        effect.transform.localScale = new Vector3(1, 1, 1);
        effect.transform.localPosition = new Vector3(0f, 0f, 0f);
            var life = effect.AddComponent<AnimationLifeTime>();
        life.DestroyObjectByAnimationTime();
    }

    public static void PlaySequenceLvUpEffect()
    {
        GameObject effect = Instantiate(SingletonMonoBehaviour<EffectManager>.Instance.effect[(int)EffectId.LvUp].prefab);
        effect.transform.SetParent(EffectManager.Instance.uiBaseParent);
        effect.transform.localScale = new Vector3(1, 1, 1);
        // Placed 200 units below the centre. The skill cut-in goes 200 units above it.
        effect.transform.localPosition = new Vector3(0f, -200f, 0f);
        var life = effect.AddComponent<AnimationLifeTime>();
        life.DestroyObjectByAnimationTime();
    }
    public static void PlaySkillCutInEffect(string skillName)
    {
        GameObject effect = Instantiate(SingletonMonoBehaviour<EffectManager>.Instance.effect[(int)EffectId.SkillCutIn].prefab);
        effect.transform.SetParent(EffectManager.Instance.uiBaseParent);
        effect.transform.localScale = new Vector3(1, 1, 1);
        effect.transform.localPosition = new Vector3(0, 200, 0);

        // The prefab needs a Text in its children. The first one found receives the skill name.
        Text text = effect.GetComponentInChildren<Text>();
        text.text = skillName;
        var life = effect.AddComponent<AnimationLifeTime>();
        life.DestroyObjectByAnimationTime();
    }


    /// <summary>
    /// localPosition is reset first, then overridden by the anchored position, with no z offset.
    /// The caller owns the returned object.
    /// </summary>
    public static GameObject PlayFallBlockEffect(Vector3 position)
    {
        GameObject effect = Instantiate(SingletonMonoBehaviour<EffectManager>.Instance.effect[(int)EffectId.FallBlock].prefab);
        effect.transform.SetParent(EffectManager.Instance.blockEffectParent);
        effect.transform.localScale = new Vector3(1, 1, 1);
        effect.transform.localPosition = new Vector3(0f, 0f, 0f);
        effect.GetComponent<RectTransform>().anchoredPosition3D = position;

        return effect;
    }

    /// <summary>
    /// 右側の一番浮かんだブロックに連鎖エフェクトを出す
    /// </summary>
    public static void PlayChainEffect(Transform transform)
    {
        // Parented to the caller's transform, so the effect moves with it.
        GameObject effect = Instantiate(SingletonMonoBehaviour<EffectManager>.Instance.effect[(int)EffectId.Chain].prefab);
        effect.transform.SetParent(transform);
        effect.transform.localScale = new Vector3(1, 1, 1);
        effect.transform.localPosition = new Vector3(0f, 0f, 0f);
        var canvas = effect.AddComponent<Canvas>();
        canvas.overrideSorting = true;
        canvas.sortingOrder = 200;
        var life = effect.AddComponent<AnimationLifeTime>();
        life.DestroyObjectByAnimationTime();
    }

    public static void PlayShuffleEffect(Transform transform)
    {
        GameObject effect = Instantiate(SingletonMonoBehaviour<EffectManager>.Instance.effect[(int)EffectId.Shuffle].prefab);
        effect.transform.SetParent(transform);
        effect.transform.localScale = new Vector3(1, 1, 1);
        effect.transform.localPosition = new Vector3(0f, 0f, 0f);
        var canvas = effect.AddComponent<Canvas>();
        canvas.overrideSorting = true;
        canvas.sortingOrder = 200;
        var life = effect.AddComponent<AnimationLifeTime>();
        life.DestroyObjectByAnimationTime();
    }

    public static GameObject PlayStopTimeLineEffect(Transform transform)
    {
        // Placed at anchored position (60, 190) inside the given transform and returned without a
        // lifetime component.
        GameObject effect = Instantiate(SingletonMonoBehaviour<EffectManager>.Instance.effect[(int)EffectId.Stop].prefab);
        effect.transform.SetParent(transform);
        effect.transform.localScale = new Vector3(1, 1, 1);
        effect.transform.localPosition = new Vector3(0f, 0f, 0f);
        var rect = effect.GetComponent<RectTransform>();
        rect.anchoredPosition = new Vector2(60, 190);
        return effect;
    }
    public static GameObject PlaySlowEffect(Vector3 position)
    {
        // Placed like the fall effect, and also left to the caller.
        GameObject effect = Instantiate(SingletonMonoBehaviour<EffectManager>.Instance.effect[(int)EffectId.Slow].prefab);
        effect.transform.SetParent(EffectManager.Instance.blockEffectParent);
        effect.transform.localScale = new Vector3(1, 1, 1);
        effect.transform.localPosition = new Vector3(0f, 0f, 0f);
        effect.GetComponent<RectTransform>().anchoredPosition3D = position;

        return effect;
    }
    /// <summary>
    /// Must be started with StartCoroutine on the instance. WaitForSeconds uses scaled time, so
    /// slowing or pausing Time.timeScale delays the destroy.
    /// </summary>
    public IEnumerator DestroyEffect(GameObject destroyObj, float lifeTime)
    {
        yield return new WaitForSeconds(lifeTime);
        Destroy(destroyObj);
    }
}
