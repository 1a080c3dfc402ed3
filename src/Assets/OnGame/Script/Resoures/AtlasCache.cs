/*
 * Caches sprite arrays under an atlas path or name so that each atlas is loaded once. It also
 * records which keys were added under each eType, so they can be dropped in groups. GetAtlas and
 * GetAtlasSprite load from Resources on a miss, while bundle-loaded atlases come in through
 * SetAtlasByAssetBundle. DeleteAtlasInGameOrOutGame removes entries from dictionary only and
 * leaves sceneDictionary as it is.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AtlasCache
{
    //一度読んだAtlasをキャッシュしておいて重複してロードしないようにしておく
    public static Dictionary<string, Sprite[]> dictionary = new Dictionary<string, Sprite[]>();
    //シーン切り替え時に切り替えたシーンのpathを列挙していく
    public static Dictionary<eType, List<string>> sceneDictionary = new Dictionary<eType, List<string>>();

    public static Sprite[] GetAtlas(string atlasPath, eType type)
    {
        if (!dictionary.ContainsKey(atlasPath))
        {
            SetAtlas(atlasPath, type);
        }
        return dictionary[atlasPath];
    }

    public static Sprite GetAtlasSprite(string atlasPath, string imageName, eType type)
    {
        if (!dictionary.ContainsKey(atlasPath))
        {
            SetAtlas(atlasPath, type);
        }
        return dictionary[atlasPath].FirstOrDefault(a => a.name == imageName);
    }

    private static void SetAtlas(string atlasPath, eType type)
    {
        // An unknown path gives an empty array, which is cached as it is, so later lookups return
        // null sprites without loading again.
        var atlas = Resources.LoadAll<Sprite>(atlasPath);
        // Add throws on a duplicate key, which is why both public getters check ContainsKey before
        // calling this.
        dictionary.Add(atlasPath, atlas);
        List<string> paths;
        if (sceneDictionary.ContainsKey(type))
        {
            paths = sceneDictionary[type];
        }
        else
        {
            paths = new List<string>();
        }
        paths.Add(atlasPath);
        // This store matters only for a newly created list, because an existing list was already
        // changed in place.
        sceneDictionary[type] = paths;
    }

    public static void SetAtlasByAssetBundle(string atlasName, Sprite[] sprites, eType type)
    {
        // If the name is already cached, the passed sprites are ignored and the name is not
        // recorded a second time.
        if (dictionary.ContainsKey(atlasName))
        {
            return;
        }

        dictionary.Add(atlasName, sprites);
        List<string> paths;
        if (sceneDictionary.ContainsKey(type))
        {
            paths = sceneDictionary[type];
        }
        else
        {
            paths = new List<string>();
        }
        paths.Add(atlasName);
        sceneDictionary[type] = paths;
    }

    public static void DeleteAtlasByAtlasPath(string atlasPath)
    {
        if (!dictionary.ContainsKey(atlasPath))
        {
            return;
        }
        dictionary.Remove(atlasPath);
    }

    public static void DeleteAtlasInGameOrOutGame(bool isInGame)
    {
        List<string> deleteAtlasPathList = new List<string>();
        // In game, every type except Common and Game is dropped; out of game, only Game atlases
        // are dropped; Common is never dropped here.
        if (isInGame)
        {
            foreach (var key in sceneDictionary.Keys)
            {
                switch (key)
                {
                    case eType.Common:
                    case eType.Game:
                        break;
                    default:
                        if (sceneDictionary.ContainsKey(key))
                        {
                            deleteAtlasPathList.AddRange(sceneDictionary[key]);
                        }
                        break;
                }
            }
        }
        else
        {
            if (sceneDictionary.ContainsKey(eType.Game))
            {
                // Uses the live list; DeleteAtlasByAtlasPath does not touch sceneDictionary, so
                // the list stays unchanged while the loop below runs.
                deleteAtlasPathList = sceneDictionary[eType.Game];
            }
        }
        for (int i = 0; i < deleteAtlasPathList.Count; i++)
        {
            DeleteAtlasByAtlasPath(deleteAtlasPathList[i]);
        }
    }

    // Resourcesで使うtypeとSceneだがResourcesはSceneを意識しない
    public enum eType
    {
        Common,
        Title,
        Welcome,
        Home,
        SetAvatar,
        SingleSkin,
        SelectedMode,
        Game,
        Result,
        Reward,
        HowToPlay,
        Achievement,
    }
}
