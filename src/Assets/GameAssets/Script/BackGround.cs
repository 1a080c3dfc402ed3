/*
 * Shows the current skin's background prefab under this object and plays a transition effect whose
 * end swaps the skin. SetSkin replaces the prefab instance and registers it with PlaySoundManager.
 * PlayTransition spawns the effect and subscribes ChangeSkin to the sound manager's sequence
 * start. ChangeSkin removes the effect, asks GameManager to change the skin and unsubscribes
 * itself.
 */
using UnityEngine;

public class BackGround : MonoBehaviour
{
    [SerializeField]
    private SkinMaster.Skin skinData;
	private GameObject skinPrehab;

    private GameObject transition;
	private Animator transitionAimator;

    private float transitionTime;
    private int animHash;

    public void Initialize(int skinId)
    {
        SetSkin(skinId);
    }

    public void SetSkin(int id)
    {
        skinData = SkinManager.GetSkin(id);
        InstantiateSkin();
        SetSkinPrehab();
    }

    public void InstantiateSkin()
    {
        // Only one skin instance is kept: the old one is destroyed before the new prefab is
        // created.
        if(skinPrehab != null)
        {
            Destroy(skinPrehab);
            skinPrehab = null;
        }

        var newSkin = Instantiate(AssetBundlePackageResouces.Skin.GetSkinPrefab(skinData.Id));;

        newSkin.transform.SetParent(transform);
        newSkin.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

		RectTransform transitionRectTransform = newSkin.GetComponent<RectTransform>();
		transitionRectTransform.anchoredPosition3D = Vector3.zero;

		skinPrehab = newSkin;
    }

    public void SetSkinPrehab()
    {
        PlaySoundManager.SetBgSkin(skinPrehab);
    }

    public void PlayTransition()
    {
        transition = Instantiate(SingletonMonoBehaviour<AssetBundlePackageResouces>.Instance.TransitionEffect);
		transition.transform.SetParent(transform);
		transition.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        transition.transform.localPosition = new Vector3(1.0f, 1.0f, 1.0f);

        transitionAimator = transition.GetComponent<Animator>();
        // Ties the effect's animation rate to the song tempo, with 120 BPM as normal speed, so 150
        // BPM gives 1.25.
        transitionAimator.speed = (float)PlaySoundManager.GetBpm() / 120.0f;

        PlaySoundManager.AddSequenceStart(new System.Action(ChangeSkin));
	}

    public void PauseTransition(bool isPause)
    {
        if (transition == null) return;

        // Pausing records the state hash and normalized time. Resuming toggles the animator off
        // and on, then replays that state from the saved time.
        if (isPause)
        {
            transitionAimator.Stop();
            animHash = transitionAimator.GetCurrentAnimatorStateInfo(0).fullPathHash;
            transitionTime = transitionAimator.GetCurrentAnimatorStateInfo(0).normalizedTime;
        }
        else
        {
            transitionAimator.enabled =false;
            transitionAimator.enabled = true;
            transitionAimator.Play(animHash, 0, transitionTime);
        }
    }

    public void ChangeSkin()
    {
        if (null != transition)
		{
			Destroy(transition);
		}

        transition = null;
        transitionAimator = null;

        animHash = 0;
        transitionTime = 0.0f;

        SingletonMonoBehaviour<GameManager>.Instance.ChangeSkin();

        // A new delegate for the same instance and method compares equal to the one added in
        // PlayTransition.
        PlaySoundManager.RemoveSequenceStart(new System.Action(ChangeSkin));
    }
}
