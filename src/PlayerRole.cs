using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Save data of the roles: the unlocked ones with their quality, and the one in use. The level is
/// the player's (PlayerData.Level), shared by every role.
/// </summary>
public class PlayerRole : BasePrefData<PlayerRole>
{
    public const int QualityMax = 5;

    public int Current;
    public List<Info> Data = new List<Info>();

    public Info Get(int id)
    {
        return Data.Find(i => i.Id == id);
    }

    public bool Exists(int id)
    {
        return Get(id) != null;
    }

    public void Unlock(int id)
    {
        if (!Exists(id))
        {
            Data.Add(new Info { Id = id });
            Save();
        }
    }

    public void SetCurrent(int id)
    {
        Current = id;
        Save();
    }

    public void Improve(int id)
    {
        var info = Get(id);
        if (info == null || info.Quality >= QualityMax)
            return;
        info.Quality++;
        Save();
    }

    /// <summary>
    /// The current role's attributes with equipment, relics and battle buffs added.
    /// </summary>
    public List<PlayerBag.Attr> GetPlayerAttr()
    {
        return SingletonManager.Ins.GetPlayerAttrs();
    }

    /// <summary>
    /// New attributes for a level: each level above 1 adds perLevel, and each full ten levels
    /// (passed by a breakthrough) multiply by breakRate. E.g. 10 at level 11 with 1 and 1.2 gives
    /// (10 + 10) * 1.2 = 24.
    /// </summary>
    public static List<PlayerBag.Attr> CalcAttrs(List<PlayerBag.Attr> attrs, int lv, float perLevel, float breakRate)
    {
        var rate = Mathf.Pow(breakRate, (lv - 1) / 10);
        var result = new List<PlayerBag.Attr>();
        foreach (var attr in attrs)
        {
            result.Add(new PlayerBag.Attr { Id = attr.Id, Val = Mathf.FloorToInt((attr.Val + (lv - 1) * perLevel) * rate) });
        }
        return result;
    }

    [Serializable]
    public class Info
    {
        public int Id;
        public int Quality = 1;

        /// <summary>
        /// Shards of the role's own item id needed for the next quality.
        /// </summary>
        public int GetImproveCost(RoleData data)
        {
            return data.Improve * Quality;
        }
    }
}
