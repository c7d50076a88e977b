/*
 * Holds one daily shop's state: its goods, the paid refreshes left and the time at which the stock
 * next expires, all stored as JSON in PlayerPrefs. Load builds it from the saved string for a shop
 * type. Fill rolls a fresh set of goods and saves. IsTimeOut renews the refresh count and deadline
 * once the deadline passes. Purchased marks one good as bought, saves, and shows its reward.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

public class DailyShopGoods
{
    /// <summary>
    /// 格子数
    /// </summary>
    public const int ItemCount = 4;
    /// <summary>
    /// 刷新次数
    /// </summary>
    public const int RefreshCount = 5;

    /// <summary>
    /// 刷新时长
    /// </summary>
    public const int Timeout = 10800;

    /// <summary>
    /// 剩余刷新次数
    /// </summary>
    public int Count;
    /// <summary>
    /// 时间点
    /// </summary>
    public long Timespan;
    /// <summary>
    /// 商店存档标识
    /// </summary>
    public string Key { get; set; }

    public List<Info> Data = new List<Info>();

    /// <summary>
    /// 保存
    /// </summary>
    public void Save()
    {
        // Key must be set first. Load assigns it after parsing, so a loaded object writes back to
        // the same PlayerPrefs entry it came from.
        PlayerPrefs.SetString(Key, JsonHelper.ToJson(this));
    }

    /// <summary>
    /// 过了刷新时长
    /// </summary>
    /// <param name="now"></param>
    /// <returns></returns>
    public bool IsTimeOut(long now)
    {
        // Reaching Timespan exactly counts as expired. The new deadline starts from now, not from
        // the old deadline: with now at 20000 it becomes 30800, however long the shop sat
        // unopened.
        if (now >= Timespan)
        {
            Count = RefreshCount;
            Timespan = now + Timeout;

            return true;
        }

        return false;
    }

    /// <summary>
    /// 已购买
    /// </summary>
    /// <param name="uid"></param>
    public void Purchased(int uid)
    {
        for (int i = 0; i < Data.Count; i++)
        {
            // Uid is the slot index Fill assigned, so at most one good matches. The loop stops
            // after the first match, and an unmatched uid changes and saves nothing.
            if (Data[i].Uid == uid)
            {
                Data[i].Purchased = true;

                this.Save();

                WndChestReward.Instance.ShowReward($"{Data[i].Id}_{Data[i].Num}");
                break;
            }
        }

        // This runs whether or not a good matched.
        WndEquip.Instance.RefreshUI();
    }

    /// <summary>
    /// 加载
    /// </summary>
    public static DailyShopGoods Load(ShopType type)
    {
        // Each shop type has its own save slot; Equip, for example, uses "DailyShop1". With no
        // save, the empty JSON object "{}" is parsed instead.
        string key = "DailyShop" + (int)type;
        var prefs = JsonHelper.FromJson<DailyShopGoods>(PlayerPrefs.GetString(key, "{}"));
        prefs.Key = key;

        return prefs;
    }

    /// <summary>
    /// 填充
    /// </summary>
    /// <param name="type">装备 or 皮肤</param>
    public void Fill(ShopType type)
    {
        // Old goods are dropped first, so slots from the previous roll never mix with new ones.
        // Types other than Equip and Skin leave the list empty and still save.
        Data.Clear();

        List<ItemData> itemDatas = BaseRefDataSingleton<RefItemList, ItemData>.Instance.refList;
        
        if (type == ShopType.Equip)
        {
            // Equip stock draws from items whose type value is at most 5 and whose quality is 2 or
            // 3. Picks are not removed, so one item can fill several slots.
            itemDatas = itemDatas.FindAll((i) => {

                return (int)i.Type <= 5
                    && i.Quality >= 2
                    && i.Quality <= 3;
            });

            int giftCount = 2;

            for (int i = 0; i < ItemCount; i++)
            {
                var data = itemDatas[RandomTool.Range(0, itemDatas.Count)];

                Info info = new Info();

                info.Uid = i;
                info.Id = data.Id;
                info.Num = 1;
                // Currency is a random RewardType from Range(1, 3) until two slots have rolled
                // Gold. After that giftCount is 0 and every remaining slot is priced in Diamond.
                // For example, if slots 0 and 2 roll Gold, slot 3 is forced to Diamond.
                if (giftCount > 0)  
                    info.Currency = (RewardType)(RandomTool.Range(1, 3));
                else
                    info.Currency = RewardType.Diamond;

                if (giftCount > 0 && info.Currency == RewardType.Gold)
                    giftCount--;

                Data.Add(info);
            }
        }
        else if (type == ShopType.Skin)
        {
            itemDatas = itemDatas.FindAll((i) => {
                return i.Type == ItemType.Item;
            });

            for (int i = 0; i < ItemCount; i++)
            {
                var data = itemDatas[RandomTool.Range(0, itemDatas.Count)];

                Info info = new Info();

                info.Uid = i;
                info.Id = data.Id;
                info.Num = 10;
                info.Currency = RewardType.SkinCoin;

                // Each pick is removed so the four skin slots hold distinct items. FindAll
                // returned a new list, so this removal leaves the shared reference list untouched.
                itemDatas.Remove(data);

                Data.Add(info);
            }
        }

        // This save persists the new goods along with any Count or Timespan the caller changed
        // before calling Fill.
        this.Save();
    }

    [System.Serializable]
    public class Info
    {
        /// <summary>
        /// This is the slot index from Fill (0 to ItemCount - 1), and it is the value Purchased
        /// matches on.
        /// </summary>
        public int Uid;

        /// <summary>
        /// <see cref="RefItemList"/><see cref="ItemData"/>
        /// </summary>
        public int Id;

        /// <summary>
        /// 消耗的货币类型
        /// </summary>
        public RewardType Currency;

        /// <summary>
        /// 购买数量
        /// </summary>
        public int Num;

        /// <summary>
        /// 是否已经购买
        /// </summary>
        public bool Purchased;
    }

    public enum ShopType
    {
        /// <summary>
        /// 通常
        /// </summary>
        Noraml = 0,
        /// <summary>
        /// 装备
        /// </summary>
        Equip  = 1,
        /// <summary>
        /// 皮肤
        /// </summary>
        Skin   = 2,
    }
}
