/*
 * Keeps the player's inventory as two lists, ordinary items in Data and chests in ChestData, and
 * calls Save after each change. Ids are checked against the RefItemList table. Stackable items
 * gather into one entry. Chest-type items open the chest reward window instead of being stored.
 * Every other type gets one entry per unit, each with its own time-based uid. A chest's Exp holds
 * the time its unlock ends, and CanUnlockChest allows only one chest to count down at a time.
 * PlayerEquip decides which items count as in use, and PlayerBagExt merges, filters, sorts, parses
 * and scores the Attr lists that items carry.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using Vellavel;
using UnityEngine;

public class PlayerBag : BasePrefData<PlayerBag>
{
    /// <summary>
    /// RandomChest returns 0 once ChestData holds this many entries.
    /// </summary>
    public const int ChestMaxCount = 4;

    /// <summary>
    /// Non-stackable types can have several entries with the same Id. Lookups by Id therefore take
    /// the first match, and GetCount sums over all matches.
    /// </summary>
    public List<Item> Data = new List<Item>();
    /// <summary>
    /// Chests are kept apart from Data, and their uids come from AddChest rather than NewUid.
    /// </summary>
    public List<Item> ChestData = new List<Item>();

    public bool IsUnlock;
    /// <summary>
    /// A value of 0 marks bag data from before the id migration in OnLoad, which sets it to 1.
    /// </summary>
    public int Version;

    /// <summary>
    /// Builds a uid from the current time plus one more than the number of Data uids that already
    /// start with that time. If "T#1" and "T#2" exist, the next uid is "T#3".
    /// </summary>
    string NewUid
    {
        get
        {
            var uid = CommonFunction.GetNowLongTime().ToString();
            var nums = Data.FindAll(i => i.Uid.StartsWith(uid)).Count + 1;
            return uid + "#" + nums;
        }
    }

    public void Add(int id, int num = 1)
    {
        // An id missing from the table changes nothing and does not save.
        var json = BaseRefDataSingleton<RefItemList, ItemData>.Instance.Get(id);
        if (json == null)
            return;
        Item item = null;

        if (json.Type == ItemType.Item)
        {
            // Stackable: adds num to the first entry with this id, or creates one.
            item = Data.Find(i => i.Id == id);
            if (item != null)
            {
                item.Num += num;
            }
            else
            {
                item = new Item();
                item.Uid = NewUid;
                item.Id = id;
                item.Num = num;
                Data.Add(item);
            }
        }
        else if (json.Type == ItemType.Chest)
        {
            // A chest is opened at once, so nothing is added to Data and Save is skipped.
            BaseWndSingleton<WndChestReward, WndChestRewardMono>.Instance.OpenGameChest(json.Id);
            return;
        }
        else
        {
            // One entry per unit. NewUid is read again after each Add, so uids in the same second
            // count up, e.g. "T#1", "T#2".
            for (int i = 0; i < num; i++)
            {
                item = new Item();
                item.Uid = NewUid;
                item.Id = id;
                item.Num = 1;
                Data.Add(item);
            }
        }
        Save();
    }

    public void Upgrade(string uid, int lv = 1, int exp = 0)
    {
        var p = Data.Find(i => i.Uid == uid);
        if (p == null)
            return;
        // The upgraded item's id is the current id plus lv*1000. For example, lv 1 on id 101005
        // looks up 102005, and a missing row leaves the item unchanged.
        var json = BaseRefDataSingleton<RefItemList, ItemData>.Instance.Get(lv * 1000 + p.Id);
        if (json == null)
            return;

        p.Id = json.Id;
        p.Exp = exp;
        // Order is cached from the old id's quality, so it must be reset after the id changes.
        p.ClearOrder();
        Save();

        // The task is recorded only when the upgrade went through.
        MgrTask.Record(MgrTask.TaskType.UpgradeArtifacts);
    }

    public void Remove(string uid)
    {
        Data.RemoveAll(i => i.Uid == uid);
        Save();
    }

    public Item Get(string uid)
    {
        return Data.Find(i => i.Uid == uid);
    }

    public void Set(int id, int num)
    {
        // Sets the first entry with this id to num, creating it if absent. A result of 0 removes
        // the entry, so Set(id, 0) on an absent id leaves Data as it was, but Save still runs.
        var item = Data.Find(i => i.Id == id);
        if (item == null)
        {
            item = new Item() { Uid = NewUid, Id = id, Num = num };
            Data.Add(item);
        }
        else
        {
            item.Num = num;
        }
        if (item.Num == 0)
        {
            Data.Remove(item);
        }
        Save();
    }

    public int GetCount(int id)
    {
        // Sums Num over every entry with this id, so stacked and one-per-unit items are both
        // counted.
        return Data.Where(i => i.Id == id).Sum(i => i.Num);
    }

    public bool HaveBetterEquip(string type, Item cur)
    {
        // Only items that PlayerEquip reports as not in use are compared.
        var items = Data.FindAll(i => PlayerEquip.Instance.IsUsed(i.Uid) == false);
        foreach (var item in items)
        {
            ItemData itemData = BaseRefDataSingleton<RefItemList, ItemData>.Instance.Get(item.Id);
            if (itemData == null) continue;
            if (itemData.TypeString != type) continue;
            // With nothing equipped, any free item of the slot's type counts as better. Otherwise
            // its Order must be strictly higher.
            if (cur == null) return true;
            if (item.Order > cur.Order) return true;
        }
        return false;
    }

    public static int GetMaxExp(int quality)
    {
        // 100 times 4 to the power quality: quality 0 gives 100 and quality 2 gives 1600.
        return 100 * (int)Mathf.Pow(4, quality);
    }

    public void AddChest(int id, int num)
    {
        if (BaseRefDataSingleton<RefItemList, ItemData>.Instance.Get(id) == null)
            return;

        // All chests from one call share a time prefix and differ by the next unused index, e.g.
        // "1700000000#0", "1700000000#1".
        var uid = CommonFunction.GetLongTime(DateTime.Now);
        // n is not reset between chests, so each search for an unused index starts after the last
        // index given out.
        var n = 0;
        for (int i = 0; i < num; i++)
        {
            while (ChestData.Exists(c => c.Uid == uid + "#" + n)) n++;
            var item = new Item();
            item.Uid = uid + "#" + n;
            n++;
            item.Id = id;
            item.Num = 1;
            ChestData.Add(item);
        }
        Save();
    }

    public void RemoveChest(string uid)
    {
        ChestData.RemoveAll(i => i.Uid == uid);
        Save();
    }

    public void UnlockChest(string uid)
    {
        var item = ChestData.Find(i => i.Uid == uid);
        // uid must name a chest in ChestData.
        var itemData = BaseRefDataSingleton<RefItemList, ItemData>.Instance.Get(item.Id);
        // Exp is reused as the unlock end time: now plus the chest's unlock seconds.
        item.Exp = (int)CommonFunction.GetLongTime(DateTime.Now) + itemData.ChestUnlockSec();
        Save();
    }

    public bool CanUnlockChest(string uid)
    {
        foreach (var item in ChestData)
        {
            // Chests with Exp 0 or less have not started unlocking.
            if (item.Exp <= 0) continue;
            if (item.Uid == uid) continue;
            // A chest whose end time has passed does not block. Any other chest still counting
            // down makes the result false.
            if (item.Exp - CommonFunction.GetLongTime(DateTime.Now) <= 0) continue;
            return false;
        }
        return true;
    }

    public int RandomChest(int rank)
    {
        if (ChestData.Count < ChestMaxCount)
        {
            // r picks a band: below 20 gives 2005 - rank, below 60 gives 2004 - rank, and anything
            // else gives 2003 - rank. Each result is floored at 2001, so rank 3 yields 2002, 2001
            // or 2001.
            var r = RandomTool.Range(0, 100);
            if (r < 20)
                return Mathf.Max(2005 - rank, 2001);
            else if (r < 60)
                return Mathf.Max(2004 - rank, 2001);
            return Mathf.Max(2003 - rank, 2001);
        }
        return 0;
    }

    public List<Item> GetMaterials(int id)
    {
        return Data.FindAll(i => i.Id == id);
    }

    protected override void OnLoad()
    {
        base.OnLoad();
        // One-time id migration. Ids from 20000 to 110000 with a remainder of 3 or 4 modulo 1000
        // drop by 2, then every id in that range gains 100000. For example, 21003 becomes 121001
        // and 50010 becomes 150010. PlayerEquip's own migration reads these new ids.
        if(Version == 0)
        {
            foreach (var item in Data)
            {
                if (item.Id >= 20000 && item.Id <= 110000)
                {
                    var type = item.Id % 1000;
                    if (type == 3 || type == 4)
                        item.Id -= 2;
                    item.Id += 100000;
                }
            }
            Version = 1;
            Save();
        }
    }

    [Serializable]
    public class Item
    {
        public string Uid;
        public int Id;
        public int Num;
        public int Exp;
        public List<Attr> Attrs;

        /// <summary>
        /// -1 means not yet computed. The value is filled on first read of Order.
        /// </summary>
        int _order = -1;
        public int Order
        {
            get
            {
                if (_order < 0)
                {
                    var d = BaseRefDataSingleton<RefItemList, ItemData>.Instance.Get(Id);
                    if (d == null)
                    {
                        _order = 0;
                    }
                    else if (d.Quality == 0)
                    {
                        // Quality 0 is given order 7, and an id missing from the table gets order
                        // 0.
                        _order = 7;
                    }
                    else
                    {
                        _order = d.Quality;
                    }
                }
                return _order;
            }
        }

        /// <summary>
        /// Forces Order to be recomputed on its next read.
        /// </summary>
        public void ClearOrder()
        {
            _order = -1;
        }

        public void AddAttr(int id, int value)
        {
            // Attrs starts null and is created on the first added attribute.
            if (Attrs == null) Attrs = new List<Attr>();
            Attrs.Add(new Attr() { Id = id, Val = value });
        }
    }

    [Serializable]
    public class Attr
    {
        public int Id;
        public int Val;
    }
}

public static class PlayerBagExt
{
    /// <summary>
    /// Returns new Attr objects, one per Id in order of first appearance, with Val summed from
    /// index start onward and null entries skipped. The input is not changed. For example,
    /// [(1,5),(2,3),(1,4)] from 0 gives [(1,9),(2,3)].
    /// </summary>
    public static List<PlayerBag.Attr> GroupSum(this List<PlayerBag.Attr> attrs, int start)
    {
        var newAttrs = new List<PlayerBag.Attr>();

        for (int i = start; i < attrs.Count; i++)
        {
            var attr = attrs[i];
            if (attr == null) continue;

            var item = newAttrs.Find(d => d.Id == attr.Id);
            if (item == null)
            {
                newAttrs.Add(new PlayerBag.Attr() { Id = attr.Id, Val = attr.Val });
            }
            else
            {
                item.Val += attr.Val;
            }
        }
        return newAttrs;
    }

    public static List<PlayerBag.Attr> Filter(this List<PlayerBag.Attr> attrs, List<int> types)
    {
        return attrs.FindAll(i => types.Contains(i.Id));
    }

    public static void SortByType(this List<PlayerBag.Attr> attrs)
    {
        // Ids 6, 1, 3, 10 and 9 come first in that order, because their keys run from -5 to -1.
        // All other ids follow by ascending id. List.Sort is not stable, so entries with equal
        // keys may change places.
        attrs.Sort((x,y) => {
            return x.SortKey().CompareTo(y.SortKey());
        });
    }

    static int SortKey(this PlayerBag.Attr attr)
    {
        if(attr.Id == 6)
        {
            return -5;
        }
        if (attr.Id == 1)
        {
            return -4;
        }
        if (attr.Id == 3)
        {
            return -3;
        }
        if (attr.Id == 10)
        {
            return -2;
        }
        if (attr.Id == 9)
        {
            return -1;
        }
        return attr.Id;
    }

    public static int GetPerVal(this List<PlayerBag.Attr> attrs, AttrType type)
    {
        // Maps a base stat to its percentage counterpart and returns that value. Any other type,
        // including the Per types themselves, returns 0.
        if(type == AttrType.Health)
        {
            type = AttrType.HealthPer;
        }
        else if(type == AttrType.Attack)
        {
            type = AttrType.AttackPer;
        }
        else if(type == AttrType.Vitality)
        {
            type = AttrType.VitalityPer;
        }
        else if (type == AttrType.Headbutt)
        {
            type = AttrType.HeadbuttPer;
        }
        else if (type == AttrType.JumpKick)
        {
            type = AttrType.JumpKickPer;
        }
        else if (type == AttrType.Move)
        {
            type = AttrType.MovePer;
        }
        else if (type == AttrType.Resist)
        {
            type = AttrType.ResistPer;
        }
        else if (type == AttrType.Throw)
        {
            type = AttrType.ThrowPer;
        }
        else if (type == AttrType.Swim)
        {
            type = AttrType.SwimPer;
        }
        else
        {
            return 0;
        }

        return GetVal(attrs, type);
    }

    public static int GetVal(this List<PlayerBag.Attr> attrs, AttrType type)
    {
        // Only the first attribute with this id is read. Its absence gives 0.
        var p = attrs.Find(i => i.Id == (int)type);
        if (p != null)
            return p.Val;
        return 0;
    }

    public static int GetScore(this List<PlayerBag.Attr> attrs)
    {
        int score = 0;

        foreach (var item in attrs)
        {
            // Weights each value by type: Health 20, Attack 2, and Resist, Throw, Vitality,
            // HealthPer and ResistPer 10, with others 1. For example, Health 3 plus Attack 5
            // scores 60 + 10 = 70.
            var n = 1;
            if (item.Id == (int)AttrType.Health)
                n = 20;
            else if (item.Id == (int)AttrType.Attack)
                n = 2;
            else if (item.Id == (int)AttrType.Resist)
                n = 10;
            else if (item.Id == (int)AttrType.Throw)
                n = 10;
            else if (item.Id == (int)AttrType.Vitality)
                n = 10;
            else if (item.Id == (int)AttrType.HealthPer)
                n = 10;
            else if (item.Id == (int)AttrType.ResistPer)
                n = 10;
            score += n * item.Val;
        }

        return score;
    }

    public static bool Set(this PlayerBag.Attr attr, string str)
    {
        if (string.IsNullOrEmpty(str))
            return false;

        // Parses "Name_Value", e.g. "Attack_15". Enum.TryParse also accepts a numeric name.
        var p = str.Split('_');
        if (!Enum.TryParse(p[0], out AttrType id))
            return false;

        // Id is written before the value is parsed. A bad value returns false with the new Id kept
        // and Val set to 0 by int.TryParse.
        attr.Id = (int)id;
        if (!int.TryParse(p[1], out attr.Val))
            return false;
        return true;
    }

    public static void GetAttrGroup(this List<PlayerBag.Attr> attrs, AttrType type, System.Action<int, int> setAttr)
    {
        // Passes the flat value (0 if absent) and the percentage value to setAttr. A null callback
        // is simply skipped.
        var raw = attrs.Find(i => i.Id == (int)type);
        var per = attrs.GetPerVal(type);
        setAttr?.Invoke(raw != null ? raw.Val : 0, per);
    }
}
