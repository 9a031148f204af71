using System;
using System.Collections.Generic;

/// <summary>
/// Gun skins. ConfigManager.skinConfig lists each level's skins (one of them the default look);
/// storage.skinDic[level] holds the skins the player owns, by id, true for the one equipped. Skin
/// id -1 stands for the default look, which every gun has and which is worn while no owned skin
/// is equipped. A skin's prefab name is its Relation; the default look's is the gun's own.
/// </summary>
public class SkinManager
{
    private static SkinManager _instance;

    public static SkinManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new SkinManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Raised with the gun level whose look changed.
    /// </summary>
    public event Action<int> SkinUpdate;

    /// <summary>
    /// The id of the skin equipped on the level, -1 for the default look.
    /// </summary>
    public int GetEquipSkinID(int level)
    {
        foreach (var skin in StorageManager.Instance.storage.skinDic[level])
        {
            if (skin.Value)
            {
                return skin.Key;
            }
        }
        return -1;
    }

    public string GetEquipSkinPrefabName(int level)
    {
        return GetSkinPrefabName(level, GetEquipSkinID(level));
    }

    public string GetSkinPrefabName(int level, int skinId)
    {
        if (skinId == -1)
        {
            return ConfigManager.Instance.GetGunInfomationConfig(level).PrefabeName;
        }
        return ConfigManager.Instance.skinConfig[level][skinId].Relation;
    }

    /// <summary>
    /// The name the level is shown under: its equipped skin's, else the gun's.
    /// </summary>
    public string GetShowName(int level)
    {
        int skinId = GetEquipSkinID(level);
        if (skinId == -1)
        {
            return ConfigManager.Instance.GetGunInfomationConfig(level).Desc;
        }
        return ConfigManager.Instance.skinConfig[level][skinId].Name;
    }

    /// <summary>
    /// Puts an owned skin on the level, or the default look for -1, and works the earnings out
    /// again for the skin's bonus. A skin the player does not own is refused with false.
    /// </summary>
    public bool EquipSkin(int level, int skinId)
    {
        Dictionary<int, bool> skins = StorageManager.Instance.storage.skinDic[level];
        if (skinId != -1 && !skins.ContainsKey(skinId))
        {
            return false;
        }
        foreach (var id in new List<int>(skins.Keys))
        {
            skins[id] = id == skinId;
        }
        EarningsManager.Instance.UpdateEarn();
        SkinUpdate?.Invoke(level);
        return true;
    }

    /// <summary>
    /// Gives the player a skin, not yet equipped; one already owned stays as it is.
    /// </summary>
    public void AddSkin(int level, int skinId)
    {
        Dictionary<int, bool> skins = StorageManager.Instance.storage.skinDic[level];
        if (!skins.ContainsKey(skinId))
        {
            skins.Add(skinId, false);
        }
    }
}
