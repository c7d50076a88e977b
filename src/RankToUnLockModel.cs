/*
 * Lists what a player unlocks at a given rank and level, either a map or a weapon from
 * RefAdsWeaponList. On load the rows are sorted by PlayerRank.GetRankIndex of their rank and
 * level, so later scans meet the earliest unlocks first. Queries check rows against
 * PlayerRank.Instance's UnLock set and its current RankIndex.
 */
using System;
using System.Collections.Generic;
using UnityEngine;



[Serializable]
public class RankToUnLockData
{
    public int ID;
    public bool Active;
    public int Rank;
    public int Level;
    public int Weapon;
    public string Map;
    public string Reward;
    public string AdReward;
    public string Pic;

    /// <summary>
    /// A non-empty Map wins over Weapon: map rows show language entry 2237, and other rows show the
    /// weapon's local name, or null when the weapon id is unknown.
    /// </summary>
    public string UnLockStr {
        get {
            if (!string.IsNullOrEmpty(Map)) {
                return RefLanguageList.Instance.Get(2237);
            }
            return RefAdsWeaponList.Instance.Get(Weapon)?.Name_Local;
        }
    }

    /// <summary>
    /// Pic is used as it is when set; otherwise a map row uses its map name, and a row with a
    /// positive Weapon uses the weapon's icon.
    /// </summary>
    public string Image {
        get {
            if (string.IsNullOrEmpty(Pic)) {
                if (!string.IsNullOrEmpty(Map)) {
                    return Map;
                } else if (Weapon > 0) {
                    return RefAdsWeaponList.Instance.Get(Weapon)?.Icon;
                }
            }
            return Pic;
        }
    }

    Color colorMap = new Color(155/255f,188/255f,233/255f);
    Color colorWeapon = new Color(226/255f,105/255f,182/255f);
    public Color TypeColor {
        get {
            if (!string.IsNullOrEmpty(Map)) {
                return colorMap;
            }
            return colorWeapon;
        }
    }
}

public class RefRankToUnLockList : BaseRefDataSingleton<RefRankToUnLockList, RankToUnLockData>
{
    public const string Atlas = "Dynamic";
    public override string AssetPath { get { return "RankToUnLock"; } }

    public RankToUnLockData Get(int ID)
    {
        for (int i = 0, cnt = refList.Count; i < cnt; i++)
        {
            if (refList[i].ID == ID)
            {
                return refList[i];
            }
        }
        return null;
    }

    protected override void OnLoaded()
    {
        base.OnLoaded();
        refList.Sort((x,y)=> PlayerRank.GetRankIndex(x.Rank, x.Level).CompareTo(PlayerRank.GetRankIndex(y.Rank, y.Level)));
    }

    /// <summary>
    /// Because of the sort in OnLoaded, this returns the lowest-ranked active row that is not yet
    /// unlocked, or null once every active row is unlocked.
    /// </summary>
    public RankToUnLockData GetCurrent() {
        foreach (var r in refList) {
            if (r.Active) {
                if (!PlayerRank.Instance.UnLock.Contains(r.ID)) {
                    return r;
                }
            }
        }
        return null;
    }

    List<int> weapons = new List<int>();
    /// <summary>
    /// Returns one shared list that is cleared on each call. It keeps only active weapon rows that
    /// are not unlocked and are ranked above the player's current index; GetLockMaps applies the
    /// same test but builds a new list.
    /// </summary>
    public List<int> GetLockWeapons() {
        weapons.Clear();
        foreach (var r in refList) {
            if (r.Active && r.Weapon != 0 && !PlayerRank.Instance.UnLock.Contains(r.ID) && PlayerRank.GetRankIndex(r.Rank,r.Level) > PlayerRank.Instance.RankIndex) {
                weapons.Add(r.Weapon);
            }
        }
        return weapons;
    }

    public List<string> GetLockMaps() {
        var maps = new List<string>();
        foreach (var r in refList) {
            if (r.Active && !string.IsNullOrEmpty(r.Map) && 
                !PlayerRank.Instance.UnLock.Contains(r.ID) && 
                PlayerRank.GetRankIndex(r.Rank, r.Level) > PlayerRank.Instance.RankIndex) {
                maps.Add(r.Map);
            }
        }
        return maps;
    }

    public bool IsExist(int rank, int level) {
        return refList.Exists(i=>i.Rank == rank && i.Level == level && i.Active);
    }
}
