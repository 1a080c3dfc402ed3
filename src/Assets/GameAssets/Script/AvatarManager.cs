/*
 * Gives other scripts static access to three master assets loaded from asset bundles, for avatar,
 * game-avatar and level lookups. Initialize fills the shared static fields. Most getters call it
 * again while their master is still null. The score lookup joins the master data with the player's
 * saved avatar status.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;

public class AvatarManager
{
    private static GameAvatarMaster gameAvatarMaster = null;
    private static AvatarMaster avatarMaster = null;

    private static AvatarLevelTableMaster avatarLevelMaster = null;
    
    /// <summary>
    /// Loads the masters in order and returns false at the first null. A failure leaves later
    /// fields unset, while earlier ones stay loaded.
    /// </summary>
    public static bool Initialize()
    {
        gameAvatarMaster = AssetBundleResouces.GetGameAvatarMaster();
        if (gameAvatarMaster == null) return false;

        avatarLevelMaster = AssetBundleResouces.GetAvatarLevelTableMaster();
        if (avatarLevelMaster == null) return false;

        avatarMaster = AssetBundleResouces.GetAvatarMaster();
        return (avatarMaster != null);
    }
    
    public static AvatarMaster GetAvatarMaster()
    {
        return avatarMaster;
    }

    public static GameAvatarMaster GetGameAvatarMaster()
    {
        return gameAvatarMaster;
    }

    public static AvatarMaster.Avatar GetAvatar(int avatarId)
    {
        if (avatarMaster == null)
            Initialize();
        return avatarMaster.GetAvatar(avatarId);
    }

    public static GameAvatarMaster.GameAvatar GetGameAvatar(int gameAvatarId)
    {
        if (gameAvatarMaster == null)
            Initialize();
        return gameAvatarMaster.GetGameAvatar(gameAvatarId);
    }

    public static int GetGameAvatarIdBySkinId(int skinId)
    {
        if (gameAvatarMaster == null)
            Initialize();
        // Maps a skin to its avatar and returns that avatar's first game avatar in stored order.
        // An avatar with no game avatars makes the [0] index throw.
        return gameAvatarMaster.GetGameAvatarList(SkinManager.GetSkin(skinId).AvatarId)[0].GameAvatarId;
    }

    public static GameAvatarMaster.GameAvatar GetFirstGameAvatarByAvatarId(int avatarId)
    {
        if (gameAvatarMaster == null)
            Initialize();

        List<GameAvatarMaster.GameAvatar> gameAvatarList = gameAvatarMaster.GetGameAvatarList(avatarId);
        return gameAvatarList[0];
    }

    public static GameAvatarMaster.GameAvatar GetGameAvatarLastStage(int avatarId)
    {
        if (gameAvatarMaster == null)
            Initialize();

        return gameAvatarMaster.GetGameAvatarLastStage(avatarId);
    }

    /// <summary>
    /// Relies on Initialize having already run. Returns the first stored entry of the avatar with a
    /// higher stage: with stages listed 1, 3, 2, stage 1 gives the stage 3 entry.
    /// </summary>
    public static GameAvatarMaster.GameAvatar GetNextGameAvatar(int avatarId, int stage)
    {
        return gameAvatarMaster.GameAvatarList.FirstOrDefault(gameAvatar => gameAvatar.AvatarId == avatarId && gameAvatar.Stage > stage);
    }

    public static int HasAvatarNum()
    {
        // Counts the master avatars for which PlayerData holds a non-null status; it needs
        // avatarMaster loaded.
        List<AvatarMaster.Avatar> avatars = avatarMaster.AvatarList;

        int hasNum = 0;

        for(int i = 0; i < avatars.Count; i++)
        {
            var status = PlayerData.GetAvatarStatus(avatars[i].AvatarId);
            if(status != null)
            {
                hasNum++;
            }
        }

        return hasNum;
    }

    public static int GetAvatarScore(int avatarId)
    {
        var status = PlayerData.GetAvatarStatus(avatarId);
        var avatarData = GetAvatar(avatarId);
        // Chains the player's status level, the avatar's level table id and that table's row to
        // read ScoreValue. The avatar needs a status and a row for its level.
        var level = avatarLevelMaster.GetAvatarLevelTableData(avatarData.AvatarLevelTableId, status.Level);

        return level.ScoreValue;
    }
}
