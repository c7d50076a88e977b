/*
 * Tracks what the player has put on: Data pairs an equip position with an item uid, and Weapons
 * holds up to three weapon uids by slot. WeaponCount derives how many weapon slots are open from
 * PlayerRank's rank index. IsUsed, which PlayerBag consults, checks both. Remove clears a uid from
 * both. OnLoad rebuilds positions once from the migrated bag ids.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerEquip : BasePrefData<PlayerEquip>
{
    public int Version;
    public List<Equip> Data = new List<Equip>();
    /// <summary>
    /// Empty or null entries mean the slot is free.
    /// </summary>
    public string[] Weapons = new string[3];

    /// <summary>
    /// Each (rank, level) pair is the rank needed to open the slot at that index.
    /// </summary>
    public static Vector2Int[] WeaponUnlock = { new Vector2Int(0, 0), new Vector2Int(1, 5), new Vector2Int(2, 1) };

    public int WeaponCount
    {
        get
        {
            int rank = BasePrefData<PlayerRank>.instance.RankIndex;
            // Counts slots until the first one not yet reached. Pairs (0,0), (1,5) and (2,1) give
            // indices -11, 4 and 10, so rank index 4 opens 2 slots and 10 opens all 3.
            for (int i = 0; i < WeaponUnlock.Length; i++)
            {
                Vector2Int unlock = WeaponUnlock[i];
                if (rank < PlayerRank.GetRankIndex(unlock.x, unlock.y))
                {
                    return i;
                }
            }
            return WeaponUnlock.Length;
        }
    }

    public void UseEquip(int pos, string uid)
    {
        // Positions start at 1, so 0 or less is ignored. GetPos uses 0 to mean "not equipped".
        if (pos <= 0)
            return;

        // Clearing the position first keeps at most one uid per position. An empty uid just
        // unequips it.
        Data.RemoveAll(i => i.Pos == pos);
        if (!string.IsNullOrEmpty(uid))
        {
            Data.Add(new Equip() { Pos = pos, Uid = uid });
        }
        Save();
    }

    public bool IsEquiped(string uid)
    {
        return Data.Exists(i => i.Uid == uid);
    }

    public void ExchangeEquip(string oldUid, string newUid)
    {
        // oldUid must be equipped. Its position is kept, and an empty newUid unequips it instead.
        var old = Data.Find(i => i.Uid == oldUid);
        if (!string.IsNullOrEmpty(newUid))
        {
            old.Uid = newUid;
        }
        else
        {
            Data.Remove(old);
        }
        Save();
    }

    public int GetPos(string uid)
    {
        var equip = Data.Find(i => i.Uid == uid);
        if (equip != null)
            return equip.Pos;
        return 0;
    }

    public string GetUid(int pos)
    {
        var equip = Data.Find(i => i.Pos == pos);
        if (equip != null)
            return equip.Uid;
        return string.Empty;
    }

    public int GetUpgradeCost(int quality)
    {
        // For example, quality 3 costs 300.
        return 100 * quality;
    }

    public void Remove(string uid)
    {
        // Clears every reference to uid, in both the equip list and the weapon slots.
        Data.RemoveAll(i => i.Uid == uid);
        for (int i = 0; i < Weapons.Length; i++)
        {
            if (!string.IsNullOrEmpty(Weapons[i]))
            {
                if (Weapons[i] == uid)
                {
                    Weapons[i] = string.Empty;
                }
            }
        }
        Save();
    }

    public void UseWeapon(int pos, string uid)
    {
        // Indexes past the last slot are ignored. The open-slot count from WeaponCount is not
        // checked here.
        if (pos >= Weapons.Length)
            return;

        // The uid is cleared from any slot first, so a weapon occupies one slot at most. Moving it
        // from slot 0 to slot 2 leaves slot 0 empty.
        for (int i = 0; i < Weapons.Length; i++)
        {
            if (!string.IsNullOrEmpty(Weapons[i]))
            {
                if (Weapons[i] == uid)
                {
                    Weapons[i] = string.Empty;
                }
            }
        }

        Weapons[pos] = uid;
        Save();
    }

    public string GetWeaponUid(int pos)
    {
        if (pos >= Weapons.Length)
            return string.Empty;
        if (Weapons[pos] != null)
            return Weapons[pos];
        return string.Empty;
    }

    public int GetWeaponPos(string uid)
    {
        for (int i = 0; i < Weapons.Length; i++)
        {
            if (!string.IsNullOrEmpty(Weapons[i]))
            {
                if (Weapons[i] == uid)
                {
                    return i;
                }
            }
        }
        return -1;
    }

    public int GetWeaponEmptyPos()
    {
        // Only open slots are searched. If all of them are full, the result is -1.
        int weaponCount = WeaponCount;
        for (int i = 0; i < weaponCount; i++)
        {
            if (string.IsNullOrEmpty(Weapons[i]))
            {
                return i;
            }
        }
        return -1;
    }

    public bool IsUsed(string uid)
    {
        if (Data.Exists(i => i.Uid == uid))
            return true;

        for (int i = 0; i < Weapons.Length; i++)
        {
            if (!string.IsNullOrEmpty(Weapons[i]))
            {
                if (Weapons[i] == uid)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public List<int> GetWeapons()
    {
        var list = new List<int>();
        for (int i = 0; i < Weapons.Length; i++)
        {
            if (!string.IsNullOrEmpty(Weapons[i]))
            {
                // Uids missing from the bag are skipped, so the list can be shorter than the
                // number of filled slots.
                var item = PlayerBag.instance.Get(Weapons[i]);
                if(item != null)
                    list.Add(item.Id);
            }
        }
        return list;
    }

    protected override void OnLoad()
    {
        base.OnLoad();
        // Version 0 equip positions are rebuilt from the item type; this reads the migrated bag
        // ids (loading the bag if needed), and a uid missing from the bag throws.
        if(Version == 0)
        {
            foreach (var item in Data)
            {
                var json = BasePrefData<PlayerBag>.Instance.Get(item.Uid);
                // Only ids above 110000 get a new position. Other entries keep their saved Pos.
                if(json.Id > 110000)
                {
                    var itemData = BaseRefDataSingleton<RefItemList, ItemData>.Instance.Get(json.Id);
                    if(itemData != null)
                        item.Pos = itemData.TypeInt;
                }
            }
            Version = 1;
            Save();
        }
    }

    [Serializable]
    public class Equip
    {
        public int Pos;
        public string Uid;
    }
}
