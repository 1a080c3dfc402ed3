/*
 * Spawns the player and enemy avatar models shown during play and ties their animation tempo to
 * the song. Initialize builds the player from the selected avatar and the enemy from the skin's
 * game avatar. The static create methods work on the singleton instance and replace any existing
 * model along with its PlaySoundManager callback. SetNextEnemyAvatar moves the enemy through its
 * stages as percent rises. InGame and Pause set both models' animation speed to the BPM or to
 * zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameAvatarManager : SingletonMonoBehaviour<GameAvatarManager>
{
    [SerializeField]
    private GameObject playerObject;
    [SerializeField]
    private GameObject enemyObject;

    [SerializeField]
    private Transform playerParent;
    [SerializeField]
    private Transform enemyParent;

    [SerializeField]
    private Animator enemyPurifiedEffectAnimator;

    [SerializeField]
    private Animator uiPurifiedEffect;


    /// <summary>
    /// Master rows behind the current models; the enemy's Percent and Stage decide when it
    /// advances.
    /// </summary>
    private GameAvatarMaster.GameAvatar playerAvatar;
    private GameAvatarMaster.GameAvatar enemyAvatar;

    private AvatarAnimator playerAnimator;
    private AvatarAnimator enemyAnimator;

    public void Initialize(int skinId)
    {
        PlayerCreate(PlayerData.GetSelectAvatarId());
        // The enemy comes from the game avatar id resolved through the skin, not from an avatar
        // id.
        EnemyCreate(AvatarManager.GetGameAvatarIdBySkinId(skinId));
    }

    public static void PlayerCreate(int avatarId)
    {
        if (SingletonMonoBehaviour<GameAvatarManager>.Instance.playerObject != null)
        {
            Destroy(SingletonMonoBehaviour<GameAvatarManager>.Instance.playerObject);

            // Removes the replaced model's quantize callback so the sound manager stops calling
            // the destroyed model's animator.
            PlaySoundManager.RemoveQuantize2BarAvatar(new System.Action(SingletonMonoBehaviour<GameAvatarManager>.Instance.playerAnimator.QuantizeStartAnimation));
        }
        
        // The player is shown at the highest stage defined for the avatar, not the first.
        SingletonMonoBehaviour<GameAvatarManager>.Instance.playerAvatar = AvatarManager.GetGameAvatarLastStage(avatarId);
        SingletonMonoBehaviour<GameAvatarManager>.Instance.playerObject = Instantiate(AssetBundlePackageResouces.Avatar.GetAvatarPrefab(SingletonMonoBehaviour<GameAvatarManager>.Instance.playerAvatar.GameAvatarId));
        SingletonMonoBehaviour<GameAvatarManager>.Instance.playerObject.transform.SetParent(SingletonMonoBehaviour<GameAvatarManager>.Instance.playerParent, false);

        SingletonMonoBehaviour<GameAvatarManager>.Instance.playerAnimator = SingletonMonoBehaviour<GameAvatarManager>.Instance.playerObject.GetComponent<AvatarAnimator>();

        // At Sd quality the model keeps its prefab's animation speed and gets no quantize
        // callback. Otherwise it is frozen at speed 0 until the coroutine below applies the BPM.
        if (UserSettings.data.quality == UserSettings.eQuality.Sd) return;

        PlaySoundManager.AddQuantize2BarAvatar(new System.Action(SingletonMonoBehaviour<GameAvatarManager>.Instance.playerAnimator.QuantizeStartAnimation));

        SingletonMonoBehaviour<GameAvatarManager>.Instance.playerAnimator.ChangeAnimationSpeed(0.0f);
        SingletonMonoBehaviour<GameAvatarManager>.Instance.StartCoroutine(SingletonMonoBehaviour<GameAvatarManager>.Instance.IEAnimatorStart(SingletonMonoBehaviour<GameAvatarManager>.Instance.playerAnimator));

    }

    public static void EnemyCreate(int gameAvatarId)
    {
        if (SingletonMonoBehaviour<GameAvatarManager>.Instance.enemyObject != null)
        {
            Destroy(SingletonMonoBehaviour<GameAvatarManager>.Instance.enemyObject);
            // Only replacing an existing enemy shows the purified effect, so a stage change plays
            // it but the first creation does not.
            SingletonMonoBehaviour<GameAvatarManager>.Instance.enemyPurifiedEffectAnimator.gameObject.SetActive(true);

            PlaySoundManager.RemoveQuantize2BarAvatar(new System.Action(SingletonMonoBehaviour<GameAvatarManager>.Instance.enemyAnimator.QuantizeStartAnimation));
        }
           
        SingletonMonoBehaviour<GameAvatarManager>.Instance.enemyAvatar = AvatarManager.GetGameAvatar(gameAvatarId);
        SingletonMonoBehaviour<GameAvatarManager>.Instance.enemyObject = Instantiate(AssetBundlePackageResouces.Avatar.GetAvatarPrefab(SingletonMonoBehaviour<GameAvatarManager>.Instance.enemyAvatar.GameAvatarId));
        SingletonMonoBehaviour<GameAvatarManager>.Instance.enemyObject.transform.SetParent(SingletonMonoBehaviour<GameAvatarManager>.Instance.enemyParent, false);

        SingletonMonoBehaviour<GameAvatarManager>.Instance.enemyAnimator = SingletonMonoBehaviour<GameAvatarManager>.Instance.enemyObject.GetComponent<AvatarAnimator>();

        if (UserSettings.data.quality == UserSettings.eQuality.Sd) return;

        PlaySoundManager.AddQuantize2BarAvatar(new System.Action(SingletonMonoBehaviour<GameAvatarManager>.Instance.enemyAnimator.QuantizeStartAnimation));

        SingletonMonoBehaviour<GameAvatarManager>.Instance.enemyAnimator.ChangeAnimationSpeed(0.0f);
        SingletonMonoBehaviour<GameAvatarManager>.Instance.StartCoroutine(SingletonMonoBehaviour<GameAvatarManager>.Instance.IEAnimatorStart(SingletonMonoBehaviour<GameAvatarManager>.Instance.enemyAnimator));
    }

    public static void SetNextEnemyAvatar(int percent)
    {
        GameAvatarMaster.GameAvatar gameAvatar = GetNextEnemyAvatar(percent);

        // A null result or a non-positive id leaves the current enemy in place.
        if(gameAvatar != null && gameAvatar.GameAvatarId > 0)
        {
            EnemyCreate(gameAvatar.GameAvatarId);
        }
    }

    public static GameAvatarMaster.GameAvatar GetNextEnemyAvatar(int percent)
    {
        // Advances only once percent reaches the enemy's threshold. With Percent 30, percent 45
        // gives the next stage and 20 gives null.
        if (SingletonMonoBehaviour<GameAvatarManager>.Instance.enemyAvatar.Percent <= percent)
        {
            return AvatarManager.GetNextGameAvatar(SingletonMonoBehaviour<GameAvatarManager>.Instance.enemyAvatar.AvatarId, SingletonMonoBehaviour<GameAvatarManager>.Instance.enemyAvatar.Stage);
        }
        return null;
    }

    public void InGame()
    {
        AvatarAnimator playerAnimator = playerObject.GetComponent<AvatarAnimator>();
        playerAnimator.ChangeAnimationSpeed((float)PlaySoundManager.GetBpm());

        AvatarAnimator enemyAnimator = enemyObject.GetComponent<AvatarAnimator>();
        enemyAnimator.ChangeAnimationSpeed((float)PlaySoundManager.GetBpm());
    }

	public void Pause()
	{
		AvatarAnimator playerAnimator = playerObject.GetComponent<AvatarAnimator>();
		playerAnimator.ChangeAnimationSpeed(0.0f);
		
		AvatarAnimator enemyAnimator = enemyObject.GetComponent<AvatarAnimator>();
		enemyAnimator.ChangeAnimationSpeed(0.0f);
    }

    /// <summary>
    /// Tries once per frame to set the BPM speed, swallows any exception, and ends after the first
    /// call that completes.
    /// </summary>
    private IEnumerator IEAnimatorStart(AvatarAnimator avatarAnimator)
    {
        bool isEnd = false;

        while (!isEnd)
        {
            try
            {
                avatarAnimator.ChangeAnimationSpeed((float)PlaySoundManager.GetBpm());
                isEnd = true;
            }
            catch
            {

            }

            if (!isEnd)
            {
                yield return null;
            }
        }
    }

    public static void PlayPurifiedEffect()
	{
        // Only activates the effect object; nothing here turns it off.
        SingletonMonoBehaviour<GameAvatarManager>.Instance.uiPurifiedEffect.gameObject.SetActive(true);
    }
}
